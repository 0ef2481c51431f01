/*
 * Code-behind that only loads the control's XAML layout, nothing else.
 */
using System.Windows.Controls;

namespace Wallpaper.Views.Dialog
{
    public partial class CarouselLimitTip : UserControl
    {
        public CarouselLimitTip()
        {
            InitializeComponent();
        }
    }
}
