/*
 * A window that passes the API URL, user and password typed into the form to the Importer. It can
 * test the connection, list missions into a tree, delete the selected mission and import a file.
 * Each action runs through Run, so any exception shows as an error message, and an import
 * refreshes the tree by calling the list handler afterwards.
 */
using System;
using System.Windows.Forms;

namespace MissionImporter
{
    /// <summary>
    /// Lists, deletes and imports the API's missions.
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void testConnectionButton_Click(object sender, EventArgs e)
        {
            Run(() =>
            {
                Importer.TestConnection(apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text);
                MessageBox.Show("Connection OK");
            });
        }

        /// <summary>Shows each mission with its lines below it.</summary>
        private void listButton_Click(object sender, EventArgs e)
        {
            Run(() =>
            {
                // The tree is cleared before the call, so a failed list leaves it empty.
                missionsTreeView.Nodes.Clear();
                foreach (var mission in Importer.GetMissions(apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text))
                {
                    // The node's key is the mission name, which delete uses later. Info follows "
                    // - " when there is some.
                    var node = missionsTreeView.Nodes.Add(mission.Name, mission.Name + (string.IsNullOrEmpty(mission.Info) ? "" : " - " + mission.Info));
                    // A mission without details shows no lines. A line reads like "A12 - Screw x 4
                    // (T1)", with the tray in brackets only when set.
                    foreach (var detail in mission.Details ?? new System.Collections.Generic.List<GoToLightAPI.MissionDetail>())
                        node.Nodes.Add(detail.Reference + " - " + detail.Label + " x " + detail.Quantity + (string.IsNullOrEmpty(detail.Tray) ? "" : " (" + detail.Tray + ")"));
                }
                missionsTreeView.ExpandAll();
            });
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            // A selected line is walked up to its mission node, so selecting either the mission or
            // one of its lines deletes that mission.
            var node = missionsTreeView.SelectedNode;
            while (node?.Parent != null) node = node.Parent;
            if (node == null)
            {
                MessageBox.Show("Select a mission first");
                return;
            }
            Run(() =>
            {
                Importer.DeleteMission(node.Name, apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text);
                // The node is removed only after DeleteMission returns without throwing.
                node.Remove();
            });
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Missions (*.xlsx;*.csv)|*.xlsx;*.csv|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                // The file's type is checked before any call, so an unsupported file shows an
                // error without reaching the API.
                if (!Importer.IsSupportedFile(dialog.FileName))
                {
                    MessageBox.Show("Only .xlsx and .csv files can be imported", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Run(() =>
                {
                    Importer.ImportMission(dialog.FileName, apiUrlTextBox.Text, userTextBox.Text, passwordTextBox.Text);
                    MessageBox.Show("Import done");
                    // The reload runs its own Run, so a list failure shows its own message after
                    // "Import done".
                    listButton_Click(sender, e);
                });
            }
        }

        /// <summary>Shows an error as a message instead of stopping the program.</summary>
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // Only the message is shown. The action stops at the throw, so its later steps,
                // such as removing a node, are skipped.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
