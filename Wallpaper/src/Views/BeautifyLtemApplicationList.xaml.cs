/*
 * Code-behind with no logic beyond loading the control's XAML layout.
 */
using System.Windows.Controls;

namespace Wallpaper.Views
{
    public partial class BeautifyLtemApplicationList : UserControl
    {
        public BeautifyLtemApplicationList()
        {
            InitializeComponent();
        }
    }
}
