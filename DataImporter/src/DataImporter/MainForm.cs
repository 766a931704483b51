/*
 * Form handlers read the connection fields (API URL, user, password) and the chosen workbook and
 * worksheet, and pass them to Importer and Exporter. Browsing fills the worksheet list from the
 * workbook. Each import reopens the file named in the text box and looks up the sheet by the combo
 * box's text. Exports ask for a target file, delete any file already there and write a single new
 * worksheet. Every action goes through Run, which turns an exception into an error message box, so
 * a failure keeps the form open and skips the success message that would follow.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OfficeOpenXml;

namespace DataImporter
{
    /// <summary>
    /// Imports areas, area headers and positions from a worksheet into the API, and exports areas
    /// and positions to a new workbook.
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void testConnectionButton_Click(object sender, EventArgs e)
        {
            // The "Connection OK" message is reached only when TestConnection returns without
            // throwing; any exception it raises is shown by Run instead.
            Run(() =>
            {
                Importer.TestConnection(apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text);
                MessageBox.Show("Connection OK");
            });
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            // The filter limits the dialog to .xlsx files, the format ExcelPackage reads.
            using (var dialog = new OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" })
            {
                // Cancelling leaves both the file box and the worksheet list as they were.
                if (dialog.ShowDialog() != DialogResult.OK) return;
                fileTextBox.Text = dialog.FileName;
                // The path is written to the box before the workbook is opened, so if opening
                // throws, the box shows the new path while the list may still hold the previous
                // workbook's sheet names.
                Run(() =>
                {
                    using (var package = new ExcelPackage(new FileInfo(dialog.FileName)))
                    {
                        worksheetComboBox.Items.Clear();
                        worksheetComboBox.Items.AddRange(package.Workbook.Worksheets.Select(w => w.Name).ToArray());
                        // A workbook without sheets leaves no selection and an empty combo box
                        // text.
                        if (worksheetComboBox.Items.Count > 0) worksheetComboBox.SelectedIndex = 0;
                    }
                });
            }
        }

        private void importAreasButton_Click(object sender, EventArgs e)
        {
            // The checkbox and connection fields are read only when the delegate runs inside
            // Import, after the workbook is open.
            Import(worksheet => Importer.ImportAreas(worksheet, keepAreasCheckBox.Checked, apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text));
        }

        private void importHeadersButton_Click(object sender, EventArgs e)
        {
            Import(worksheet => Importer.ImportAreaHeaders(worksheet, keepHeadersCheckBox.Checked, apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text));
        }

        private void importPositionsButton_Click(object sender, EventArgs e)
        {
            Import(worksheet =>
            {
                // Positions return a list of error lines rather than throwing. The lines are shown
                // together as one warning, and "Import done" still follows because no exception
                // was raised.
                var errors = Importer.ImportPositions(worksheet, keepPositionsCheckBox.Checked, apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text,
                    bulkImportCheckBox.Checked, sameNameCheckBox.Checked);
                if (errors.Count > 0) MessageBox.Show(string.Join(Environment.NewLine, errors), "Import errors", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            });
        }

        private void exportAreasButton_Click(object sender, EventArgs e)
        {
            // The name is used both for the new sheet and for the default file name, for example
            // Areas.xlsx.
            Export("Areas", worksheet => Exporter.ExportAreas(worksheet, apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text));
        }

        private void exportPositionsButton_Click(object sender, EventArgs e)
        {
            Export("Positions", worksheet => Exporter.ExportPositions(worksheet, apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text));
        }

        /// <summary>Runs the import on the chosen worksheet of the chosen workbook.</summary>
        private void Import(Action<ExcelWorksheet> import)
        {
            // The workbook is opened again from the text box path on every import, so changes
            // saved to the file since browsing are picked up.
            Run(() =>
            {
                using (var package = new ExcelPackage(new FileInfo(fileTextBox.Text)))
                {
                    // The sheet is looked up by the combo box's text, not its selected index, so a
                    // typed name also works. When no sheet has that name, the result is null and
                    // the exception below is reported through Run.
                    var worksheet = package.Workbook.Worksheets[worksheetComboBox.Text];
                    if (worksheet == null) throw new Exception("No worksheet " + worksheetComboBox.Text + " in " + fileTextBox.Text);
                    import(worksheet);
                }
                // Shown only when the import delegate returns normally, after the package has been
                // disposed.
                MessageBox.Show("Import done");
            });
        }

        /// <summary>Writes one worksheet to a new workbook chosen by the user.</summary>
        private void Export(string worksheetName, Action<ExcelWorksheet> export)
        {
            // The default file name is the worksheet name plus .xlsx.
            using (var dialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx", FileName = worksheetName + ".xlsx" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                Run(() =>
                {
                    // Deleting first makes ExcelPackage start from an empty workbook instead of
                    // loading the old file, which may already hold a sheet with this name.
                    // File.Delete does nothing when the file is absent.
                    File.Delete(dialog.FileName);
                    using (var package = new ExcelPackage(new FileInfo(dialog.FileName)))
                    {
                        // The export delegate fills the newly added sheet, and Save then writes it
                        // to the chosen path.
                        export(package.Workbook.Worksheets.Add(worksheetName));
                        package.Save();
                    }
                    MessageBox.Show("Export done: " + dialog.FileName);
                });
            }
        }

        /// <summary>Shows an error as a message instead of stopping the program.</summary>
        private static void Run(Action action)
        {
            // Every exception is caught here, so the handlers need no try blocks of their own.
            // Only the exception's message text is shown.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
