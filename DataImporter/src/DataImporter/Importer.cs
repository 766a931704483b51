/*
 * Pushes worksheet rows to the API, or checks connectivity first. Each method builds its own
 * authenticated JSON client and can clear existing data before importing. Rows are read from row 2
 * until column 1 is empty or a fixed row limit is reached. Area and header imports throw on the
 * first API error. Position import collects its errors and returns them to the caller. LED numbers
 * in the sheet are one-based and become zero-based before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using GoToLightAPI;
using ServiceStack;

namespace DataImporter
{
    class Importer
    {
        public static void TestConnection(string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(userName: username, password: pwd);

            // A null or empty Error counts as success; any other text is rethrown prefixed with
            // "API Error: ".
            StandardResponse r = client.Post<StandardResponse>(new CheckConnectivity());

            if (!string.IsNullOrEmpty(r.Error))
            {
                throw new Exception("API Error: " + r.Error);
            }
        }

        public static void ImportAreas(ExcelWorksheet worksheet, bool keepExistingAreas, string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(userName: username, password: pwd);

            // Replacing areas also removes every header, so a fresh area import starts with no
            // headers either.
            if (!keepExistingAreas)
            {
                client.Post<StandardResponse>(new RemoveAllAreas());
                client.Post<StandardResponse>(new RemoveAllHeaders());
            }

            // Row 1 holds column titles; reading stops at the first null cell in column 1 or after
            // row 99999.
            for (int row = 2; row < 100000; row++)
            {
                if (worksheet.Cells[row, 1].Value == null)
                {
                    break;
                }

                // Slashes become underscores, so "A/B" is sent as "A_B".
                string area = worksheet.Cells[row, 1].Value.ToString().Replace("/", "_");

                if (string.IsNullOrEmpty(area))
                {
                    break;
                }

                // Once column 1 is filled, columns 2 to 5 must be too. Calling ToString on an
                // empty cell's null value throws, and int.Parse throws on non-integer text.
                string lcAddress = worksheet.Cells[row, 2].Value.ToString();
                // Sheet value 1 becomes pixel 0.
                int pixelStart = int.Parse(worksheet.Cells[row, 3].Value.ToString()) - 1;
                int pixelStop = int.Parse(worksheet.Cells[row, 4].Value.ToString()) - 1;
                // Only the exact text "1" means reversed; "0", "true" or anything else does not.
                string reverse = worksheet.Cells[row, 5].Value.ToString();

                var r = client.Post<StandardResponse>(new AddNodeToArea() { Area = area, LCAddress = lcAddress, Index = 0, PixelStart = pixelStart, PixelStop = pixelStop, Reverse = reverse == "1" });

                if (!string.IsNullOrEmpty(r.Error))
                {
                    // Throwing ends the import mid-sheet; rows posted before this one are not
                    // undone here.
                    throw new Exception("API Error: " + r.Error);
                }
            }
        }

        public static void ImportAreaHeaders(ExcelWorksheet worksheet, bool keepExistingAreaHeaders, string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(userName: username, password: pwd);

            if (!keepExistingAreaHeaders)
            {
                // Unlike ImportAreas, this clears only headers and leaves areas alone.
                client.Post<StandardResponse>(new RemoveAllHeaders());
            }

            for (int row = 2; row < 100000; row++)
            {
                if (worksheet.Cells[row, 1].Value == null)
                {
                    break;
                }

                string areaName = worksheet.Cells[row, 1].Value.ToString();

                if (string.IsNullOrEmpty(areaName))
                {
                    break;
                }

                // Area names are sent as read, without the slash replacement ImportAreas applies.
                string areaPrefix = worksheet.Cells[row, 2].Value.ToString();
                string headerGroup = worksheet.Cells[row, 3].Value.ToString();

                var r = client.Post<StandardResponse>(new AddHeader() { AreaName = areaName, AreaPrefix = areaPrefix, HeaderGroup = headerGroup });

                if (!string.IsNullOrEmpty(r.Error))
                {
                    throw new Exception("API Error: " + r.Error);
                }
            }
        }

        internal static List<string> ImportPositions(ExcelWorksheet worksheet, bool keepExistingPositions, string apiURL, string username, string pwd, bool bulkImport, bool allowPositionsWithSameName)
        {
            var errors = new List<string>();

            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(userName: username, password: pwd);

            if (!keepExistingPositions)
            {
                client.Post<StandardResponse>(new RemoveAllPositions());
            }

            List<Position> positions = new List<Position>();

            // Only rows 2 to 29999 are read, a lower limit than the area imports.
            for (int row = 2; row < 30000; row++)
            {
                if (worksheet.Cells[row, 1].Value == null)
                {
                    break;
                }

                string reference = worksheet.Cells[row, 1].Value.ToString();

                // An empty reference skips the row instead of ending the loop.
                if (!string.IsNullOrEmpty(reference))
                {
                    string areaName = worksheet.Cells[row, 2].Value.ToString();
                    int startLed = int.Parse(worksheet.Cells[row, 3].Value.ToString()) - 1;
                    // Width is used as is while the start LED is shifted. For example, start 5 and
                    // width 3 become Pixel 4 and Width 3.
                    int ledWidth = int.Parse(worksheet.Cells[row, 4].Value.ToString());

                    if (bulkImport)
                    {
                        positions.Add(new Position { AreaLabel = areaName, Key = reference, Width = ledWidth, Pixel = startLed });
                    }
                    else
                    {
                        // Overwrite is the inverse of allowPositionsWithSameName, so allowing
                        // shared names sends Overwrite false.
                        var r = client.Post<StandardResponse>(new SetPositionOnArea { AreaName = areaName, Key = reference, Pixel = startLed, Width = ledWidth, Overwrite = !allowPositionsWithSameName });

                        if (!string.IsNullOrEmpty(r.Error))
                        {
                            // Errors name the reference and the loop continues with the next row.
                            errors.Add("Error with reference : " + reference + " - " + r.Error);
                        }
                    }

                }
            }

            if (bulkImport)
            {
                // One request carries every collected row, even an empty list. Any error comes
                // back as a single message without a reference.
                var r = client.Post<StandardResponse>(new SetPositions { Positions = positions.ToArray(), Overwrite = !allowPositionsWithSameName });

                if (!string.IsNullOrEmpty(r.Error))
                {
                    errors.Add(r.Error);
                }
            }

            return errors;
        }
    }
}
