using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wallpaper.Helpers;

namespace Wallpaper.Views
{
    /// <summary>
    /// The feedback form; the daily feedback prompt names the app's version, which is not asked
    /// about again once the user has given feedback for it.
    /// </summary>
    public partial class FeedBack : UserControl
    {
        public string Version { get; set; }

        public FeedBack()
        {
            InitializeComponent();
        }

        private void Submitted(object sender, RoutedEventArgs e)
        {
            if (Version != null)
            {
                ConfigHelper.Instance.IgnorantFeedBackVersion = ConfigHelper.Instance.IgnorantFeedBackVersion.Concat(new[] { Version }).ToArray();
            }
        }
    }
}
