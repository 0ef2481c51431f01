/*
 * Runs a small draggable widget window that sits along the top of the primary screen and acts on
 * the wallpaper carousel. Dragging with the left button moves it sideways and pulls its bottom
 * part down; releasing after a full pull advances to the next wallpaper, or shows a tip when there
 * is at most one wallpaper. A right-click opens a feature popup with play/pause, a desktop-icon
 * toggle, lock screen, settings, feedback and a hide action that makes the widget dormant until
 * the next mouse press. IsPopup and IsDormancy gate the mouse handlers, while a static play-status
 * event and a static desktop-icon property keep the images and labels current until the window
 * closes.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Wallpaper.Helpers;
using Wallpaper.Models;
using Wallpaper.ViewModel;
using Wallpaper.ViewModels;
using Wallpaper.Views.Dialog;

namespace Wallpaper.Views
{
    /// <summary>
    /// DragDropButtonsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DragDropButtonsWindow : Window
    {
        /// <summary>
        /// Set on each press. Window_MouseMove overwrites only its Y, so vertical deltas are
        /// counted per move, while X stays as the press anchor: the window moves with the cursor,
        /// so the cursor's window-relative X returns toward it.
        /// </summary>
        private Point startPoint;  // 记录鼠标按下时的位置
        private Point endPoint;
        private const double NormalWidth = 76;//正常长度
        private const double SpreadWidth = 172;//展开长度
        private const double DownsizingWidth = 30;//缩小时长度
        
        public bool IsPopup;//是否是弹窗
        public bool IsDormancy;//是否休眠
        /// <summary>
        /// Shared by every instance; each constructor adds its own DesktopIconChangeText, so one
        /// DesktopIconVisible change relabels every open widget.
        /// </summary>
        private static System.Action DesktopIconAction;
        public PendantTipsWindows PendantTips;//教程
        /// <summary>
        /// Index that GetWindowLong and SetWindowLong use for the extended window style.
        /// </summary>
        private const int GWL_EXSTYLE = -20;//窗口类型
        /// <summary>
        /// The tool-window extended style keeps the window off the taskbar and out of Alt+Tab.
        /// </summary>
        private const int WS_EX_TOOLWINDOW = 0x00000080;//菜单样式
        private bool StartupHookProc = true;
        /// <summary>
        /// Read once when the type is initialized, in device-independent units, and used as the
        /// right-hand bound when dragging.
        /// </summary>
        public static double ScreenWidth = SystemParameters.PrimaryScreenWidth;//屏幕宽度
        public static double ScreenHeight = SystemParameters.PrimaryScreenHeight;//屏幕高度
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);


        public DragDropButtonsWindow()
        {
            InitializeComponent();
            // Removed again in DragDropButtonsWindow_Closed.
            DesktopIconAction += new System.Action(DesktopIconChangeText);
            // 订阅事件
            BdHomePage.MouseEnter += BdHomePage_MouseEnter;
            BdHomePage.MouseLeave += BdHomePage_MouseLeave;
            BdHomePage.MouseDown += BdHomePage_MouseDown;
            // Starts 500 units left of the primary screen's right edge, flush with the top.
            this.Left = SystemParameters.PrimaryScreenWidth - 500;
            this.Top = 0;
            this.Loaded += FloatingWindow_Loaded; //设置悬浮窗体属性
            this.Closed += DragDropButtonsWindow_Closed;
            this.ContentRendered += DragDropButtonsWindow_ContentRendered;
            // Static event, so it is detached on close.
            Models.Wallpaper.PlayStatusChanged += Wallpaper_PlayStatusChanged;
            Console.WriteLine(Utils.DpiRatio());
        }

        /// <summary>
        /// 窗口加载后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragDropButtonsWindow_ContentRendered(object sender, EventArgs e)
        {
            // Going through the property setter fires DesktopIconAction, so the menu label matches
            // the real desktop state once the window is first rendered.
            DesktopIconVisible = DesktopIconHelper.IsDesktopIconVisible();
            // The flag is saved before the tutorial is shown, so it appears only on the first
            // launch that reaches this point.
            if (!ConfigHelper.Instance.IsNewUsersDisplayingTutorials)
            {
                // 第一次启动 显示教程
                AnalysisReportHelper.Report_FunctionUse("挂件-教程");
                ConfigHelper.Instance.IsNewUsersDisplayingTutorials = true;
                DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-提示@2x.png", UriKind.Relative));
                // Once assigned, PendantTips stays non-null, which stops Window_MouseUp from
                // showing the single-wallpaper tip in this window.
                PendantTips = new PendantTipsWindows(TutorialEnum.FirstTime);
                PendantTips.Owner = this;
                PendantTips.Left = this.Left + 50;
                PendantTips.Top = this.Top + 80;
                PendantTips.Show();
            }            
        }

        /// <summary>
        /// 修改桌面图标文本
        /// </summary>
        private void DesktopIconChangeText()
        {
            // The label names the action the toggle will take, so visible icons offer hiding.
            if (DesktopIconVisible)
            {
                //桌面图标可见
                this.HideDesktopICONS.Text = "隐藏桌面图标";
            }
            else
            {
                this.HideDesktopICONS.Text = "显示桌面图标";
            }
        }

        /// <summary>
        /// 播放状态改变后修改对应桌面指针图片
        /// </summary>
        private void Wallpaper_PlayStatusChanged()
        {
            // Invoke marshals the update onto the UI thread and blocks the raising thread until it
            // has run. While dormant, nothing changes here; Window_MouseDown sets the default
            // image when the widget wakes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!IsDormancy)
                {
                    //如果没有休眠
                    if (ViewModelLocator.Instance.CarouselWallpaperViewModel.IsDynamicWallpaperPause)
                    {
                        // Paused: the widget shows its paused image and the popup item offers to
                        // play.
                        DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-播放暂停@2x.png", UriKind.Relative));
                        PopupPlay.Source = new BitmapImage(new Uri(@"/Images/暂停@2x(1).png", UriKind.Relative));
                        PopupPlayText.Text = "播放动态壁纸";
                    }
                    else
                    {
                        DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-默认@2x.png", UriKind.Relative));
                        PopupPlay.Source = new BitmapImage(new Uri(@"/Images/播放@1x.png", UriKind.Relative));
                        PopupPlayText.Text = "暂停动态壁纸";
                    }
                }
            });
        }

        /// <summary>
        /// 鼠标离开底部页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BdHomePage_MouseLeave(object sender, MouseEventArgs e) 
        {
            // bdHomeControl is shown only while the cursor is over BdHomePage; the enter handler
            // below makes it visible again.
            this.bdHomeControl.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 鼠标进入底部页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BdHomePage_MouseEnter(object sender, MouseEventArgs e)
        {
            this.bdHomeControl.Visibility = Visibility.Visible;
        }

        /// <summary>
        ///显示底部页面
        /// </summary>
        public void ShowHomePage() 
        {
            // Shows the bottom part and sets the window height to 100 so there is room for it.
            this.BdHomePage.Visibility = Visibility.Visible;
            this.Height = 100;
        }

        /// <summary>
        /// 隐藏当前图标类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FloatingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handle exists once Loaded fires, so the style change can be applied here.
            var helper = new System.Windows.Interop.WindowInteropHelper(this);
            IntPtr hwnd = helper.Handle;
            var exStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
            // ORing with the current value keeps the other extended style bits.
            SetWindowLong(hwnd, GWL_EXSTYLE, exStyle | WS_EX_TOOLWINDOW);
           
        }       

        /// <summary>
        /// 鼠标移动时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging needs the left button held and the popup closed.
            if (e.LeftButton == MouseButtonState.Pressed && !IsPopup)
            {
                // 鼠标按下时移动窗口
                BdHomePage.CaptureMouse();
                endPoint = e.GetPosition(this);
                double Horizontal = startPoint.X - endPoint.X;//水平左右移动
                double LongitudinalMovement = startPoint.Y - endPoint.Y;//展示下拉移动
                // Moving the anchor makes the next LongitudinalMovement cover only the latest
                // motion.
                startPoint.Y = endPoint.Y;

                // Only downward motion (a negative delta) grows the top margin, which is capped at
                // 60. Example: a margin of 45 and a 10-unit move down give 55; another 10 would
                // give 65, so it becomes 60.
                if (LongitudinalMovement < 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (BdHomePage.Margin.Top- LongitudinalMovement < 60)
                        {
                            BdHomePage.Margin = new Thickness(5, BdHomePage.Margin.Top - LongitudinalMovement, 5, 0); 
                        }
                        else 
                        {
                            BdHomePage.Margin = new Thickness(5, 60, 5, 0);
                        }
                    });
                }
                // The window itself is not moved vertically; Top is only held at 0.
                if (Top - LongitudinalMovement <= 0) 
                {
                    Top = 0;
                }
                // Keeps Left between 150 and ScreenWidth - ActualWidth. Example: with ScreenWidth
                // 1920, ActualWidth 76, Left 1800 and Horizontal -60, 1860 + 76 > 1920, so Left
                // becomes 1844.
                if ((Left - Horizontal + this.ActualWidth) <= ScreenWidth)
                {
                    if ((Left - Horizontal) >= 150)
                    {
                        Left -= Horizontal;
                    }
                    else 
                    {
                        Left = 150;
                    }                    
                }
                else 
                {
                    Left = ScreenWidth- this.ActualWidth;
                }
                // A final guard, so the left bound of 150 wins even after the right-edge clamp.
                if (Left <= 150)
                {
                    Left = 150;
                }               
            }
        }

        /// <summary>
        /// 鼠标按下事件 用于处理挂件弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Anchor for the drag deltas in Window_MouseMove.
            startPoint = e.GetPosition(this);
            if (!StartupHookProc) 
            {
                StartupHookProc = true;
            }
            // Any press wakes a dormant widget: the line, the bottom margin and the default image
            // come back. The same press's mouse-up then runs with IsDormancy false.
            if (IsDormancy) 
            {
                IsDormancy = false;
                this.line.Visibility = Visibility.Visible;
                this.BdHomePage.Margin = new Thickness(5, 45, 5, 30);
                DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-默认@2x.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// 松开鼠标  更改挂件正常数据 判断是否弹出播放套餐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Release does nothing while dormant or while the popup is open.
            if (!IsDormancy && !IsPopup)
            {
                // 鼠标释放时停止移动窗口
                BdHomePage.ReleaseMouseCapture();
                endPoint = e.GetPosition(this);
                Console.WriteLine(BdHomePage.Margin.Top);
                // Only a pull that reached the cap of 60 counts. Either way, the window snaps back
                // to Top 0 with a top margin of 45.
                if (BdHomePage.Margin.Top < 60)
                {
                    Top = 0;
                    BdHomePage.Margin = new Thickness(5, 45, 5, 0);
                }
                else 
                {
                    Top = 0;
                    BdHomePage.Margin = new Thickness(5, 45, 5, 0);
                    // With at most one wallpaper there is nothing to move to, so a tip is shown
                    // instead. It is skipped if the first-run tutorial window was created in this
                    // instance.
                    if (ViewModelLocator.Instance.CarouselWallpaperViewModel.CarouselWallpaper.Wallpapers.Count <= 1)
                    {
                    
                        if(PendantTips == null)
                        {
                            AnalysisReportHelper.Report_FunctionUse("挂件-提示");
                            DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-提示@2x.png", UriKind.Relative));
                            // OnlyOnePendantTips is a single window kept by the main view model;
                            // it is re-owned by this widget and placed at the same offset as the
                            // tutorial.
                            ViewModelLocator.Instance.MainWindowViewModel.OnlyOnePendantTips.Owner = this;
                            ViewModelLocator.Instance.MainWindowViewModel.OnlyOnePendantTips.Left = this.Left + 50;
                            ViewModelLocator.Instance.MainWindowViewModel.OnlyOnePendantTips.Top = this.Top + 80;
                            ViewModelLocator.Instance.MainWindowViewModel.OnlyOnePendantTips.Show();
                        }
                    }
                    else 
                    {
                        AnalysisReportHelper.Report_FunctionUse("挂件-下拉");
                        // Moves the carousel to its next wallpaper.
                        ViewModelLocator.Instance.CarouselWallpaperViewModel.NextCommand.Execute(null);
                    }
                }
               
            }
        }

        /// <summary>
        /// 鼠标右键按下后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the right-click handled stops it from being processed further along its
            // route.
            e.Handled = true;
            if (!StartupHookProc)
            {
                StartupHookProc = true;
            }
            PopupFeatures.IsOpen = true;
            // While IsPopup is true, dragging, pull-release and double-click are ignored until
            // DragDropButtons_Deactivated or BdHomePage_MouseDown clear it.
            IsPopup = true;
            DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-右键@2x.png", UriKind.Relative));
        }


        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragDropButtonsWindow_Closed(object sender, EventArgs e)
        {
            // Detach from the static events so a closed widget is no longer updated.
            Models.Wallpaper.PlayStatusChanged -= Wallpaper_PlayStatusChanged;
            // Also stops DesktopIconVisible changes from reaching this window's text block.
            DesktopIconAction -= DesktopIconChangeText;
            
        }


        /// <summary>
        /// 显示主页窗口 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenMainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("挂件-打开主页面");
            // Brings the main window forward and restores it if it was minimized.
            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// 切换桌面图标是否可视
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleDesktopIcons_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The state is read back after toggling instead of assuming it flipped, and the setter
            // relabels every widget.
            DesktopIconHelper.ToggleDesktopIconVisible();
            DesktopIconVisible = DesktopIconHelper.IsDesktopIconVisible();
            if (DesktopIconVisible)
            {
                AnalysisReportHelper.Report_FunctionUse("挂件-显示桌面图标");
            }
            else 
            {
                // Each outcome reports its own usage event.
                AnalysisReportHelper.Report_FunctionUse("挂件-隐藏桌面图标");
            }
        }

        /// <summary>
        /// 获取桌面图标是否显示
        /// 修改
        /// </summary>
        private static bool desktopIconVisible;
        /// <summary>
        /// Static, so every widget shares it. The setter raises DesktopIconAction on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        private static bool DesktopIconVisible
        {
            get { return desktopIconVisible; }
            set { 
                desktopIconVisible = value;
                DesktopIconAction?.Invoke();
            }
        }

        /// <summary>
        /// 开启锁屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenLockScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("挂件-开启锁屏");
            // Turns on the automatic-lock setting before the preview is shown.
            ConfigHelper.Instance.AutoLock = true;
            LockScreenHelper.Preview();
        }

        /// <summary>
        /// 隐藏悬浮窗 休眠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideWidget_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("挂件-隐藏挂件");
            // Marks the press handled so it is not processed further along its route.
            e.Handled = true;
            this.line.Visibility = Visibility.Hidden;
            BdHomePage.Margin = new Thickness(5, 0, 5, 0);
            DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-隐藏@2x.png", UriKind.Relative));
            // Dormant state: the line is hidden, the margin collapsed to 0 and the hidden image
            // shown. Play-status updates are skipped until a press in Window_MouseDown wakes it.
            IsDormancy = true;
            StartupHookProc = false;
            this.PopupFeatures.IsOpen = false;
        }

        /// <summary>
        /// 双击显示主界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragDropButtons_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Ignored while the right-click popup is open.
            if (!IsPopup)
            {
                Application.Current.MainWindow.Activate();
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// 右键菜单播放按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pause_img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("挂件-播放");
            // The image and label update when the model raises PlayStatusChanged, handled in
            // Wallpaper_PlayStatusChanged.
            ViewModelLocator.Instance.CarouselWallpaperViewModel.PlayDynamicWallpaperCommand.Execute(null);
        }


        /// <summary>
        /// 右键菜单暂停按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgStart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("挂件-暂停");
            // Pausing updates the images through the same PlayStatusChanged path.
            ViewModelLocator.Instance.CarouselWallpaperViewModel.PauseDynamicWallpaperCommand.Execute(null);
        }

        /// <summary>
        /// 挂起弹窗关闭处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragDropButtons_Deactivated(object sender, EventArgs e)
        {
            // Losing focus closes the popup and clears IsPopup. The image is restored only once
            // the main view model reports the tips closed, so an open tip keeps its image.
            this.PopupFeatures.IsOpen = false;
            IsPopup = false;
            if (ViewModelLocator.Instance.MainWindowViewModel.IsPendantTipsClose)
            {
                // Any status other than Playing or AutoPause counts as paused for the image.
                if (Models.Wallpaper.PlayStatus != WallpaperPlayStatus.Playing && WallpaperPlayStatus.AutoPause != Models.Wallpaper.PlayStatus)
                {
                    DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-播放暂停@2x.png", UriKind.Relative));
                }
                else
                {
                    DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-默认@2x.png", UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// 底部鼠标按下事件 用于处理弹窗关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BdHomePage_MouseDown(object sender, EventArgs e)
        {
            // A press on the bottom part while the popup is open closes it, using the same image
            // rule as DragDropButtons_Deactivated.
            if (IsPopup)
            {
                this.PopupFeatures.IsOpen = false;
                IsPopup = false;
                if (Models.Wallpaper.PlayStatus != WallpaperPlayStatus.Playing && WallpaperPlayStatus.AutoPause != Models.Wallpaper.PlayStatus)
                {
                    DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-播放暂停@2x.png", UriKind.Relative));
                }
                else
                {
                    DrawingOfPendant.Source = new BitmapImage(new Uri(@"/Images/挂件-默认@2x.png", UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// 右键菜单设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenSettings_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("挂件-右键进入设置");
            // Reuses the main view model's command, so settings open the same way as from the main
            // window.
            ViewModelLocator.Instance.MainWindowViewModel.SettingCommand.Execute(null);
        }

        /// <summary>
        /// 右键菜单反馈按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenFeedback_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("挂件-右键进入意见反馈");
            // The feedback command from the main view model is run with no parameter.
            ViewModelLocator.Instance.MainWindowViewModel.ShowFeedbackCommand.Execute(null);
        }
    }
}
