using System;
using System.Windows.Forms;
using SelvoLia.Forms;
using SelvoLia.Models;

namespace SelvoLia
{
    static class Program
    {
        /// <summary>
        /// Loads the saved studio data. When they are not complete, the first setup must be saved
        /// before the main window opens; leaving it ends the program.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            StudioConfig config = ConfigStorage.Load();
            if (!config.IsComplete)
            {
                using (var setup = new ConfigForm(config, true))
                {
                    if (setup.ShowDialog() != DialogResult.OK) return;
                    config = setup.Config;
                }
            }
            Application.Run(new MainForm(config));
        }
    }
}
