/*
 * Code-behind that only loads the control's XAML layout, nothing else.
 */
using System.Windows.Controls;

namespace Wallpaper.Views
{
    public partial class Detail : UserControl
    {
        public Detail()
        {
            InitializeComponent();
        }
    }
}
