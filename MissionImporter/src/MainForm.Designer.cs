namespace MissionImporter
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
            this.listButton = new System.Windows.Forms.Button() { Text = "List missions", Location = new System.Drawing.Point(12, 105), Width = 125 };
            this.deleteButton = new System.Windows.Forms.Button() { Text = "Delete mission", Location = new System.Drawing.Point(148, 105), Width = 125 };
            this.importButton = new System.Windows.Forms.Button() { Text = "Import missions", Location = new System.Drawing.Point(285, 105), Width = 125 };
            this.missionsTreeView = new System.Windows.Forms.TreeView() { Location = new System.Drawing.Point(12, 140), Size = new System.Drawing.Size(398, 250), HideSelection = false };
            this.SuspendLayout();
            this.testConnectionButton.Click += new System.EventHandler(this.testConnectionButton_Click);
            this.listButton.Click += new System.EventHandler(this.listButton_Click);
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(422, 402);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.apiUrlLabel, this.apiUrlTextBox, this.userLabel, this.userTextBox, this.passwordLabel, this.passwordTextBox, this.testConnectionButton,
                this.listButton, this.deleteButton, this.importButton, this.missionsTreeView });
            this.Name = "MainForm";
            this.Text = "Mission importer";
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
        private System.Windows.Forms.Button listButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button importButton;
        private System.Windows.Forms.TreeView missionsTreeView;
    }
}
