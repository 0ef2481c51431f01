/*
 * Code-behind with no logic beyond loading the control's XAML layout.
 */
using System.Windows.Controls;

namespace Wallpaper.Views.Dialog
{
    public partial class CommonConfirmDialog : UserControl
    {
        public CommonConfirmDialog()
        {
            InitializeComponent();
        }
    }
}
