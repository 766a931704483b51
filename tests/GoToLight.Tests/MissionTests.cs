/*
 * Exercises the mission importer and the mission API end to end against a hosted ApiHost instance.
 * Each test feeds the host files or requests, then reads missions back through
 * Importer.GetMissions or a client and compares a compact text form. Describe flattens missions to
 * Name(Info)=Reference/Label/Quantity/Tray lists, so one string equality checks names, info,
 * detail order and empty fields together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GoToLightAPI;
using OfficeOpenXml;
using Xunit;
using Importer = MissionImporter.Importer;

namespace GoToLight.Tests
{
    public class MissionTests
    {
        /// <summary>
        /// A fresh Guid name keeps tests from clashing. The extension is kept because the tests
        /// expect the importer to decide on the type from it, as the .txt and .CSV cases show.
        /// </summary>
        static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);

        /// <summary>
        /// Null Details print as an empty list, and an empty Tray or Info prints as nothing, so
        /// "R2/Vis/5/" means a detail without a tray.
        /// </summary>
        static string Describe(List<Mission> missions) =>
            string.Join(" ", missions.Select(m => m.Name + "(" + m.Info + ")=" + string.Join(",", (m.Details ?? new List<MissionDetail>()).Select(d => $"{d.Reference}/{d.Label}/{d.Quantity}/{d.Tray}"))));

        static List<Mission> Missions(ApiHost api) => Importer.GetMissions(api.Url, ApiHost.Admin, ApiHost.AdminPassword);

        [Fact]
        public void CsvImportsAfterItsHeaderLineAndSkipsShortRows()
        {
            using (var api = new ApiHost())
            {
                var file = TempFile(".csv");
                // Code page 1252 carries the accented headers and labels. The expected string
                // shows that the header line is skipped, the two-field row "short;row" is dropped,
                // a four-field row is kept with no info or tray, and M1 takes its info from its
                // first row.
                File.WriteAllText(file, "Mission;Référence;Libellé;Quantité;Info;Bac\r\nM1;R1;Écrou;2;Première;T1\r\nshort;row\r\nM1;R2;Vis;5\r\nM2;R3;Clé;1;Info 2;T3\r\n", Encoding.GetEncoding(1252));
                Assert.True(Importer.IsSupportedFile(file));
                Importer.ImportMission(file, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                Assert.Equal("M1(Première)=R1/Écrou/2/T1,R2/Vis/5/ M2(Info 2)=R3/Clé/1/T3", Describe(Missions(api)));
                File.Delete(file);
            }
        }

        [Fact]
        public void XlsxImportsUntilTheFirstEmptyMissionName()
        {
            using (var api = new ApiHost())
            {
                var file = TempFile(".xlsx");
                using (var package = new ExcelPackage(new FileInfo(file)))
                {
                    var sheet = package.Workbook.Worksheets.Add("Missions");
                    // Row two's label "A/B" is expected back as "A B", and M2's quantity is the
                    // text "4" yet comes back as 4. Row four's null mission name ends the import,
                    // so R9 never appears.
                    var rows = new[] { new object[] { "Mission", "Reference", "Label", "Qty" }, new object[] { "M1", "R1", "A/B", 3, "Info", "T1" }, new object[] { "M2", "R2", "C", "4" }, new object[] { null, "R9", "X", 1 } };
                    for (int r = 0; r < rows.Length; r++)
                        for (int c = 0; c < rows[r].Length; c++) sheet.Cells[r + 1, c + 1].Value = rows[r][c];
                    package.Save();
                }
                Importer.ImportMission(file, api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                Assert.Equal("M1(Info)=R1/A B/3/T1 M2()=R2/C/4/", Describe(Missions(api)));
                File.Delete(file);
            }
        }

        [Fact]
        public void ImportRefusesOtherFilesAndBadQuantities()
        {
            using (var api = new ApiHost())
            {
                Assert.False(Importer.IsSupportedFile("missions.txt"));
                // Assert.Throws checks the exact type, so an unsupported extension must raise a
                // plain Exception, not a subclass.
                Assert.Throws<Exception>(() => Importer.ImportMission("missions.txt", api.Url, ApiHost.Admin, ApiHost.AdminPassword));
                // An upper-case .CSV extension is still accepted, and the non-numeric quantity "x"
                // must then fail with FormatException.
                var file = TempFile(".CSV");
                File.WriteAllText(file, "h;h;h;h\nM1;R1;L;x\n");
                Assert.Throws<FormatException>(() => Importer.ImportMission(file, api.Url, ApiHost.Admin, ApiHost.AdminPassword));
                File.Delete(file);
                // A wrong password is expected to surface as a 401 from the service rather than as
                // an empty list.
                var refused = Assert.Throws<ServiceStack.WebServiceException>(() => Importer.GetMissions(api.Url, ApiHost.Admin, "wrong"));
                Assert.Equal(401, refused.StatusCode);
            }
        }

        [Fact]
        public void DeleteRemovesAMissionAndUnknownOnesAreErrors()
        {
            using (var api = new ApiHost())
            {
                // Adding a detail to an unknown mission creates M1, which is why deleting it
                // afterwards succeeds.
                api.Ok(new MissionAddDetail { MissionName = "M1", Reference = "R1", Label = "L", Quantity = 1 });
                api.Ok(new MissionCreate { Name = "M2" });
                Importer.DeleteMission("M1", api.Url, ApiHost.Admin, ApiHost.AdminPassword);
                Assert.Equal("M2", Missions(api).Single().Name);
                // M1 is gone now, so a second delete must fail. Creating a duplicate and starting
                // or ending an unknown mission are each expected to produce an error.
                Assert.Throws<Exception>(() => Importer.DeleteMission("M1", api.Url, ApiHost.Admin, ApiHost.AdminPassword));
                Assert.NotNull(api.Error(new MissionCreate { Name = "M2" }));
                Assert.NotNull(api.Error(new MissionStart { Name = "M9", Owner = "o" }));
                Assert.NotNull(api.Error(new MissionEnd { Name = "M9" }));
            }
        }

        [Fact]
        public void StartAndEndSetDatesPositionsAndFilterTheList()
        {
            using (var api = new ApiHost())
            {
                AreaPositionTests.AddAreas(api);
                api.Ok(new SetPositionOnArea { Key = "R1", AreaName = "B.1", Pixel = 2, Width = 1 });
                foreach (var name in new[] { "New", "Started", "Ended" })
                    api.Ok(new MissionAddDetail { MissionName = name, Reference = "R1", Label = "L", Quantity = 1 });
                // Temp is marked for deletion on completion, so after MissionEnd it is absent from
                // every list below.
                api.Ok(new MissionCreate { Name = "Temp", DeleteWhenCompleted = true });
                api.Ok(new MissionStart { Name = "Started", Owner = "o" });
                api.Ok(new MissionStart { Name = "Ended", Owner = "o" });
                api.Ok(new MissionEnd { Name = "Ended" });
                api.Ok(new MissionEnd { Name = "Temp" });

                var started = Missions(api).Single(m => m.Name == "Started");
                // Starting sets the owner and begin date, and the detail's reference R1 resolves
                // to the B.1 position set above.
                Assert.Equal(("o", "B.1"), (started.Owner, started.Details.Single().Positions.Single().AreaLabel));
                Assert.NotNull(started.DateBegin);
                string Names(MissionGetList request) => string.Join(",", api.Client().Post<List<Mission>>(request).Select(m => m.Name + (m.Details == null ? "" : "+")));
                Assert.Equal("New,Started,Ended", Names(new MissionGetList()));
                // Excluding started missions still keeps Ended. The default list carries no
                // details, and WithDetails adds them.
                Assert.Equal("New,Ended", Names(new MissionGetList { IncludeStartedMissions = false }));
                Assert.Equal("New+,Started+", Names(new MissionGetList { IncludeEndedMissions = false, WithDetails = true }));
                // The simple list is expected to hold three missions without details.
                Assert.Equal(3, api.Client().Post<List<Mission>>(new MissionGetSimpleList()).Count(m => m.Details == null));
            }
        }
    }
}
