/*
 * Fetches positions or areas from the API and writes them as rows into an Excel worksheet. Each
 * method opens its own authenticated JSON client and posts one request for the full list. It then
 * writes column titles in row 1 and data from row 2, in the layout Importer reads back.
 */
using System.Collections.Generic;
using OfficeOpenXml;
using ServiceStack;
using GoToLightAPI;

namespace DataImporter
{
    class Exporter
    {
        internal static void ExportPositions(ExcelWorksheet worksheet, string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(userName: username, password: pwd);

            List<Position> positions = client.Post<List<Position>>(new GetAllPositions());

            worksheet.Cells[1, 1].Value = "Référence";
            worksheet.Cells[1, 2].Value = "Zone";
            worksheet.Cells[1, 3].Value = "Numéro LED";
            worksheet.Cells[1, 4].Value = "Largeur LED";

            int row = 2;
            foreach (Position position in positions)
            {
                worksheet.Cells[row, 1].Value = position.Key;
                worksheet.Cells[row, 2].Value = position.AreaLabel;
                // Pixel is zero-based in the API, so 0 is written as the text "1". Importer
                // subtracts 1 again when it reads the sheet.
                worksheet.Cells[row, 3].Value = (position.Pixel + 1) + "";
                worksheet.Cells[row, 4].Value = position.Width + "";

                row++;
            }
        }

        internal static void ExportAreas(ExcelWorksheet worksheet, string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(userName: username, password: pwd);

            List<Area> areas = client.Post<List<Area>>(new GetAreas());

            worksheet.Cells[1, 1].Value = "Nom de la zone";
            worksheet.Cells[1, 2].Value = "Adresse LC";
            worksheet.Cells[1, 3].Value = "Numéro LED début";
            worksheet.Cells[1, 4].Value = "Numéro LED fin";
            worksheet.Cells[1, 5].Value = "Sens(0: GD, 1: DG)";

            int row = 2;
            foreach (Area area in areas)
            {
                // An area without content produces no row, so row advances only once per content
                // entry.
                if (area.Content != null)
                {
                    foreach (AreaContent areaContent in area.Content)
                    {
                        // Reverse is written as 1 or 0, matching Importer, which treats only the
                        // text "1" as true.
                        int reverse = areaContent.Reverse ? 1 : 0;

                        // An area with several content entries repeats its label on each of its
                        // rows.
                        worksheet.Cells[row, 1].Value = area.Label;
                        worksheet.Cells[row, 2].Value = areaContent.LCAddress;
                        worksheet.Cells[row, 3].Value = (areaContent.PixelStart + 1) + "";
                        worksheet.Cells[row, 4].Value = (areaContent.PixelStop + 1) + "";
                        worksheet.Cells[row, 5].Value = reverse + "";

                        row++;
                    }
                }
            }
        }
    }
}
