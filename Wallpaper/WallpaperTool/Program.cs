using System;
using System.Windows.Forms;

namespace Wallpaper
{
    static class Program
    {
        /// <summary>
        /// Starts the wallpaper tool's main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Frm_Main());
        }
    }
}
