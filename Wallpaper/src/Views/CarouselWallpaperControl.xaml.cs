/*
 * Shows the wallpaper rotation queue either as the custom list or as the subscription list with a
 * heading, and lets the user fold, scroll and switch between them. On load it finds each
 * ListView's inner ScrollViewer, picks the visible list from the saved carousel type, registers
 * ShowCarouselListPosition with VMToUIHelper and hands itself to the view model. Checking
 * tbCarouseList starts a background task that folds the list after five one-second checks find the
 * mouse off the control, and unchecking cancels that task. The two subscription choices show a
 * membership dialog to users who are not logged in or not VIP, then fall back to the custom
 * choice.
 */
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using TorlaVex.Account;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Wallpaper.Helpers;
using Wallpaper.Tools;
using Wallpaper.ViewModel;
using Wallpaper.ViewModels;
using Wallpaper.Views.Dialog;

namespace Wallpaper.Views
{
    public partial class CarouselWallpaperControl : UserControl
    {
        /// <summary>
        /// Each tick closes the type popup; the interval is set once in the constructor.
        /// </summary>
        private readonly DispatcherTimer m_ClosePopupTimer;
        /// <summary>
        /// Found on Loaded inside lvCarousel's template; the custom-list scroll buttons read it.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Found on Loaded inside lvCarousel2's template; the subscription-list scroll buttons read
        /// it.
        /// </summary>
        public ScrollViewer ScrollViewerLabels;
        /// <summary>
        /// Task and token from the latest StartCheckIsMouseOver call; each Checked replaces both,
        /// and Unchecked cancels through them.
        /// </summary>
        private Task checkMouseOverTask;
        private CancellationTokenSource checkMouseOverTaskCT;

        public CarouselWallpaperControl()
        {
            InitializeComponent();

            Loaded += CarouselWallpaperControl_Loaded;
            m_ClosePopupTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(1000) //关闭popup的时间，不要短于1000ms，不然点击弹框内容弹框会关闭
            };
            m_ClosePopupTimer.Tick += ClosePopupTimer_Tick;
        }

        private void CarouselWallpaperControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A ListView's ScrollViewer only exists once its template is applied, which
            // GetDescendantByType forces, so the lookup waits until Loaded.
            scrollViewer = GetDescendantByType(lvCarousel, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewerLabels = GetDescendantByType(lvCarousel2, typeof(ScrollViewer)) as ScrollViewer;

            // Lets view-model code ask this view to expand the list and scroll to an item index.
            VMToUIHelper.RegisterShowCarouselListItemMethod(ShowCarouselListPosition);

            // The saved type picks the starting list: "Customization" shows the custom list,
            // "Video" shows the subscription list with the dynamic heading, and any other value
            // gets the static heading.
            if (ConfigHelper.Instance.CarouselType == "Customization")
            {
                gdList2.Visibility = Visibility.Collapsed;
                gdList.Visibility = Visibility.Visible;
            }
            else
            {
                if (ConfigHelper.Instance.CarouselType == "Video")
                {
                    PlayQueueText.Text = "动态订阅播放队列";
                }
                else
                {
                    PlayQueueText.Text = "静态订阅播放队列";
                }
                gdList2.Visibility = Visibility.Visible;
                gdList.Visibility = Visibility.Collapsed;
            }

            ((Application.Current.Resources["Locator"]) as ViewModelLocator).
                CarouselWallpaperViewModel.LoadControl(this);
        }

        /// <summary>
        /// Moves the custom list 20 units to the left.
        /// </summary>
        private void bt_ScrollForward(object sender, RoutedEventArgs e)
        {
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - 20);
        }

        /// <summary>
        /// Moves the custom list 20 units to the right.
        /// </summary>
        private void bt_ScrollBack(object sender, RoutedEventArgs e)
        {
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 20);
        }

        /// <summary>
        /// Called from the view model through VMToUIHelper. Expanding first raises Checked, which
        /// starts the fold-away task; index must be valid for lvCarousel.Items or the indexer
        /// throws.
        /// </summary>
        private void ShowCarouselListPosition(int index)
        {
            if (!tbCarouseList.IsChecked.GetValueOrDefault())//判断是否收起视图，收起则展开
            {
                tbCarouseList.IsChecked = true;
            }

            var obj = lvCarousel.Items[index];
            lvCarousel.ScrollIntoView(obj);
        }

        /// <summary>
        /// Depth-first search that returns the first visual whose runtime type equals type exactly,
        /// so subclasses do not match. ApplyTemplate is called on each FrameworkElement so its
        /// template children exist before they are counted. Returns null for a null element or when
        /// nothing matches.
        /// </summary>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }

            if (element.GetType() == type)
            {
                return element;
            }

            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // The as-cast gives null for non-Visual children, which the null check at the top
                // turns into a miss.
                foundElement = GetDescendantByType(VisualTreeHelper.GetChild(element, i) as Visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }

            return foundElement;
        }

        /// <summary>
        /// 列表收起切换
        /// </summary>
        private void CarouselPoint_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // With no current wallpaper, clicks on the dot or its label do nothing; an
            // indeterminate toggle counts as unchecked and becomes checked.
            if (this.DataContext.AsViewModel<CarouselWallpaperViewModel>().CarouselWallpaper.CurrentWallpaper != null)//当前有视频时，切换list显示状态
            {
                tbCarouseList.IsChecked = !tbCarouseList.IsChecked.GetValueOrDefault();
            }
        }

        /// <summary>
        /// The counter never resets when the mouse comes back, so misses add up: off for 3 checks,
        /// back for 10, then off for 2 more folds the list after about 15 one-second waits. A
        /// cancel is only seen after the current wait, so it lands within about a second.
        /// </summary>
        private void StartCheckIsMouseOver()
        {
            //开启后检查鼠标是否停留在界面上，离开一段时间后自动收起列表
            checkMouseOverTaskCT = new CancellationTokenSource();
            CancellationToken ct = checkMouseOverTaskCT.Token;

            // The token source was just created, so this never throws here.
            ct.ThrowIfCancellationRequested();

            checkMouseOverTask = Task.Run(() =>
            {
                int i = 0;
                int interval = 1000;//检查间隔

                while (i < 5)
                {
                    // IsMouseOver must be read on the UI thread, so each check is marshalled
                    // through Dispatcher.Invoke and blocks the worker until the UI answers.
                    if (!this.Dispatcher.Invoke(() => IsMouseOver))
                    {
                        i++;
                    }

                    Task.Delay(interval).Wait();

                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                }

                // Setting IsChecked to false raises Unchecked on the UI thread while this task is
                // still Running, so Unchecked cancels this task's own token, with no further
                // effect.
                this.Dispatcher.Invoke(delegate
                {
                    if (tbCarouseList.IsChecked.GetValueOrDefault())//收起时自动关闭播放列表
                    {
                        tbCarouseList.IsChecked = false;
                    }
                });
            }, ct);
        }

        private void tbCarouseList_Checked(object sender, RoutedEventArgs e)
        {
            StartCheckIsMouseOver();
        }

        private void tbCarouseList_Unchecked(object sender, RoutedEventArgs e)
        {
            // Cancel is only requested while the task's status is Running; a finished task has
            // nothing left to stop.
            if (checkMouseOverTask.Status == TaskStatus.Running)
            {
                checkMouseOverTaskCT.Cancel();
            }
        }

        //列表切换按钮点击
        private void Customization_Click(object sender, RoutedEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("切换到自定义模式"); //分析报告统计-功能列表
            // Custom mode needs no membership, so it switches straight to the custom list and
            // expands it.
            gdList2.Visibility = Visibility.Collapsed;
            gdList.Visibility = Visibility.Visible;
            tbCarouseList.IsChecked = true;//切换到自定义自定显示Popup
            ToastHelper.ShowMessage("切换到自定义播放队列");
        }

        private async void VideoSubscription_Click(object sender, RoutedEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("订阅动态壁纸轮播"); //分析报告统计-功能列表
            // IsLogin is tested first, so CurrentAccount is read only for a logged-in user.
            if (!AccountManager.Instance.IsLogin || !AccountManager.Instance.CurrentAccount.IsVip)
            {
                // Closes the type popup before the dialog is shown in the "Main" dialog host.
                popup.IsOpen = false;
                // Execution waits here until the dialog returns; its int result is not used.
                await HandyControl.Controls.Dialog.Show<SubscriptionLimitTip>("Main")
                    .Initialize<SubscriptionLimitTipViewModel>(x => { })
                    .GetResultAsync<int>();
                // Setting IsChecked moves the radio selection back to custom but raises no Click,
                // so the list grids stay as they were.
                Customization_1.IsChecked = true;

                return;
            }

            // A member gets the subscription list with the dynamic heading, expanded.
            gdList2.Visibility = Visibility.Visible;
            gdList.Visibility = Visibility.Collapsed;

            PlayQueueText.Text = "动态订阅播放队列";
            tbCarouseList.IsChecked = true;//切换订阅，自动开启列表框
            ToastHelper.ShowMessage("切换到动态播放队列");
        }

        private async void PictureSubscription_Click(object sender, RoutedEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("订阅静态壁纸轮播"); //分析报告统计-功能列表
            // Same membership gate and custom fallback as the dynamic choice.
            if (!AccountManager.Instance.IsLogin || !AccountManager.Instance.CurrentAccount.IsVip)
            {
                popup.IsOpen = false;
                await HandyControl.Controls.Dialog.Show<SubscriptionLimitTip>("Main")
                    .Initialize<SubscriptionLimitTipViewModel>(x => { })
                    .GetResultAsync<int>();
                Customization_1.IsChecked = true;
                return;
            }

            // A member gets the subscription list with the static heading, expanded.
            gdList2.Visibility = Visibility.Visible;
            gdList.Visibility = Visibility.Collapsed;

            PlayQueueText.Text = "静态订阅播放队列";
            tbCarouseList.IsChecked = true;//切换订阅，自动开启列表框
            ToastHelper.ShowMessage("切换到静态播放队列");
        }

        //新加的订阅标签滑动按钮
        private void Button_ScrollForward(object sender, RoutedEventArgs e)
        {
            // The ">" button moves the subscription list 20 units to the right.
            ScrollViewerLabels.ScrollToHorizontalOffset(ScrollViewerLabels.HorizontalOffset + 20);
        }

        private void Button_ScrollBack(object sender, RoutedEventArgs e)
        {
            // The "<" button moves the subscription list 20 units to the left.
            ScrollViewerLabels.ScrollToHorizontalOffset(ScrollViewerLabels.HorizontalOffset - 20);
        }

        private void tbCarouseList_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering the toggle opens the type popup.
            popup.IsOpen = true;
        }

        private void tbCarouseList_MouseLeave(object sender, MouseEventArgs e)
        {
            // Moving from the toggle into the popup keeps it open; leaving for anywhere else
            // closes it.
            if (!popup.IsMouseOver)
            {
                popup.IsOpen = false;
            }
        }

        private void ClosePopupTimer_Tick(object _sender, EventArgs _e)
        {
            // Closes the popup on every tick; the handler does not stop the timer.
            popup.IsOpen = false;
        }

        /// <summary>
        /// The labels picked in the subscription list are the ones subscribed.
        /// </summary>
        private void lvCarousel2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.DataContext.AsViewModel<CarouselWallpaperViewModel>().SelectCarouselLabelsCommand.Execute(lvCarousel2.SelectedItems);
        }

        private async void Bound_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the mouse on any subscription item asks the view model to update the
            // background.
            await this.DataContext.AsViewModel<CarouselWallpaperViewModel>().UpdatingBackground();
        }
    }
}
