using System.Windows;
using System.Windows.Controls;

namespace Wallpaper.Controls
{
    /// <summary>
    /// WBExposeControl.xaml 的交互逻辑
    /// </summary>
    public partial class WBExposeControl : UserControl
    {
        /// <summary>
        /// Holds the source address; the default is an empty string.
        /// </summary>
        public string SourceUrl
        {
            get { return (string)GetValue(SourceUrlProperty); }
            set { SetValue(SourceUrlProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SourceUrl.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SourceUrlProperty =
            DependencyProperty.Register("SourceUrl", typeof(string), typeof(WBExposeControl), new PropertyMetadata(""));

        public WBExposeControl()
        {
            InitializeComponent();
        }
    }
}
