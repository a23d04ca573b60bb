/*
 * Starts the Windows Forms application with visual styles and GDI text rendering as the default,
 * then runs TableCreator as its main window.
 */
using System;
using System.Windows.Forms;

namespace TableCreator
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new TableCreator());
        }
    }
}
