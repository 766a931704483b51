/*
 * Windows Forms entry point: enables visual styles, keeps GDI text rendering as the default, then
 * runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace MissionImporter
{
    static class Program
    {
        /// <summary>
        /// Starts the mission importer's form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
