/*
 * Runs Command with CommandParameter on any preview mouse press and marks the press handled, so it
 * stops there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Wallpaper.Controls
{
    public class SallowMouseDownButton : Button
    {
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            this.Command?.Execute(this.CommandParameter);
            e.Handled = true;
        }
    }
}
