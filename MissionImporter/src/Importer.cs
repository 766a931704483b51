/*
 * Sends mission data to a remote JSON service and authenticates each call with the given username
 * and password. Every method builds its own JsonServiceClient, so calls share no connection or
 * state. Importing picks a reader by file extension: a semicolon-delimited CSV file, or the first
 * worksheet of an .xlsx workbook. Each data row becomes one MissionAddDetail post. A response with
 * non-empty Error text stops the import with an exception, and this code does not undo rows
 * already posted.
 */
using GoToLightAPI;
using Microsoft.VisualBasic.FileIO;
using OfficeOpenXml;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Text;

namespace MissionImporter
{
    class Importer
    {
        /// <summary>
        /// Posts a CheckConnectivity request and returns normally only when the response carries no
        /// error text.
        /// </summary>
        public static void TestConnection(string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(username, pwd);
            StandardResponse response = client.Post<StandardResponse>(new CheckConnectivity());
            if (!string.IsNullOrEmpty(response.Error))
            {
                throw new Exception("API Error: " + response.Error);
            }
        }

        /// <summary>
        /// Removes the mission by name and throws if the service reports an error in its response.
        /// </summary>
        public static void DeleteMission(string missionName, string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(username, pwd);

            var request = new MissionDelete();
            request.MissionName = missionName;
            StandardResponse response = client.Post<StandardResponse>(request);

            if (!string.IsNullOrEmpty(response.Error))
            {
                throw new Exception("API Error: " + response.Error);
            }
        }

        /// <summary>
        /// Unlike the other calls, this one does not check the response for an Error field. It
        /// returns the deserialized list as it arrives, and WithDetails asks the service to include
        /// each mission's details.
        /// </summary>
        public static List<Mission> GetMissions(string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(username, pwd);

            var request = new MissionGetList();
            request.WithDetails = true;
            return client.Post<List<Mission>>(request);
        }

        /// <summary>
        /// The extension is upper-cased before the comparison, so "data.Csv" passes. A path with no
        /// extension gives an empty extension and returns false.
        /// </summary>
        internal static bool IsSupportedFile(string filePath)
        {
            System.IO.FileInfo excelFile = new System.IO.FileInfo(filePath);
            return (excelFile.Extension.ToUpper() == ".XLSX") || (excelFile.Extension.ToUpper() == ".CSV");               
        }

        /// <summary>
        /// Uses the same extension test as IsSupportedFile to choose a reader. Any other extension
        /// throws before any network call is made.
        /// </summary>
        internal static void ImportMission(string filePath, string apiURL, string username, string pwd)
        {
            System.IO.FileInfo excelFile = new System.IO.FileInfo(filePath);
            if (excelFile.Extension.ToUpper() == ".XLSX")
            {
                ImportExcelMission(filePath, apiURL, username, pwd);
            }
            else if (excelFile.Extension.ToUpper() == ".CSV")
            {
                ImportCSVMission(filePath, apiURL, username, pwd);
            }
            else
            {
                throw new Exception("Unsupported extension file!");
            }

        }

        private static void ImportCSVMission(string filePath, string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(username, pwd);

            using (TextFieldParser parser = new TextFieldParser(filePath, Encoding.GetEncoding(1252)))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(";");

                // The header flag flips only on the first row that has at least four fields.
                var headerSkipped = false;
                while (!parser.EndOfData)
                {
                    //Process row
                    string[] fields = parser.ReadFields();
                    // Rows with fewer than four fields are ignored and do not count as the header.
                    // If line one has three columns, the next four-field row is the one skipped as
                    // a header.
                    if (fields.Length >= 4)
                    {
                        if (!headerSkipped)
                        {
                            headerSkipped = true; //First line is empty or headers; Skip it
                        }
                        else
                        {
                            string missionName = fields[0];
                            string reference = fields[1];
                            string label = fields[2];
                            // A quantity that is not numeric, or is empty, makes int.Parse throw.
                            // The import then stops partway through the file, after the earlier
                            // rows were already posted.
                            int quantity = int.Parse(fields[3]);
                            string missionInfo = "";
                            // The optional fifth and sixth columns default to empty strings when
                            // the row is shorter. For example, a four-field row sends an empty
                            // MissionInfo and an empty Tray.
                            if (fields.Length > 4) { missionInfo = fields[4]; }
                            string tray = "";
                            if (fields.Length > 5) { tray = fields[5]; }

                            var request = new MissionAddDetail();
                            request.MissionName = missionName;
                            request.Label = label;
                            request.Reference = reference;
                            request.Quantity = quantity;
                            request.MissionInfo = missionInfo;
                            request.Tray = tray;
                            StandardResponse response = client.Post<StandardResponse>(request);
                            if (!string.IsNullOrEmpty(response.Error))
                            {
                                throw new Exception("API Error: " + response.Error);
                            }

                        }
                    }

                }
            }

        }

        private static void ImportExcelMission(string filePath, string apiURL, string username, string pwd)
        {
            var client = new JsonServiceClient(apiURL);
            client.SetCredentials(username, pwd);

            System.IO.FileInfo excelFile = new System.IO.FileInfo(filePath);
            using (var package = new ExcelPackage(excelFile))
            {

                var worksheet = package.Workbook.Worksheets[1];
                // Row 1 is taken as the header, so reading starts at row 2. The loop ends at the
                // first row whose column A text is empty, or after row 99999, whichever comes
                // first.
                for (int iRow = 2; iRow < 100000; iRow++)
                {
                    string missionName = worksheet.Cells[iRow, 1].Text;
                    if (string.IsNullOrEmpty(missionName))
                    {
                        break;
                    }
                    string reference = worksheet.Cells[iRow, 2].Text;
                    // Slashes in the label become spaces, so "A/B" is sent as "A B". The CSV path
                    // keeps labels unchanged.
                    string label = worksheet.Cells[iRow, 3].Text.Replace("/", " ");
                    // The cell's displayed text is parsed, so an empty quantity cell throws and
                    // stops the import at that row.
                    int quantity = Int32.Parse(worksheet.Cells[iRow, 4].Text);
                    // Cells for columns 5 and 6 are always read, and a blank cell gives an empty
                    // string rather than null.
                    string missionInfo = worksheet.Cells[iRow, 5].Text;
                    string tray = worksheet.Cells[iRow, 6].Text;

                    var request = new MissionAddDetail();
                    request.MissionName = missionName;
                    request.Label = label;
                    request.Reference = reference;
                    request.Quantity = quantity;
                    request.MissionInfo = missionInfo;
                    request.Tray = tray;
                    StandardResponse response = client.Post<StandardResponse>(request);
                    if (!string.IsNullOrEmpty(response.Error))
                    {
                        throw new Exception("API Error: " + response.Error);
                    }
                }
            }
        }

    }
}
