using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Wallpaper.ABTest;
using Wallpaper.ABTest.Group;
using Wallpaper.Helpers;
using Wallpaper.Models;
using Wallpaper.Properties;

namespace Wallpaper
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application, SingleInstanceApp.ISingleInstance
    {
        const string AppName = "Torlavex.Wallpaper";
        public static bool IsStartupByAuto = false;
        public static TorlaVex.Common.Enums.DataServicesPlatform platform = TorlaVex.Common.Enums.DataServicesPlatform.IxneRixWallpaper;
        public static ABTest.Group.PriceTestGroup TestGroup;
        public App():base()
        {
            InitializeComponent();
            // Implicit styles match only the exact type. This makes the Window style from App.xaml
            // the default for every Window subclass as well.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window),
            new FrameworkPropertyMetadata()
            {
                DefaultValue = FindResource(typeof(Window))
            });
            // This runs before the other steps so that a second copy requests shutdown with code
            // 100.
            VoidSameProgress();
            this.Exit += App_Exit;         
            ABTestSetting();
            AnalysisReportHelper.Report_Start(platform);
            RegisterException();
            Login();//登录，在最后，可能提示框
            ChangeTheScale();
        }

        private void ChangeTheScale()
        {
            foreach (ResourceDictionary item in Application.Current.Resources.MergedDictionaries)
            {
                // This matches the Source exactly as written in App.xaml. Once it is replaced by a
                // path with a leading slash, a later call no longer finds it.
                if (item.Source?.OriginalString == "ScaleMultiplierResource/InterfaceZoomRatio.xaml")
                {

                    // A Zoomtype that is null or not recognised falls back to the full-size
                    // dictionary.
                    switch (Wallpaper.Helpers.ConfigHelper.Instance.Zoomtype)
                    {
                        case "大":
                            item.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio.xaml", UriKind.Relative);
                            break;
                        case "中":
                            item.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio09.xaml", UriKind.Relative);
                            break;
                        case "小":
                            item.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio07.xaml", UriKind.Relative);
                            break;
                        default:
                            item.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio.xaml", UriKind.Relative);
                            break;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// 支付费用A/B Test
        /// </summary>
        private void ABTestSetting()
        {
            // A user counts as new only when the install date is today's date, so a second-day
            // launch counts as existing.
            bool isNewUser = InstallHelper.GetInstallDateTime().Date == DateTime.Today.Date;
            ABTest.ABTest.Initialize(App.platform);
            var result = ABTest.ABTest.NewUserGetRoleGroup<PriceTestGroup>(nameof(PriceTestGroup), isNewUser);
            TestGroup = result;
            // The assigned group is attached to analytics user info so that reports can be split
            // by group.
            TorlaVex.Analysis.AnalysisManager.AddUserInfoKeyValue(nameof(PriceTestGroup), result.ToString());
        }

        private void Login()
        {
            TorlaVex.Common.Utility.UWPPlatformCheckTool.CheckUWPAsWin32();
            TorlaVex.Account.AccountManager.Initialize("YOUR_APP_ID",
                   "YOUR_APP_KEY",
                   "YOUR_APP_SECRET",
                   Application.ResourceAssembly.GetName().Version.ToString());

            TorlaVex.Payment.PaymentManager.Initialize("YOUR_APP_ID",
                    "YOUR_APP_KEY",
                    "YOUR_APP_SECRET",
                    "YOUR_PAYMENT_ID_1",
                    "YOUR_PAYMENT_ID_2",
                    "YOUR_PRIVATE_KEY",
                   Application.ResourceAssembly.GetName().Version.ToString()
                   );

            // The handler is attached before LoginByAuto, so an automatic login also reports
            // success.
            TorlaVex.Account.AccountManager.Instance.LoginStatusChanged += Instance_LoginStatusChanged;
            //本地保存有登录标记并且存在有效登录身份认证信息，那么做登录处理
            TorlaVex.Account.AccountManager.Instance.LoginByAuto();
            // The coupon flag is cleared once 12 hours have passed since collection. For example,
            // a coupon collected at 09:00 is reset at any launch from 21:00 onward.
            if ((DateTime.Now - ConfigHelper.Instance.CouponCollectionTime).TotalHours >= 12)
            {
                ConfigHelper.Instance.IsGetCoupon = false;
            }
        }

        private void Instance_LoginStatusChanged(object sender, TorlaVex.Common.Args.LoginStatusArgs e)
        {
            if (e.LoginStatus == TorlaVex.Common.Enums.LoginStatus.Logged)
            {
                AnalysisReportHelper.Report_LoginSuccess(TorlaVex.Account.AccountManager.Instance.CurrentAccount.UserName,
                    TorlaVex.Account.AccountManager.Instance.CurrentAccount.NickName);
            }
        }

        /// <summary>
        /// Exit code 100 comes only from the duplicate-copy paths. Skipping cleanup there leaves
        /// the running copy's desktop wallpaper in place, and no exit is reported.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            // 线程退出导致的正常关闭是因为检测到了同一个应用还在执行时，提醒其他用户，不记录退出统计
            if (e.ApplicationExitCode != 100)
            {
                AnalysisReportHelper.Report_Exit();
                Models.Wallpaper.CleanDesktopWallpaper();
            }
        }

        private void VoidSameProgress()
        {
            // AppName is the key for single-instance detection, and changing it would let two
            // copies run together.
            if (!SingleInstanceApp.SingleInstance<App>.InitializeAsFirstInstance(AppName))
            {
                SingleInstanceApp.SingleInstance<App>.Cleanup();
                Shutdown(100); ;
            }
        }

        /// <summary>
        /// Both dispatcher handlers set Handled, so UI-thread exceptions are reported and the app
        /// keeps running. Non-UI exceptions end the process.
        /// </summary>
        private void RegisterException()
        {
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        #region 注册全局异常捕获
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Marking the exception as observed keeps an unobserved task fault from escalating to
            // the process.
            e.SetObserved();//将任务标记为监视过的。

            string error = e.Exception.Message;
            if (e.Exception.InnerException != null)
            {
                error += e.Exception.InnerException.StackTrace;
            }
            error += e.Exception.StackTrace;
            AnalysisReportHelper.Report_Exception(e.Exception);
        }
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            string error = e.Exception.Message;
            if (e.Exception.InnerException != null)
            {
                error += e.Exception.InnerException.StackTrace;
            }
            error += e.Exception.StackTrace;
            AnalysisReportHelper.Report_Exception(e.Exception);
        }

        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            string error = e.Exception.Message;
            if (e.Exception.InnerException != null)
            {
                error += e.Exception.InnerException.StackTrace;
            }
            error += e.Exception.StackTrace;
            AnalysisReportHelper.Report_Exception(e.Exception);
        }
        /// <summary>
        /// Whatever happens in the try or catch, the finally block ends the process with exit code
        /// 0.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                StringBuilder msg = new StringBuilder();
                if (e.IsTerminating)
                {
                    msg.Append("非UI线程发生致命错误");
                }
                msg.Append("非UI线程异常：");
                if (e.ExceptionObject is Exception)
                {
                    msg.Append(((Exception)e.ExceptionObject).ToString());
                }
                else
                {
                    msg.Append(e.ExceptionObject);
                }
                // When ExceptionObject is not an Exception, this cast throws, and the catch
                // reports that cast error instead.
                AnalysisReportHelper.Report_Exception((Exception)e.ExceptionObject);
            }
            catch (Exception ex)
            {
                AnalysisReportHelper.Report_Exception(ex);
            }
            finally
            {
                Environment.Exit(0);
            }
        }
        #endregion

        /// <summary>
        /// This runs in the first copy with the arguments of a newly launched copy, where args[0]
        /// is that copy's executable path. The same executable brings the main window forward, and
        /// a different executable makes this copy shut down.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            if (args!=null)
            {
                if (args[0] == System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                {
                    if (this.MainWindow != null)
                    {
                        this.MainWindow.WindowState = WindowState.Normal;
                        MainWindow.Activate();
                        this.MainWindow.ShowInTaskbar = true;
                    }
                    return false;
                }
                else
                {
                    // Task.Run lets this call return to the caller at once. After one second this
                    // copy shuts down with code 100, so exit reporting and wallpaper cleanup are
                    // skipped.
                    Task.Run(() =>
                    {
                        Task.Delay(1000).Wait();
                        this.Dispatcher.Invoke(() =>
                        {
                            Shutdown(100);
                        });
                    });
                }
                return true;
            }

            return true;
        }

        /// <summary>
        /// Only the first argument is checked, trimmed and compared case-sensitively with
        /// "startup".
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length!=0)
                if (e.Args[0].Trim().Equals("startup"))
                {
                    IsStartupByAuto = true;                   
                }
        }
    }
}
