using System;
using System.Windows.Forms;

namespace Wallpaper
{
    static class Program
    {
        /// <summary>
        /// Starts the hidden host form that draws the sheep on the desktop wallpaper.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
