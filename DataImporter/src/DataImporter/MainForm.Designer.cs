namespace DataImporter
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.apiUrlLabel = new System.Windows.Forms.Label() { Text = "API URL", Location = new System.Drawing.Point(12, 15), AutoSize = true };
            this.apiUrlTextBox = new System.Windows.Forms.TextBox() { Text = "http://localhost:8088/", Location = new System.Drawing.Point(110, 12), Width = 300 };
            this.userLabel = new System.Windows.Forms.Label() { Text = "User", Location = new System.Drawing.Point(12, 43), AutoSize = true };
            this.userTextBox = new System.Windows.Forms.TextBox() { Location = new System.Drawing.Point(110, 40), Width = 140 };
            this.passwordLabel = new System.Windows.Forms.Label() { Text = "Password", Location = new System.Drawing.Point(12, 71), AutoSize = true };
            this.passwordTextBox = new System.Windows.Forms.TextBox() { Location = new System.Drawing.Point(110, 68), Width = 140, UseSystemPasswordChar = true };
            this.testConnectionButton = new System.Windows.Forms.Button() { Text = "Test connection", Location = new System.Drawing.Point(270, 66), Width = 140 };
            this.fileLabel = new System.Windows.Forms.Label() { Text = "Excel file", Location = new System.Drawing.Point(12, 113), AutoSize = true };
            this.fileTextBox = new System.Windows.Forms.TextBox() { Location = new System.Drawing.Point(110, 110), Width = 300 };
            this.browseButton = new System.Windows.Forms.Button() { Text = "...", Location = new System.Drawing.Point(420, 108), Width = 40 };
            this.worksheetLabel = new System.Windows.Forms.Label() { Text = "Worksheet", Location = new System.Drawing.Point(12, 141), AutoSize = true };
            this.worksheetComboBox = new System.Windows.Forms.ComboBox() { Location = new System.Drawing.Point(110, 138), Width = 200 };
            this.keepAreasCheckBox = new System.Windows.Forms.CheckBox() { Text = "Keep existing areas", Location = new System.Drawing.Point(12, 175), Width = 200 };
            this.importAreasButton = new System.Windows.Forms.Button() { Text = "Import areas", Location = new System.Drawing.Point(270, 173), Width = 190 };
            this.keepHeadersCheckBox = new System.Windows.Forms.CheckBox() { Text = "Keep existing headers", Location = new System.Drawing.Point(12, 205), Width = 200 };
            this.importHeadersButton = new System.Windows.Forms.Button() { Text = "Import area headers", Location = new System.Drawing.Point(270, 203), Width = 190 };
            this.keepPositionsCheckBox = new System.Windows.Forms.CheckBox() { Text = "Keep existing positions", Location = new System.Drawing.Point(12, 235), Width = 200 };
            this.bulkImportCheckBox = new System.Windows.Forms.CheckBox() { Text = "Bulk import", Location = new System.Drawing.Point(12, 260), Width = 200 };
            this.sameNameCheckBox = new System.Windows.Forms.CheckBox() { Text = "Allow positions with the same name", Location = new System.Drawing.Point(12, 285), Width = 250 };
            this.importPositionsButton = new System.Windows.Forms.Button() { Text = "Import positions", Location = new System.Drawing.Point(270, 233), Width = 190 };
            this.exportAreasButton = new System.Windows.Forms.Button() { Text = "Export areas", Location = new System.Drawing.Point(12, 325), Width = 190 };
            this.exportPositionsButton = new System.Windows.Forms.Button() { Text = "Export positions", Location = new System.Drawing.Point(270, 325), Width = 190 };
            this.SuspendLayout();
            this.testConnectionButton.Click += new System.EventHandler(this.testConnectionButton_Click);
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            this.importAreasButton.Click += new System.EventHandler(this.importAreasButton_Click);
            this.importHeadersButton.Click += new System.EventHandler(this.importHeadersButton_Click);
            this.importPositionsButton.Click += new System.EventHandler(this.importPositionsButton_Click);
            this.exportAreasButton.Click += new System.EventHandler(this.exportAreasButton_Click);
            this.exportPositionsButton.Click += new System.EventHandler(this.exportPositionsButton_Click);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(475, 365);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.apiUrlLabel, this.apiUrlTextBox, this.userLabel, this.userTextBox, this.passwordLabel, this.passwordTextBox, this.testConnectionButton,
                this.fileLabel, this.fileTextBox, this.browseButton, this.worksheetLabel, this.worksheetComboBox,
                this.keepAreasCheckBox, this.importAreasButton, this.keepHeadersCheckBox, this.importHeadersButton,
                this.keepPositionsCheckBox, this.bulkImportCheckBox, this.sameNameCheckBox, this.importPositionsButton,
                this.exportAreasButton, this.exportPositionsButton });
            this.Name = "MainForm";
            this.Text = "Data importer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label apiUrlLabel;
        private System.Windows.Forms.TextBox apiUrlTextBox;
        private System.Windows.Forms.Label userLabel;
        private System.Windows.Forms.TextBox userTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Button testConnectionButton;
        private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.TextBox fileTextBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label worksheetLabel;
        private System.Windows.Forms.ComboBox worksheetComboBox;
        private System.Windows.Forms.CheckBox keepAreasCheckBox;
        private System.Windows.Forms.Button importAreasButton;
        private System.Windows.Forms.CheckBox keepHeadersCheckBox;
        private System.Windows.Forms.Button importHeadersButton;
        private System.Windows.Forms.CheckBox keepPositionsCheckBox;
        private System.Windows.Forms.CheckBox bulkImportCheckBox;
        private System.Windows.Forms.CheckBox sameNameCheckBox;
        private System.Windows.Forms.Button importPositionsButton;
        private System.Windows.Forms.Button exportAreasButton;
        private System.Windows.Forms.Button exportPositionsButton;
    }
}
