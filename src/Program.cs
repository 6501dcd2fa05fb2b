using System;
using System.Windows.Forms;

namespace BradeBex
{
    static class Program
    {
        /// <summary>
        /// Checks the licence before anything is shown, then runs the main window on the game
        /// file named by the first argument, if any.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppOptions appOptions = new AppOptions();
            MainForm mainForm = new MainForm(appOptions);
            LicenseManager.Initialize(mainForm, appOptions);

            string warning = LicenseManager.GetWarningMessage();
            if (!LicenseManager.IsValid)
            {
                MessageBox.Show(warning.Length > 0 ? warning : "Licence: " + LicenseManager.CurrentState, mainForm.Text);
                return;
            }
            if (warning.Length > 0)
            {
                MessageBox.Show(warning, mainForm.Text);
            }
            if (args.Length > 0)
            {
                mainForm.OpenGame(args[0]);
            }
            Application.Run(mainForm);
        }
    }
}
