/*
 * Main-window view model: the view binds to its relay commands to switch wallpaper pages through
 * the injected frame navigation service and to open the settings, feedback, login and customer
 * service dialogs. It also keeps login state in step with LoginMessage broadcasts from the
 * MvvmLight messenger. The view must run LoadCommand first, because every page switch except
 * search dereferences MainWindow.CarouselList. Loaded then opens the first page, starts a
 * one-second timer whose maximize checks pause or resume wallpapers, and applies saved startup
 * settings, including update and feedback prompts shown at most once per day.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using Wallpaper.DataSource.Helper;
using Wallpaper.DataSource.Model;
using Wallpaper.Helpers;
using Wallpaper.Infrastructure.Enum;
using Wallpaper.MessageModel;
using Wallpaper.Services;
using Wallpaper.ViewModels;
using Wallpaper.Views;
using Wallpaper.Views.Dialog;

namespace Wallpaper.ViewModel
{
    /// <summary>
    /// 主窗口ViewModel
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        #region Public Fields

        /// <summary>
        /// 九宫格挂件
        /// </summary>
        public PendantTipsWindows OnlyOnePendantTips { 
            get {
                // Returns one cached window that is rebuilt only when none exists yet or
                // IsPendantTipsClose is true. Rebuilding clears the flag, so later reads return
                // the same instance until the flag is set again. The IsPendantTipsClose setter
                // raises a change for this property, so bindings read it again and receive the
                // fresh window.
                if (onlyonependanttips == null || IsPendantTipsClose)
                {
                    IsPendantTipsClose = false;
                    onlyonependanttips = new PendantTipsWindows(TutorialEnum.AddingCarousels);
                }
                return onlyonependanttips;
                } }

        /// <summary>
        /// 浮动按钮
        /// </summary>
        public DragDropButtonsWindow dragDropButtonsWindow { get => dragDropButtons; set { if (Equals(dragDropButtons, value)) return; dragDropButtons = value; RaisePropertyChanged(nameof(dragDropButtonsWindow)); } }

        /// <summary>
        /// 开关九宫格
        /// </summary>
        public Action<bool> OpenOrShutDownPendant { get => openOrShutDownPendant; set { if (Equals(openOrShutDownPendant, value)) return; openOrShutDownPendant = value; RaisePropertyChanged(nameof(OpenOrShutDownPendant)); } }

        /// <summary>
        /// 放大缩小
        /// </summary>
        public Action ChangeScaleAction { get => changeScaleAction; set { if (Equals(changeScaleAction, value)) return; changeScaleAction = value; RaisePropertyChanged(nameof(ChangeScaleAction)); } }

        /// <summary>
        /// 大额优惠
        /// </summary>
        public Action LargeAmountCoupon { get => largeAmountCoupon; set { if (Equals(largeAmountCoupon, value)) return; largeAmountCoupon = value; RaisePropertyChanged(nameof(LargeAmountCoupon)); } }

        /// <summary>
        /// 绑定学生
        /// </summary>
        public Action StudentBinding { get => studentBinding; set { if (Equals(studentBinding, value)) return; studentBinding = value; RaisePropertyChanged(nameof(StudentBinding)); } }

        /// <summary>
        /// 主窗口
        /// </summary>
        public MainWindow MainWindow { get => mainWindow; set { if (Equals(mainWindow, value)) return; mainWindow = value; RaisePropertyChanged("MainWindow"); } }
        /// <summary>
        /// 页面首页
        /// </summary>
        public RelayCommand NavigateToAnimateWallpaperCommand { get => navigateToAnimateWallpaperCommand; set { if (Equals(navigateToAnimateWallpaperCommand, value)) return; navigateToAnimateWallpaperCommand = value; RaisePropertyChanged("NavigateToAnimateWallpaperCommand"); } }

        /// <summary>
        /// 页面动态壁纸
        /// </summary>
        public RelayCommand NavigateToWallpaperCommand { get => navigateToWallpaperCommand; set { if (Equals(navigateToWallpaperCommand, value)) return; navigateToWallpaperCommand = value; RaisePropertyChanged("NavigateToWallpaperCommand"); } }

        /// <summary>
        /// 页面大胆涂鸦
        /// </summary>
        public RelayCommand NavigateToMyWallpaperCommand { get => navigateToMyWallpaperCommand; set { if (Equals(navigateToMyWallpaperCommand, value)) return; navigateToMyWallpaperCommand = value; RaisePropertyChanged("NavigateToMyWallpaperCommand"); } }

        /// <summary>
        /// 页面搜索结果
        /// </summary>
        public RelayCommand NavigateToSearchCommand { get => navigateToSearchCommand; set { if (Equals(navigateToSearchCommand, value)) return; navigateToSearchCommand = value; RaisePropertyChanged("NavigateToSearchCommand"); } }

        /// <summary>
        /// 打开设置
        /// </summary>
        public RelayCommand SettingCommand { get => settingCommand; set { if (Equals(settingCommand, value)) return; settingCommand = value; RaisePropertyChanged("SettingCommand"); } }

        /// <summary>
        /// 在线客服
        /// </summary>
        public RelayCommand CustomerServiceCommand { get => customerServiceCommand; set { if (Equals(customerServiceCommand, value)) return; customerServiceCommand = value; RaisePropertyChanged("CustomerServiceCommand"); } }

        /// <summary>
        /// 登录
        /// </summary>
        public RelayCommand LoginCommand { get => loginCommand; set { if (Equals(loginCommand, value)) return; loginCommand = value; RaisePropertyChanged("LoginCommand"); } }

        /// <summary>
        /// Switches to the desktop beautification page; unlike the other page switches, it hides
        /// the carousel list.
        /// </summary>
        public RelayCommand NavigateToDesktopBeautificationCommand { get => navigateToDesktopBeautificationCommand; set { if (Equals(navigateToDesktopBeautificationCommand, value)) return; navigateToDesktopBeautificationCommand = value; RaisePropertyChanged(nameof(NavigateToDesktopBeautificationCommand)); } }

        /// <summary>
        /// The view passes its MainWindow through this command; navigation that touches
        /// CarouselList throws until it has run.
        /// </summary>
        public RelayCommand<MainWindow> LoadCommand { get => loadCommand; set { if (Equals(loadCommand, value)) return; loadCommand = value; RaisePropertyChanged(nameof(LoadCommand)); } }

        /// <summary>
        /// 显示反馈弹窗
        /// </summary>
        public RelayCommand ShowFeedbackCommand { get => showFeedbackCommand; set { if (Equals(showFeedbackCommand, value)) return; showFeedbackCommand = value; RaisePropertyChanged(nameof(ShowFeedbackCommand)); } }

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string NickName { get => nickName; set { if (string.Equals(nickName, value, StringComparison.Ordinal)) return; nickName = value; RaisePropertyChanged("NickName"); } }

        /// <summary>
        /// 用户头像
        /// </summary>
        public ImageSource HeadImg { get => headImg; set { if (Equals(headImg, value)) return; headImg = value; RaisePropertyChanged("HeadImg"); } }

        /// <summary>
        /// 是否为会员
        /// </summary>
        public bool IsVip { get => isVip; set { if (isVip == value) return; isVip = value; RaisePropertyChanged("IsVip"); } }

        /// <summary>
        /// 是否登录
        /// </summary>
        public bool IsLogin { get => isLogin; set { if (isLogin == value) return; isLogin = value; RaisePropertyChanged("IsLogin"); } }

        /// <summary>
        /// 泡泡弹窗是否关闭
        /// </summary>
        public bool IsBubblePopupClose
        {
            get => isBubblePopupClose;
            set
            {
                if (isBubblePopupClose == value)
                    return;
                isBubblePopupClose = value;
                // Raised only after the field changes, so bindings read the new value.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 泡泡弹窗
        /// </summary>
        public BubblePopup BubblePopup { get => bubblePopup; set { if (Equals(bubblePopup, value)) return; bubblePopup = value; RaisePropertyChanged("BubblePopup"); } }

        /// <summary>
        /// 指南针弹窗是否关闭
        /// </summary>
        public bool IsPendantTipsClose { get => isPendantTipsClose; set { if (isPendantTipsClose == value) return; isPendantTipsClose = value; RaisePropertyChanged(nameof(OnlyOnePendantTips)); RaisePropertyChanged(); } }

        /// <summary>
        /// 启动器放大缩小系数
        /// </summary>
        public int Scale { get => scale; set { if (scale == value) return; scale = value; RaisePropertyChanged("Scale"); } }

        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string Keyword { get => keyword; set { if (string.Equals(keyword, value, StringComparison.Ordinal)) return; keyword = value; RaisePropertyChanged("Keyword"); } }
        #endregion Public Fields
        #region Public Constructors

        /// <summary>
        /// 初始化<see cref="MainWindowViewModel"/> 类的新实例。
        /// </summary>
        public MainWindowViewModel(IFrameNavigationService frameNavigationService)
        {
            // The navigation service is stored before the commands are created, because every
            // navigate command calls into it.
            this.frameNavigationService = frameNavigationService;
            NavigateToAnimateWallpaperCommand = new RelayCommand(NavigateToAnimateWallpaper);
            NavigateToWallpaperCommand = new RelayCommand(NavigateToWallpaper);
            NavigateToMyWallpaperCommand = new RelayCommand(NavigateToMyWallpaper);
            NavigateToDesktopBeautificationCommand = new RelayCommand(NavigateToDesktopBeautification);
            NavigateToSearchCommand = new RelayCommand(NavigateToSearch);
            SettingCommand = new RelayCommand(ShowSetting);
            LoginCommand = new RelayCommand(Login);
            CustomerServiceCommand = new RelayCommand(CustomerService);
            // Login state changes published through the messenger arrive in ReceiveLoginMessage
            // for this instance.
            MessengerInstance.Register<LoginMessage>(this, ReceiveLoginMessage);
            LoadCommand = new RelayCommand<MainWindow>(LoadHandler);
            ShowFeedbackCommand = new RelayCommand(ShowFeedbackExecute);
        }
        
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Must run before any navigate method that touches MainWindow.CarouselList, since
        /// mainWindow starts out null.
        /// </summary>
        private void LoadHandler(MainWindow window) => MainWindow = window;

        /// <summary>
        /// Runs once from Loaded. The desktop wallpaper is restored only when the launch option is
        /// on, a saved GUID exists, carousel mode is off, and the lookup returns a wallpaper the
        /// user has permission for.
        /// </summary>
        private async void InitializeByConfig()
        {
            if (ConfigHelper.Instance.UseWallpaperWhenLaunch && !string.IsNullOrEmpty(ConfigHelper.Instance.WallpaperGuid) && !ConfigHelper.Instance.IsUseCarousel)
            {
                // The lookup is awaited, so the lock screen, update and feedback steps below run
                // only after it completes.
                var wallpaper = await Wallpaper.Models.Wallpaper.GetWallpaperByGUID(ConfigHelper.Instance.WallpaperGuid);
                if (wallpaper != null && wallpaper.HasPermisson())
                    wallpaper.SetAsWallpaper();
            }
            // The saved lock screen is restored whenever there is one, so auto-lock works once it is
            // switched on; it goes without the permission check used for the desktop wallpaper.
            if (!string.IsNullOrEmpty(ConfigHelper.Instance.LockScreenGuid))
            {
                var wallpaper = await Wallpaper.Models.Wallpaper.GetWallpaperByGUID(ConfigHelper.Instance.LockScreenGuid);
                if (wallpaper != null)
                    wallpaper.SetAsLockScreen();
            }
            // Stored as a date, this check lets the update prompt appear at most once per calendar
            // day; the date is written only when the prompt is actually shown.
            if (ConfigHelper.Instance.UpdatePopupDate != DateTime.Now.Date)
            {
                // Takes the first version entry whose Channel text equals the current platform
                // name; if none matches, no prompt is shown.
                var version = DataSourceHelper.Version.FirstOrDefault(z => z.Channel == App.platform.ToString());
                if (version != null && Version.TryParse(version.Version, out var ver))
                {
                    if (ver.CompareTo(Assembly.GetEntryAssembly().GetName().Version) > 0 && !ConfigHelper.Instance.IgnorantUpdateVersion.Contains(ver.ToString()))
                    {
                        Dialog.Show(new UpdateTip(
                        )
                        { Version = ver.ToString() }, "Main");
                        // Written only inside this branch, so a day without a newer version leaves
                        // the date unchanged and the check repeats on the next launch.
                        ConfigHelper.Instance.UpdatePopupDate = DateTime.Now.Date;
                        AnalysisReportHelper.Report_FunctionUse("升级弹窗展示");
                    }
                }
            }
            if (ConfigHelper.Instance.FeedBackPopupDate != DateTime.Now.Date)
            {
                // The feedback prompt is keyed to the running assembly version, so ignoring it
                // applies only to that version.
                var version = Assembly.GetEntryAssembly().GetName().Version.ToString();
                if (!ConfigHelper.Instance.IgnorantFeedBackVersion.Contains(version))
                {
                    // Requires today to be strictly after the install date, so the prompt never
                    // appears on the day of installation.
                    if (DateTime.Now.Date > InstallHelper.GetInstallDateTime().Date)
                    {
                        Dialog.Show(new FeedBack()
                        { Version = version }, "Main");
                        ConfigHelper.Instance.FeedBackPopupDate = DateTime.Now.Date;
                        AnalysisReportHelper.Report_FunctionUse("用户反馈展示");
                    }
                }
            }
        }

        /// <summary>
        /// 接收登录消息
        /// </summary>
        /// <param name="message"></param>
        public void ReceiveLoginMessage(LoginMessage message)
        {
            // A message that repeats the current state is dropped. For example, a second Ret =
            // true while already logged in does not refresh the nickname, avatar or VIP flag.
            if (message.Ret == IsLogin)
                return;

            if (message.Ret)
            {
                NickName = TorlaVex.Account.AccountManager.Instance.CurrentAccount.NickName;
                // The Base64 avatar is decoded on a pool thread, and the bound HeadImg is assigned
                // back through the UI dispatcher. It may therefore arrive after IsLogin is already
                // true.
                Task.Run(() =>
                {
                    var img = ImageSourceHelper.Base64ToImageSource(TorlaVex.Account.AccountManager.Instance.CurrentAccount.HeadImage);
                    Application.Current.Dispatcher.Invoke(() => HeadImg = img);
                });
                IsLogin = true;
                IsVip = TorlaVex.Account.AccountManager.Instance.CurrentAccount.IsVip;
            }
            else
            {
                // Logging out clears only the two flags; NickName and HeadImg keep their last
                // values.
                IsLogin = false;
                IsVip = false;
            }
        }

        /// <summary>
        /// The order matters: the default video page opens first, then maximize handling and the
        /// polling timer are attached, and the config-driven restore and prompts run last.
        /// </summary>
        public async void Loaded()
        {
            NavigateToAnimateWallpaper();

            Helpers.MaximizedMonitor.AppMaximized += MaximizedMonitor_AppMaximized;

            // The timer repeats every 1000 ms, and a System.Timers.Timer raises Elapsed on a
            // thread-pool thread rather than the UI thread.
            maximizedCheckTimer.Elapsed += MaximizedCheckTimer_Elapsed;
            maximizedCheckTimer.Start();
            InitializeByConfig();
        }

        private void MaximizedCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Only the first entry of Screen.AllScreens is passed to the check on each tick.
            Helpers.MaximizedMonitor.Check(System.Windows.Forms.Screen.AllScreens[0].DeviceName);
        }

        private void MaximizedMonitor_AppMaximized(object sender, AppMaximizedEvent e)
        {
            // An empty MaximizedScreens collection resumes playback; any entry pauses it.
            if (e.MaximizedScreens.Count() == 0)
                Wallpaper.Models.Wallpaper.ResumeWallpaper(false);
            else
                Wallpaper.Models.Wallpaper.PauseWallpaper(false);
        }


        /// <summary>
        /// Logged-in VIP users get the LoginView dialog. Everyone else gets the BuyVip2 dialog,
        /// whose int result is awaited but not used.
        /// </summary>
        public async void Login()
        {
            if (TorlaVex.Account.AccountManager.Instance.IsLogin && TorlaVex.Account.AccountManager.Instance.CurrentAccount.IsVip)
            {
                Dialog.Show<LoginView>("Main");
            }
            else
            {
                await Dialog.Show<BuyVip2>("Main").GetResultAsync<int>();
            }
        }

        /// <summary>
        /// 启动动态壁纸页面
        /// </summary>
        public void NavigateToAnimateWallpaper()
        {
            // Dispatcher.Invoke keeps the visibility change on the UI thread. The navigation
            // initializer then marks the page as video, and the click is reported with that type
            // name.
            Application.Current.Dispatcher.Invoke(() => MainWindow.CarouselList.Visibility = Visibility.Visible);
            frameNavigationService.NavigateTo<WallpaperNavigationViewModel>(ConstPageKeys.AnimateWallpaper,v => v.Type = WallpaperType.Video);
            AnalysisReportHelper.Report_TypeClick(WallpaperType.Video.ToString());
        }

        /// <summary>
        /// 进入壁纸页面
        /// </summary>
        public void NavigateToWallpaper()
        {
            // Identical to the video page apart from the page key and the Picture type passed to
            // the page and the report.
            Application.Current.Dispatcher.Invoke(() => MainWindow.CarouselList.Visibility = Visibility.Visible);
            frameNavigationService.NavigateTo<WallpaperNavigationViewModel>(ConstPageKeys.Wallpaper,v => v.Type = WallpaperType.Picture);
            AnalysisReportHelper.Report_TypeClick(WallpaperType.Picture.ToString());
        }

        /// <summary>
        /// 进入大胆涂鸦页面
        /// </summary>
        public void NavigateToMyWallpaper()
        {
            Application.Current.Dispatcher.Invoke(() => MainWindow.CarouselList.Visibility = Visibility.Visible);
            // The empty initializer leaves the page's Type as it is, and no type click is reported
            // here.
            frameNavigationService.NavigateTo<WallpaperNavigationViewModel>(ConstPageKeys.MyWallpaper, v => { });
        }

        /// <summary>
        /// 进入搜索结果页面
        /// </summary>
        public void NavigateToSearch()
        {
            // Passes the current Keyword to the search page. CarouselList visibility is left
            // however the previous page set it.
            frameNavigationService.NavigateTo<Preview_SearchViewModel>(ConstPageKeys.Search, v => v.Keyword = Keyword);
        }

        public void NavigateToDesktopBeautification()
        {
            // Here navigation runs first and the carousel list is hidden afterwards, the reverse
            // of the order in the other page switches.
            frameNavigationService.NavigateTo<WallpaperNavigationViewModel>(ConstPageKeys.DesktopBeautification, v => v.Type = WallpaperType.Beautification);
            Application.Current.Dispatcher.Invoke(() => MainWindow.CarouselList.Visibility = Visibility.Collapsed);
        }

        /// <summary>
        /// 打开设置窗口
        /// </summary>
        public void ShowSetting()
        {
            // Differs from ShowFeedbackExecute only in the reported name and in setting Setup to
            // true before ShowSettings is called.
            AnalysisReportHelper.Report_FunctionUse("设置");
            // Activate brings the main window forward, and setting WindowState to Normal restores
            // it when minimized, which also takes it out of the maximized state.
            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            Views.Setting.Setup = true;
            Views.Setting.ShowSettings();
        }

        public void ShowFeedbackExecute()
        {
            AnalysisReportHelper.Report_FunctionUse("意见反馈");
            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            // Setup is set to false here before the shared settings view opens.
            Views.Setting.Setup = false;
            Views.Setting.ShowSettings();
        }

        /// <summary>
        /// 打开客服窗口
        /// </summary>
        public async void CustomerService()
        {
            // Awaits the customer service dialog; the bool result is discarded.
            await Dialog.Show<CustomerService>("Main").GetResultAsync<bool>();
        }

        #endregion Public Methods


        #region init


        /// <summary>
        /// These delegate fields are filled from outside through their properties; nothing in this
        /// class invokes them.
        /// </summary>
        System.Action studentBinding;
        DragDropButtonsWindow dragDropButtons;
        System.Action<bool> openOrShutDownPendant;
        System.Action changeScaleAction;
        System.Action largeAmountCoupon;

        /// <summary>
        /// Injected once in the constructor and used by every navigate method.
        /// </summary>
        IFrameNavigationService frameNavigationService;

        MainWindow mainWindow;
        RelayCommand navigateToAnimateWallpaperCommand;
        RelayCommand navigateToWallpaperCommand;
        RelayCommand navigateToMyWallpaperCommand;
        RelayCommand navigateToSearchCommand;
        RelayCommand settingCommand;
        RelayCommand customerServiceCommand;
        RelayCommand loginCommand;
        RelayCommand navigateToDesktopBeautificationCommand;
        RelayCommand<MainWindow> loadCommand;
        RelayCommand showFeedbackCommand;


        string nickName;
        ImageSource headImg;
        bool isVip;
        bool isLogin;

        bool isBubblePopupClose;
        BubblePopup bubblePopup;
        /// <summary>
        /// Backing field for the lazily built pendant window; it is replaced only through the
        /// OnlyOnePendantTips getter.
        /// </summary>
        PendantTipsWindows onlyonependanttips;


        string keyword;

        /// <summary>
        /// Public so other code can reach it. AutoReset defaults to true, so once Loaded starts it,
        /// it keeps firing every second.
        /// </summary>
        public Timer maximizedCheckTimer = new Timer
        {
            Interval = 1000,
        };



        /// <summary>
        /// Starts as true, so the first read of OnlyOnePendantTips builds the window and clears the
        /// flag.
        /// </summary>
        bool isPendantTipsClose = true;


        /// <summary>
        /// Integer division on a percentage read when the instance is created: 150 gives 1, 250
        /// gives 2, and any value below 100 gives 0.
        /// </summary>
        int scale = ConfigHelper.Instance.Scaleofzoom/100;

        #endregion
    }
}
