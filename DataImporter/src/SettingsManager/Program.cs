/*
 * Starts the Windows Forms application with visual styles and GDI text rendering, and runs
 * DataImporter.MainForm until it closes.
 */
using System;
using System.Windows.Forms;
using OfficeOpenXml;

namespace SettingsManager
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DataImporter.MainForm());
        }
    }
}
