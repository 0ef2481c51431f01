/*
 * Code-behind with no logic beyond loading the control's XAML layout.
 */
using System.Windows.Controls;

namespace Wallpaper.Views
{
    public partial class Preview_Mouse : UserControl
    {
        public Preview_Mouse()
        {
            InitializeComponent();
        }
    }
}
