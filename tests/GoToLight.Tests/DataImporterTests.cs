/*
 * Drives DataImporter's Importer and Exporter against a live ApiHost, using worksheets built in
 * memory with EPPlus. Areas and Positions fill fixed sheets whose 1-based pixels and labels come
 * back changed through the API. AreasOf and PositionsOf flatten what the API returns so one string
 * comparison checks it. The tests cover the bulk and same-name import flags, keeping versus
 * replacing existing data, an export and re-import round trip, and a refused login.
 */
using System.Collections.Generic;
using System.Linq;
using GoToLightAPI;
using OfficeOpenXml;
using Xunit;
using Exporter = DataImporter.Exporter;
using Importer = DataImporter.Importer;

namespace GoToLight.Tests
{
    public class DataImporterTests
    {
        static ExcelWorksheet Sheet(ExcelPackage package, string name, params string[][] rows)
        {
            var sheet = package.Workbook.Worksheets.Add(name);
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++) sheet.Cells[r + 2, c + 1].Value = rows[r][c];
            return sheet;
        }

        static ExcelWorksheet Areas(ExcelPackage package) => Sheet(package, "Areas",
            new[] { "A/1", "1.1.0", "1", "10", "0" }, new[] { "A/1", "1.2.0", "101", "110", "1" }, new[] { "B.1", "1.3.0", "1", "5", "0" });

        static ExcelWorksheet Positions(ExcelPackage package) => Sheet(package, "Positions",
            new[] { "K1", "A_1", "13", "2" }, new[] { "", "A_1", "1", "1" }, new[] { "K2", "B.1", "5", "1" }, new[] { "K1", "B.1", "1", "1" }, new[] { "K3", "Z.9", "1", "1" });

        static string AreasOf(ApiHost api) => string.Join(" ", api.Client().Post<List<Area>>(new GetAreas())
            .Select(a => a.Label + "=" + string.Join(",", a.Content.Select(c => $"{c.LCAddress}:{c.PixelStart}-{c.PixelStop}{(c.Reverse ? "r" : "")}"))));

        static string PositionsOf(ApiHost api) => string.Join(" ", api.Client().Post<List<Position>>(new GetAllPositions()).Select(p => $"{p.Key}/{p.AreaLabel}/{p.Pixel}/{p.Width}"));

        [Theory]
        [InlineData(false, false, "K2/B.1/4/1 K1/B.1/0/1")]
        [InlineData(false, true, "K1/A_1/12/2 K2/B.1/4/1 K1/B.1/0/1")]
        [InlineData(true, false, "K2/B.1/4/1 K1/B.1/0/1")]
        [InlineData(true, true, "K1/A_1/12/2 K2/B.1/4/1 K1/B.1/0/1")]
        public void ImportsAreasHeadersAndPositionsListingUnknownAreas(bool bulk, bool allowSameName, string positions)
        {
            using (var api = new ApiHost())
            using (var package = new ExcelPackage())
            {
                Importer.TestConnection(api.Url, ApiHost.User, ApiHost.UserPassword);
                Importer.ImportAreas(Areas(package), false, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                Importer.ImportAreaHeaders(Sheet(package, "Headers", new[] { "A_1", "B.", "B" }), false, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                // Bulk does not change the outcome. Without allowSameName only the later K1 on B.1
                // remains; with it, K1 keeps both positions. The keyless row is skipped either
                // way, and Z.9 gives the one error.
                var errors = Importer.ImportPositions(Positions(package), false, api.Url, ApiHost.Admin, ApiHost.AdminPassword, bulk, allowSameName);
                Assert.Contains("Z.9", Assert.Single(errors));
                Assert.Equal("A_1=1.1.0:0-9,1.2.0:100-109r B.1=1.3.0:0-4", AreasOf(api));
                Assert.Equal(positions, PositionsOf(api));
                // The header row puts a header on A_1 for areas starting with B. K2 is on B.1, so
                // DisplayHeader lights A_1's 1.1.0 range 0-9, read as 0+10.
                api.Ok(new Show { Key = "K2", Color = "FF0000", Persistant = true, DisplayHeader = true });
                Assert.Contains("0+10:FF0000:0:", api.Lit("1.1.0"));
            }
        }

        [Fact]
        public void KeepExistingAddsToWhatIsThereAndOtherwiseReplacesIt()
        {
            using (var api = new ApiHost())
            using (var package = new ExcelPackage())
            {
                var areas = Areas(package);
                Importer.ImportAreas(areas, false, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                // With keepExisting true the three ranges are added again beside the first three,
                // giving 6; false replaces them, giving 3 again.
                Importer.ImportAreas(areas, true, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                Assert.Equal(6, api.Client().Post<List<Area>>(new GetAreas()).Sum(a => a.Content.Count));
                Importer.ImportAreas(areas, false, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                Assert.Equal(3, api.Client().Post<List<Area>>(new GetAreas()).Sum(a => a.Content.Count));

                var sheet = Positions(package);
                // Each import adds three positions, since the keyless and Z.9 rows are left out,
                // so keeping gives 6 and replacing gives 3.
                Importer.ImportPositions(sheet, false, api.Url, ApiHost.Admin, ApiHost.AdminPassword, true, true);
                Importer.ImportPositions(sheet, true, api.Url, ApiHost.Admin, ApiHost.AdminPassword, true, true);
                Assert.Equal(6, api.Client().Post<List<Position>>(new GetAllPositions()).Count);
                Importer.ImportPositions(sheet, false, api.Url, ApiHost.Admin, ApiHost.AdminPassword, false, true);
                Assert.Equal(3, api.Client().Post<List<Position>>(new GetAllPositions()).Count);
            }
        }

        [Fact]
        public void ExportedSheetsImportBackUnchanged()
        {
            using (var package = new ExcelPackage())
            {
                string areas, positions;
                using (var api = new ApiHost())
                {
                    Importer.ImportAreas(Areas(package), false, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                    Importer.ImportPositions(Positions(package), false, api.Url, ApiHost.Admin, ApiHost.AdminPassword, false, true);
                    Exporter.ExportAreas(package.Workbook.Worksheets.Add("Exported areas"), api.Url, ApiHost.User, ApiHost.UserPassword);
                    Exporter.ExportPositions(package.Workbook.Worksheets.Add("Exported positions"), api.Url, ApiHost.User, ApiHost.UserPassword);
                    (areas, positions) = (AreasOf(api), PositionsOf(api));
                }
                using (var api = new ApiHost())
                {
                    // A fresh host reads back the same areas and positions from the exported
                    // sheets. No errors come back, because the export holds no keyless or Z.9
                    // rows.
                    Importer.ImportAreas(package.Workbook.Worksheets["Exported areas"], false, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                    Assert.Empty(Importer.ImportPositions(package.Workbook.Worksheets["Exported positions"], false, api.Url, ApiHost.Admin, ApiHost.AdminPassword, true, true));
                    Assert.Equal((areas, positions), (AreasOf(api), PositionsOf(api)));
                }
            }
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            using (var api = new ApiHost())
                Assert.Equal(401, Assert.Throws<ServiceStack.WebServiceException>(() => Importer.TestConnection(api.Url, ApiHost.User, "wrong")).StatusCode);
        }
    }
}
