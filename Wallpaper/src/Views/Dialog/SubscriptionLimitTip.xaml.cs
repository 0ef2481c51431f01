/*
 * Code-behind for a dialog control that only loads its XAML-defined content and has no logic or
 * state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Wallpaper.Helpers;
using Cursors = System.Windows.Input.Cursors;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// SubscriptionLimitTip.xaml 的交互逻辑
    /// </summary>
    public partial class SubscriptionLimitTip : UserControl
    {
        
        public SubscriptionLimitTip()
        {
            InitializeComponent();
        }

    
    }
}
