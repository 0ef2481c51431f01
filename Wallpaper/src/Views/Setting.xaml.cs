using System.Windows.Controls;

namespace Wallpaper.Views
{
    /// <summary>
    /// The settings and the feedback, shown over the main window.
    /// </summary>
    public partial class Setting : UserControl
    {
        /// <summary>
        /// True: the settings tab; false: the feedback tab.
        /// </summary>
        public static bool Setup { get; set; } = true;

        public Setting()
        {
            InitializeComponent();
            tabs.SelectedIndex = Setup ? 0 : 1;
        }

        public static void ShowSettings()
        {
            HandyControl.Controls.Dialog.Show(new Setting(), "Main");
        }
    }
}
