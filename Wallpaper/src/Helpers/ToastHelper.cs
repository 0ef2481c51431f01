using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// A short message over the main window that goes away by itself.
    /// </summary>
    public static class ToastHelper
    {
        public static void ShowMessage(string message)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                var owner = Application.Current.MainWindow?.IsVisible == true ? Application.Current.MainWindow : null;
                var toast = new Window
                {
                    WindowStyle = WindowStyle.None,
                    AllowsTransparency = true,
                    Background = Brushes.Transparent,
                    ShowInTaskbar = false,
                    Topmost = true,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ShowActivated = false,
                    WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                    Owner = owner,
                    Content = new Border
                    {
                        Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x20, 0x20, 0x20)),
                        CornerRadius = new CornerRadius(6),
                        Padding = new Thickness(16, 8, 16, 8),
                        Child = new TextBlock { Text = message, Foreground = Brushes.White }
                    }
                };
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                timer.Tick += (s, e) => { timer.Stop(); toast.Close(); };
                toast.Show();
                timer.Start();
            });
        }
    }
}
