/*
 * Code-behind that only loads the control's XAML layout, nothing else.
 */
using System.Windows.Controls;

namespace Wallpaper.Views
{
    public partial class Preview_TaskbarPage : UserControl
    {
        public Preview_TaskbarPage()
        {
            InitializeComponent();
        }
    }
}
