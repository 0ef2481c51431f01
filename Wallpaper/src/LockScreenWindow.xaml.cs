/*
 * Full-screen lock screen window that is hidden rather than closed, then shown again and reused.
 * Each time it becomes visible it reactivates, reapplies the last requested wallpaper and loads
 * five random video wallpaper previews into a side list. Each time it is hidden it collapses that
 * list and, if configured, locks the Windows session. The WallPaper setter remembers every
 * requested path in a static field but paints the background only while the window is visible, so
 * a path set while hidden is applied on the next show. Any key press hides the window, and picking
 * a preview makes it the lock screen wallpaper.
 */
using PropertyChanged;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Wallpaper.Helpers;
using Wallpaper.Infrastructure.Enum;
using Wallpaper.Models;
using Wallpaper.Views;

namespace Wallpaper
{
    /// <summary>
    /// LockScreenWindow.xaml 的交互逻辑
    /// </summary>
    // The window raises its own change notices; woven setters would return before WallPaper
    // remembers a picture equal to the one shown.
    [DoNotNotify]
    public partial class LockScreenWindow : Window , INotifyPropertyChanged
    {
        private DateTime nowTime = DateTime.Now;
        public DateTime NowTime { get => nowTime; set => Set(nameof(NowTime), ref nowTime, value); }

        /// <summary>
        /// Shared by all instances and updated on every set, even while the window is hidden, so
        /// the visibility handler can reapply the latest path when the window is shown.
        /// </summary>
        private static string lastWallpaper;
        private string wallPaper;

        public string WallPaper { get => wallPaper; set
            {
                lastWallpaper = value;
                if (wallPaper==value)
                {
                    return;
                }
                // While hidden, wallPaper is left unchanged, so on the next show lastWallpaper
                // differs from it and passes the equality check above.
                if (this.IsVisible)
                {
                    Set(nameof(WallPaper), ref wallPaper, value);
                    // An existing file becomes an image brush. Null gives a nearly transparent but
                    // non-null brush, which keeps the window hit-testable for mouse input. A path
                    // to a missing file gives black.
                    if (File.Exists(value))
                        this.Background = new ImageBrush(new BitmapImage(new Uri(value)));
                    else if (value == null)
                        this.Background = new SolidColorBrush(Color.FromArgb(0x01, 0x00, 0x00, 0x00));
                    else
                        this.Background = Brushes.Black;
                }
            }
        }
        private Wallpaper.Models.Wallpaper[] moreWallpapers;

        public Wallpaper.Models.Wallpaper[] MoreWallpapers { get => moreWallpapers; set => Set(nameof(MoreWallpapers), ref moreWallpapers, value); }

        public LockScreenWindow()
        {
            InitializeComponent();
            IsVisibleChanged += async (s, e) =>
            {
                if (!IsVisible)
                {
                    // Unchecking the toggle collapses the preview panel, so it starts closed the
                    // next time the window is shown.
                    tbMore.IsChecked = false;

                    if (ConfigHelper.Instance.UnlockWithPassword)
                    {
                        // Locking the Windows session means that dismissing this window still
                        // leads to the real sign-in screen.
                        LockWorkStation();

                    }
                }
                else
                {
                    Activate();
                    Focus();

                    WallPaper = lastWallpaper;
                    // Clearing the selection lets any preview be chosen again; the selection
                    // handler ignores -1.
                    moreList.SelectedIndex = -1;

                    MoreWallpapers = await Wallpaper.Models.Wallpaper.GetRandomPreviewWallpaperFormInternet(Infrastructure.Enum.WallpaperType.Video, 5) ;
                }
            };
        }



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 要确保只用Set方法调用这个方法, 不要直接用backing field
        /// </summary>
        private void Set<T>(string propertyName, ref T field, T value)
        {
            // There is no equality check here, so callers such as WallPaper must do their own
            // before calling.
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        [DllImport("user32.dll", EntryPoint = "LockWorkStation")]
        private static extern bool LockWorkStation();

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Any key dismisses the window, and marking the event handled stops it from reaching
            // the controls.
            Hide();
            e.Handled = true;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // A click outside moreBorder unchecks the toggle, which closes the preview panel.
            tbMore.IsChecked = moreBorder.IsMouseOver;
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            Hide();
            // Cancelling turns a close into a hide, so the same window instance is reused.
            e.Cancel = true;
        }


        private void HideWindow(object sender, RoutedEventArgs e)
        {
            Hide();
            AnalysisReportHelper.Report_LockScreenEvent("ESC");
        }

        private void ShowSettings(object sender, MouseButtonEventArgs e)
        {
            Hide();
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            Setting.Setup = true;
            Setting.ShowSettings();
            AnalysisReportHelper.Report_LockScreenEvent("ShowSettings");
        }

        private void ShowMore(object sender, RoutedEventArgs e)
        {
            moreBorder.Opacity = 1;
            moreBorder.Margin = new Thickness(0, 56, 0, 0);
            moreGrid.Visibility = Visibility.Visible;
            AnalysisReportHelper.Report_LockScreenEvent("ShowMore");
        }

        private void HideMode(object sender, RoutedEventArgs e)
        {
            moreBorder.Opacity = 0.6;
            moreBorder.Margin = new Thickness(0, 200, 0, 0);
            moreGrid.Visibility = Visibility.Hidden;
        }

        private async void UserSelectMoreWallpaper(object sender, SelectionChangedEventArgs e)
        {
            if (moreList.SelectedIndex>=0)
            {
                await MoreWallpapers[moreList.SelectedIndex].SetAsLockScreen();
                AnalysisReportHelper.Report_LockScreenEvent("UserSelectMoreWallpaper");
            }
        }

        private void ClickLeft(object sender, MouseButtonEventArgs e)
        {
            if (moreList.SelectedIndex>0)
            {
                moreList.SelectedIndex--;
                AnalysisReportHelper.Report_LockScreenEvent("LastPage");
            }
        }

        private void ClickRight(object sender, MouseButtonEventArgs e)
        {
            // With five previews, Right stops at index 4. From the cleared index -1 it moves to 0,
            // which selects the first preview and applies it.
            if (moreList.SelectedIndex < moreList.Items.Count-1)
            {
                moreList.SelectedIndex++;
                AnalysisReportHelper.Report_LockScreenEvent("NextPage");
            }
        }
    }
}
