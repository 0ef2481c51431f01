/*
 * Runs the wallpaper app's startup in a fixed order from the constructor. It stops a second copy,
 * assigns A/B groups, sends the start and install reports, hooks crash reporting, signs in
 * automatically and applies the saved zoom. The shared static fields carry the test groups, the
 * data platform and the auto-start flag to the rest of the program. Exit code 100 marks a quiet
 * exit that skips the exit report and the wallpaper cleanup. A separate set of methods copies,
 * installs, updates, starts and stops the background Windows service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TorlaVex.Account;
using TorlaVex.Analysis;
using TorlaVex.Common.Args;
using TorlaVex.Common.Enums;
using TorlaVex.Common.Utility;
using TorlaVex.Payment;
using SingleInstanceApp;
using Wallpaper.ABTest;
using Wallpaper.ABTest.Group;
using Wallpaper.Helpers;
using Wallpaper.InstallerDataReport;
using Wallpaper.Models;
using Wallpaper.Properties;

namespace Wallpaper
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application, ISingleInstance
    {
        private const string AppName = "Torlavex.Wallpaper";

        /// <summary>
        /// Set once by ABTestSetting at startup and read through the class from elsewhere.
        /// </summary>
        public static PriceTestGroup TestGroup;
        public static AlgorithmTestGroup CurrentAlgorithmTestGroup;
        public static bool IsStartupByAuto = false;
        /// <summary>
        /// Picks the analytics channel; the SEM config retry in SemDataGet runs only for SemQihoo
        /// and SemBaidu.
        /// </summary>
        public static DataServicesPlatform platform = DataServicesPlatform.Official;

        private string FixedAddress;
        /// <summary>
        /// Points at the service executable in the install directory, not at the copy under
        /// AppData, and is the path handed to the elevated installer.
        /// </summary>
        private string serviceFilePath = AppDomain.CurrentDomain.BaseDirectory + "WallpaperService.exe";
        private string serviceName = "WallpaperService";
        private string programPath = AppDomain.CurrentDomain.BaseDirectory + "WallpaperServiceWPF.exe";

        public App()
        {
            InitializeComponent();
            // Implicit styles keyed by Window do not reach subclasses such as MainWindow, so the
            // theme's Window style is made the default Style for every Window.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata
            {
                DefaultValue = FindResource(typeof(Window))
            });
            // Must stay first so a second instance asks for shutdown with code 100 before it
            // reports anything; that copy then skips every step below.
            if (VoidSameProgress())
            {
                return;
            }
            Exit += App_Exit;
            // Runs before Report_Start, so both group keys are already in the analytics user info
            // when the start report is sent.
            ABTestSetting();
            AnalysisReportHelper.Report_Start(platform);
            // The first-run flag becomes the isActive argument of SemDataGet.
            SemDataGet(InstallHelper.IsFirstRun());
            RegisterException();
            Login();//登录，在最后，可能提示框
            ChangeTheScale();
        }

        #region 服务

        public async void InstallStartupServices()
        {
            // The service files live in a fixed folder under the roaming AppData folder, which is
            // created if absent.
            string serviceFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WallpaperService");
            DirectoryInfo directory = new DirectoryInfo(serviceFolder);
            if (!directory.Exists)
            {
                directory.Create();
            }

            string sourceFolder = AppDomain.CurrentDomain.BaseDirectory + "WindowsService";
            // Files are copied only when the service executable is missing there, so an existing
            // copy is never refreshed here; a file that fails to copy is skipped and the loop
            // moves on.
            if (!File.Exists(serviceFolder + "\\WallpaperService.exe"))
            {
                foreach (string file in Directory.GetFiles(sourceFolder))
                {
                    try
                    {
                        string fileName = Path.GetFileName(file);
                        string targetFile = Path.Combine(serviceFolder, fileName);
                        File.Copy(file, targetFile, true);
                        Console.WriteLine("复制文件：" + fileName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            Console.WriteLine("所有文件已复制完成。");
            FixedAddress = serviceFolder;

            if (IsServiceExisted(serviceName))
            {
                string serviceVersion = FileVersionInfo.GetVersionInfo(FixedAddress + "\\WallpaperService.exe").FileVersion;
                if (ResourceAssembly.GetName().Version.ToString() != serviceVersion)
                {
                    // The helper is started through the shell with the runas verb, which needs
                    // UseShellExecute, so Windows asks for elevation; if the user declines,
                    // Process.Start throws and the error only goes to the console.
                    string arguments = "UpdateServer \"" + serviceFilePath + "\"";
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = AppDomain.CurrentDomain.BaseDirectory + "ConsoleApp2.exe",
                        Arguments = arguments,
                        Verb = "runas",
                        UseShellExecute = true,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };
                    try
                    {
                        Process.Start(startInfo);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error: " + ex.Message);
                    }
                }
            }
            else
            {
                // Without an installed service, the same helper is run with the InstallationServer
                // command instead of UpdateServer.
                string arguments = "InstallationServer \"" + serviceFilePath + "\"";
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = AppDomain.CurrentDomain.BaseDirectory + "ConsoleApp2.exe",
                    Arguments = arguments,
                    Verb = "runas",
                    UseShellExecute = true,
                    CreateNoWindow = true
                };
                try
                {
                    Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Compares names ignoring case; if the services cannot be listed it returns false, which
        /// sends the caller down the install path.
        /// </summary>
        private bool IsServiceExisted(string serviceName)
        {
            try
            {
                foreach (ServiceController controller in ServiceController.GetServices())
                {
                    if (controller.ServiceName.ToLower() == serviceName.ToLower())
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void InstallService(string serviceFilePath)
        {
            try
            {
                // AssemblyInstaller runs the installer classes inside the given executable; Commit
                // must get the same saved-state dictionary that Install filled.
                using (AssemblyInstaller installer = new AssemblyInstaller())
                {
                    installer.UseNewContext = true;
                    installer.Path = serviceFilePath;
                    IDictionary savedState = new Hashtable();
                    installer.Install(savedState);
                    installer.Commit(savedState);
                }
            }
            catch (Exception ex)
            {
                HandyControl.Controls.MessageBox.Show(ex.Message, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
            }
        }

        private void UninstallService(string serviceFilePath)
        {
            try
            {
                using (AssemblyInstaller installer = new AssemblyInstaller())
                {
                    installer.UseNewContext = true;
                    installer.Path = serviceFilePath;
                    // Any failure while uninstalling is swallowed, so the caller gets no signal.
                    installer.Uninstall(null);
                }
            }
            catch (Exception)
            {
            }
        }

        private void ServiceStart(string serviceName)
        {
            try
            {
                using (ServiceController controller = new ServiceController(serviceName))
                {
                    // Starts only a Stopped service and stops only a Running one; pending states
                    // are left alone and errors are ignored.
                    if (controller.Status == ServiceControllerStatus.Stopped)
                    {
                        controller.Start();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void ServiceStop(string serviceName)
        {
            try
            {
                using (ServiceController controller = new ServiceController(serviceName))
                {
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        controller.Stop();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Reads the PaymentSuffixAttribute on the enum member by reflection and falls back to the
        /// member name, so a member without the attribute returns, for example, "Official".
        /// </summary>
        public static string GetChannelCustomAttributes(DataServicesPlatform value)
        {
            MemberInfo member = value.GetType().GetMember(value.ToString()).FirstOrDefault();
            string suffix = member?.GetCustomAttribute<PaymentSuffixAttribute>()?.Value;
            return suffix ?? value.ToString();
        }

        internal void ChangeTheScale()
        {
            foreach (ResourceDictionary dictionary in Current.Resources.MergedDictionaries)
            {
                // Finds the zoom dictionary, as App.xaml names it or as an earlier swap named it,
                // and swaps its Source in place, which reloads the resources at the new scale; only
                // the first match is changed.
                if (dictionary.Source?.OriginalString.TrimStart('/').StartsWith("ScaleMultiplierResource/InterfaceZoomRatio") == true)
                {
                    // The three known Zoomtype values select the base, 09 and 07 dictionaries; any
                    // other value, empty included, falls back to the base file.
                    switch (ConfigHelper.Instance.Zoomtype)
                    {
                        case "大":
                            dictionary.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio.xaml", UriKind.Relative);
                            return;
                        case "中":
                            dictionary.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio09.xaml", UriKind.Relative);
                            return;
                        case "小":
                            dictionary.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio07.xaml", UriKind.Relative);
                            return;
                        default:
                            dictionary.Source = new Uri("/ScaleMultiplierResource/InterfaceZoomRatio.xaml", UriKind.Relative);
                            return;
                    }
                }
            }
        }

        public void SemDataGet(bool isActive)
        {
            // Each non-empty field of the install report result is copied into the analytics user
            // info under the key shown; a null model adds nothing.
            SEMReportModel model = SEMDataReport.SendDownloaderMsg(ConvertType.Active, isActive, "");
            if (!string.IsNullOrEmpty(model?.keywordId))
            {
                AnalysisManager.AddUserInfoKeyValue("kid", model.keywordId);
            }
            if (!string.IsNullOrEmpty(model?.downExeName))
            {
                AnalysisManager.AddUserInfoKeyValue("downExexName", model.downExeName);
            }
            if (!string.IsNullOrEmpty(model?.creativeid))
            {
                AnalysisManager.AddUserInfoKeyValue("creativeid", model.creativeid);
            }
            if (!string.IsNullOrEmpty(model?.groupid))
            {
                AnalysisManager.AddUserInfoKeyValue("groupid", model.groupid);
            }
            if (!string.IsNullOrEmpty(model?.planid))
            {
                AnalysisManager.AddUserInfoKeyValue("planid", model.planid);
            }
            if (!string.IsNullOrEmpty(model?.qhclickid))
            {
                AnalysisManager.AddUserInfoKeyValue("qhclickid", model.qhclickid);
            }
            if (!string.IsNullOrEmpty(model?.pageVersion))
            {
                AnalysisManager.AddUserInfoKeyValue("pageVersion", model.pageVersion);
            }

            if (platform == DataServicesPlatform.SemQihoo || platform == DataServicesPlatform.SemBaidu)
            {
                // Retries the SEM config download while it is still missing: counts reaches 1, 2
                // and 3 for up to three tries a second apart, and at 4 the loop returns.
                int counts = 0;
                Task task = new Task(async () =>
                {
                    while (true)
                    {
                        counts++;
                        if (counts < 4 && SemHelp.config_dic == null)
                        {
                            SemHelp.CompletDownConfigFile();
                            // On a first run the activation report is sent again, now with false,
                            // after each try.
                            if (isActive)
                            {
                                SEMDataReport.SendDownloaderMsg(ConvertType.Active, false, "");
                            }
                        }
                        else
                        {
                            return;
                        }
                        await Task.Delay(1000);
                    }
                });
                task.Start();
            }
        }

        /// <summary>
        /// 支付费用A/B Test
        /// </summary>
        private void ABTestSetting()
        {
            // A user counts as new only when the install date is today's date, so a second-day
            // launch counts as existing.
            // Initialize must come before the group lookups; IsNewUser is passed so the group call
            // can tell new users from existing ones.
            ABTest.ABTest.Initialize(App.platform);
            // The assigned group is attached to analytics user info so that reports can be split
            // by group.
            TestGroup = ABTest.ABTest.NewUserGetRoleGroup<PriceTestGroup>("PriceTestGroup", InstallHelper.IsNewUser);
            CurrentAlgorithmTestGroup = ABTest.ABTest.NewUserGetRoleGroup<AlgorithmTestGroup>("AlgorithmTestGroup", InstallHelper.IsNewUser);
            AnalysisManager.AddUserInfoKeyValue("PriceTestGroup", TestGroup.ToString());
            AnalysisManager.AddUserInfoKeyValue("AlgorithmTestGroup", CurrentAlgorithmTestGroup.ToString());
        }

        private void Login()
        {
            UWPPlatformCheckTool.CheckUWPAsWin32();
            // Account and payment are given identical arguments plus the app version.
            AccountManager.Initialize("YOUR_PAYMENT_APP_ID", "YOUR_PRODUCT_ID", "YOUR_APP_SECRET", "YOUR_MERCHANT_ID", "YOUR_PARTNER_ID", "YOUR_PRIVATE_KEY", ResourceAssembly.GetName().Version.ToString());
            PaymentManager.Initialize("YOUR_PAYMENT_APP_ID", "YOUR_PRODUCT_ID", "YOUR_APP_SECRET", "YOUR_MERCHANT_ID", "YOUR_PARTNER_ID", "YOUR_PRIVATE_KEY", ResourceAssembly.GetName().Version.ToString());
            // The handler is attached before LoginByAuto, so a sign-in that ends during that call
            // is still reported.
            AccountManager.Instance.LoginStatusChanged += Instance_LoginStatusChanged;
            //本地保存有登录标记并且存在有效登录身份认证信息，那么做登录处理
            AccountManager.Instance.LoginByAuto();
            // Resets the coupon flag once 12 or more hours have passed since the last collection,
            // e.g. collected at 08:00 and checked at 20:00 gives 12 hours.
            if ((DateTime.Now - ConfigHelper.Instance.CouponCollectionTime).TotalHours >= 12d)
            {
                ConfigHelper.Instance.IsGetCoupon = false;
            }
        }

        private void Instance_LoginStatusChanged(object sender, LoginStatusArgs e)
        {
            // The main window's header follows the sign-in state.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new MessageModel.LoginMessage { Ret = AccountManager.Instance.IsLogin });
            if (e.LoginStatus == LoginStatus.LoginSuccess)
            {
                AnalysisReportHelper.Report_LoginSuccess(AccountManager.Instance.CurrentAccount.UserName, AccountManager.Instance.CurrentAccount.NickName);
            }
        }

        /// <summary>
        /// Exit code 100 comes only from the duplicate-copy paths. Skipping cleanup there leaves
        /// the running copy's desktop wallpaper in place, and no exit is reported.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            // Code 100 comes from the duplicate-instance and signal shutdowns, which leave the
            // exit report and the desktop wallpaper alone.
            // 线程退出导致的正常关闭是因为检测到了同一个应用还在执行时，提醒其他用户，不记录退出统计
            if (e.ApplicationExitCode != 100)
            {
                AnalysisReportHelper.Report_Exit();
                Models.Wallpaper.CleanDesktopWallpaper();
            }
        }

        /// <summary>
        /// Returns true for a second copy, which has asked to shut down.
        /// </summary>
        private bool VoidSameProgress()
        {
            // On a second launch the single-instance library cleans up and the app asks to shut
            // down with code 100. AppName is the key for single-instance detection, and changing it would let two
            // copies run together.
            if (!SingleInstance<App>.InitializeAsFirstInstance(AppName))
            {
                SingleInstance<App>.Cleanup();
                Shutdown(100);
                return true;
            }
            return false;
        }

        #region 异常处理

        /// <summary>
        /// Both dispatcher handlers set Handled, so UI-thread exceptions are reported and the app
        /// keeps running. Non-UI exceptions end the process.
        /// </summary>
        private void RegisterException()
        {
            // Hooks every unhandled-exception path: UI dispatcher, application, unobserved tasks
            // and the whole AppDomain.
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        #region 注册全局异常捕获
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Marking the exception observed keeps it from escalating; it is only reported.
            e.SetObserved();//将任务标记为监视过的。
            AnalysisReportHelper.Report_Exception(e.Exception);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // This event is the dispatcher's own, so an exception the dispatcher handler has
            // already reported is not reported again.
            if (e.Handled) return;
            // Setting Handled keeps the UI running after the exception has been reported.
            e.Handled = true;
            AnalysisReportHelper.Report_Exception(e.Exception);
        }

        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Same handling as the application-level handler, attached to the dispatcher's own
            // event.
            e.Handled = true;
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
                StringBuilder builder = new StringBuilder();
                if (e.IsTerminating)
                {
                    builder.Append("非UI线程发生致命错误");
                }
                builder.Append("非UI线程异常：");
                // The builder text is only assembled here; the report gets the exception object
                // itself.
                if (e.ExceptionObject is Exception exception)
                {
                    builder.Append(exception.ToString());
                }
                else
                {
                    builder.Append(e.ExceptionObject);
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
                // Always ends the process with exit code 0, whether or not the report succeeded.
                Environment.Exit(0);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Returns true with no action for null args.
        /// This runs in the first copy with the arguments of a newly launched copy, where args[0]
        /// is that copy's executable path. The same executable brings the main window forward, and
        /// a different executable makes this copy shut down.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            if (args != null)
            {
                // A request whose first argument is this executable's own path brings the existing
                // main window back to normal size, activates it, puts it back in the taskbar and
                // returns false.
                if (args[0] == Process.GetCurrentProcess().MainModule.FileName)
                {
                    if (MainWindow != null)
                    {
                        MainWindow.WindowState = WindowState.Normal;
                        MainWindow.Activate();
                        MainWindow.ShowInTaskbar = true;
                    }
                    return false;
                }

                // Task.Run lets this call return to the caller at once. After one second this
                // copy shuts down with code 100, so exit reporting and wallpaper cleanup are
                // skipped.
                Task.Run(() =>
                {
                    Task.Delay(1000).Wait();
                    Dispatcher.Invoke(() => Shutdown(100));
                });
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
            // The first argument must be exactly "startup" after trimming, case included, to mark
            // an automatic start.
            if (e.Args.Length != 0 && e.Args[0].Trim().Equals("startup"))
            {
                IsStartupByAuto = true;
            }
        }
    }
}
