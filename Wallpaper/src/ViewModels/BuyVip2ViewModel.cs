/*
 * Drives a membership purchase dialog: it loads price plans for the current price test group,
 * turns them into selectable price models and, when a plan is chosen, sets up either a one-off
 * payment QR code or a recurring-signing QR code built from a fixed plan table. A countdown timer
 * runs for 12 hours from either the coupon collection time or the view model's creation. Taking a
 * coupon sets a persisted flag that switches prices, labels and the countdown. Close is the single
 * exit: purchase, VIP login, logout and the close button all end there, it sets Result, calls
 * CloseAction and then drops the event subscriptions made in the constructor.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using TorlaVex.Account;
using TorlaVex.Common;
using TorlaVex.Common.Args;
using TorlaVex.Common.Enums;
using TorlaVex.Common.Models;
using TorlaVex.Payment;
using TorlaVex.Payment.Model;
using TorlaVex.Users.AiurBetaManage;
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Wallpaper.ABTest.Group;
using Wallpaper.Helpers;
using Wallpaper.Models.JsonModels;
using Wallpaper.Services;
using Wallpaper.ViewModel;
using Wallpaper.ViewModel;
using Wallpaper.Views;
using Wallpaper.Views.Dialog;
using System.Windows.Controls;
using HandyControl.Controls;
using System.Windows.Threading;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Implements IDialogResultable&lt;int&gt; so the dialog host can read Result after CloseAction
    /// runs; Result is 1 after purchase, VIP login or logout, and 0 or the promotion popup's answer
    /// after a plain close.
    /// Dialog for buying membership. Result 1 means the dialog closed after logout, purchase or VIP
    /// login. Any other result comes from the promotion popup that a plain close opens first.
    /// </summary>
    public class BuyVip2ViewModel : BaseBuyVipViewModel, IDialogResultable<int>
    {
        #region 字段
        /// <summary>
        /// Countdown parts shown in the view; each is written by the timer tick as an unpadded
        /// number, so 5 minutes shows as "5", not "05".
        /// </summary>
        string hour;
        string minute;
        string second;
        string milliseconds;

        /// <summary>
        /// 价位模型列表
        /// </summary>
        ObservableCollection<PriceModel> pricemodels = new ObservableCollection<PriceModel>();
        /// <summary>
        /// A组是否展示曝光
        /// </summary>
        private bool isexperimentalgroup1;
        /// <summary>
        /// B组是否展示曝光
        /// </summary>
        private bool isexperimentalgroup2;
        /// <summary>
        /// C组是否展示曝光
        /// </summary>
        private bool isexperimentalgroup3;
        /// <summary>
        /// D组是否展示曝光
        /// </summary>
        private bool isexperimentalgroup4;
        /// <summary>
        /// 是否展示退出按钮
        /// 展示注销
        /// </summary>
        bool isdisplaylogout;
        /// <summary>
        /// Label visibility, set by LoadingPrice and cleared whenever a subscription plan is
        /// selected.
        /// </summary>
        private bool isdisplaylabels;
        private bool isfinally;
        private bool isdisplayoffsetbutton;
        /// <summary>
        /// The countdown timer that Loaded starts; Dispose stops it.
        /// </summary>
        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Backs IsSelectSubscription; writing this public field directly skips the change
        /// notification, so the view only updates through the property.
        /// </summary>
        public bool isselectsubscription;
        private string selectedcontractprice;
        /// <summary>
        /// Label visibility saved by LoadingPrice when a coupon is held; OnPrivilegeItemsChanged
        /// restores labels from it for logged-out users who pick a non-subscription plan.
        /// </summary>
        public bool RecordDisplayStatus;
        /// <summary>
        /// Holds the popup opened by GetBigCouponsThreeSeconds so the delayed close can reach it; a
        /// second call replaces it before the first popup's close runs.
        /// </summary>
        public HandyControl.Controls.Dialog dialog;
        #endregion

        /// <summary>
        /// Wires the commands and subscribes to three singleton events; Dispose removes the same
        /// three handlers, so each new instance must be disposed or the singletons keep calling
        /// into it.
        /// Every subscription made here is removed in Dispose. An instance that is never disposed
        /// stays reachable from AccountManager and MainWindowViewModel.
        /// </summary>
        public BuyVip2ViewModel()
        {
            LoadedCommand = new RelayCommand(Loaded);
            CloseCommand = new RelayCommand(() => Close(0));
            LoginOutCommand = new RelayCommand(LoginOutExecute);
            CouponsCommand = new RelayCommand(Couponstest);
            VerificationCommand = new RelayCommand(VerificationExecute);
            GetBigCouponsCommand = new RelayCommand(GetBigCoupons);
            RefreshVIPCommand = new RelayCommand(RefreshVIPExecute);
            // A student binding on the main view model reloads prices, since eligible plans may
            // change after verification.
            ViewModelLocator.Instance.MainWindowViewModel.StudentBinding += PriceUpdate;
            AccountManager.Instance.LoginStatusChanged += Instance_LoginStatusChanged;
            //根据是否登陆判断是否展示退出按钮
            IsDisplayLogout = AccountManager.Instance.IsLogin;

            // The large-coupon event on the main view model grants the coupon through
            // CouponsPopup, the same path as the manual coupon button.
            ViewModelLocator.Instance.MainWindowViewModel.LargeAmountCoupon += CouponsPopup;
            // Runs on construction, so the timed coupon popup can appear before Loaded.
            GetBigCouponsThreeSeconds();
        }

        public ObservableCollection<PriceModel> PriceModels
        {
            get
            { return pricemodels; }
            set
            {
                if (Equals(pricemodels, value))
                {
                    return;
                }

                pricemodels = value;
                RaisePropertyChanged(() => PriceModels);
            }
        }
        /// <summary>
        /// Starts from the stored coupon flag, so a coupon taken in an earlier session shows the
        /// coupon area straight away.
        /// Starts from the saved coupon flag, so a coupon collected in an earlier session still
        /// shows as collected.
        /// </summary>
        private bool isdisplay = ConfigHelper.Instance.IsGetCoupon;
        /// <summary>
        /// 展示瞎按钮
        /// </summary>
        public bool IsDisplay
        {
            get
            { return isdisplay; }
            set
            {
                if (isdisplay == value)
                {
                    return;
                }

                isdisplay = value;
                RaisePropertyChanged(() => IsDisplay);
            }
        }

        public string Hour
        {
            get
            { return hour; }
            set
            {
                if (string.Equals(hour, value, StringComparison.Ordinal))
                {
                    return;
                }

                hour = value;
                RaisePropertyChanged(() => Hour);
            }
        }

        public string Minute
        {
            get
            { return minute; }
            set
            {
                if (string.Equals(minute, value, StringComparison.Ordinal))
                {
                    return;
                }

                minute = value;
                RaisePropertyChanged(() => Minute);
            }
        }

        public string Second
        {
            get
            { return second; }
            set
            {
                if (string.Equals(second, value, StringComparison.Ordinal))
                {
                    return;
                }

                second = value;
                RaisePropertyChanged(() => Second);
            }
        }

        public string Millisecond
        {
            get
            { return milliseconds; }
            set
            {
                if (string.Equals(milliseconds, value, StringComparison.Ordinal))
                {
                    return;
                }

                milliseconds = value;
                RaisePropertyChanged(() => Millisecond);
            }
        }

        /// <summary>
        /// Fallback countdown end, fixed once at construction to 12 hours ahead; used only while no
        /// coupon has been taken.
        /// Fixed when the view model is created. Until a coupon is collected, each new instance
        /// therefore restarts its countdown at 12 hours.
        /// </summary>
        private DateTime TimeRemaining = DateTime.Now.AddHours(12d);
        /// <summary>
        /// A组是否展示曝光
        /// </summary>
        public bool IsExperimentalGroup1
        {
            get
            { return isexperimentalgroup1; }
            set
            {
                if (isexperimentalgroup1 == value)
                { return; }

                isexperimentalgroup1 = value;
                RaisePropertyChanged(() => IsExperimentalGroup1);
            }
        }
       /// <summary>
       /// B组是否展示曝光
       /// </summary>
        public bool IsExperimentalGroup2
        {
            get
            { return isexperimentalgroup2; }
            set
            {
                if (isexperimentalgroup2 == value)
                { return; }

                isexperimentalgroup2 = value;
                RaisePropertyChanged(() => IsExperimentalGroup2);
            }
        }
        /// <summary>
        /// C组是否展示曝光
        /// </summary>
        public bool IsExperimentalGroup3
        {
            get
            { return isexperimentalgroup3; }
            set
            {
                if (isexperimentalgroup3 == value)
                { return; }

                isexperimentalgroup3 = value;
                RaisePropertyChanged(() => IsExperimentalGroup3);
            }
        }
        /// <summary>
        /// D组是否展示曝光
        /// </summary>
        public bool IsExperimentalGroup4
        {
            get
            { return isexperimentalgroup4; }
            set
            {
                if (isexperimentalgroup4 == value)
                { return; }

                isexperimentalgroup4 = value;
                RaisePropertyChanged(() => IsExperimentalGroup4);
            }
        }

        public bool IsDisplayLogout
        {
            get
            { return isdisplaylogout; }
            set
            {
                if (isdisplaylogout == value)
                { return; }

                isdisplaylogout = value;
                RaisePropertyChanged(() => IsDisplayLogout);
            }
        }

        public bool IsDisplayLabels
        {
            get
            { return isdisplaylabels; }
            set
            {
                if (isdisplaylabels == value)
                { return; }

                isdisplaylabels = value;
                RaisePropertyChanged(() => IsDisplayLabels);
            }
        }

        public bool IsFinally
        {
            get
            { return isfinally; }
            set
            {
                if (isfinally == value)
                { return; }

                isfinally = value;
                RaisePropertyChanged(() => IsFinally);
            }
        }

        public bool IsDisplayOffsetButton
        {
            get
            { return isdisplayoffsetbutton; }
            set
            {
                if (isdisplayoffsetbutton == value)
                { return; }

                isdisplayoffsetbutton = value;
                RaisePropertyChanged(() => IsDisplayOffsetButton);
            }
        }

        public bool IsSelectSubscription
        {
            get
            { return isselectsubscription; }
            set
            {
                if (isselectsubscription == value)
                { return; }

                isselectsubscription = value;
                RaisePropertyChanged(() => IsSelectSubscription);
            }
        }

        public string SelectedContractPrice
        {
            get
            {
                return selectedcontractprice;
            }
            set
            {
                if (string.Equals(selectedcontractprice, value, StringComparison.Ordinal))
                {
                    return;
                }

                selectedcontractprice = value;
                RaisePropertyChanged(() => SelectedContractPrice);
            }
        }

        private PriceModel rs;
        public PriceModel SelectedPriceModel
        {
            get
            { return rs; }
            set
            {
                if (Equals(rs, value))
                {
                    return;
                }

                rs = value;
                RaisePropertyChanged(() => SelectedPriceModel);
            }
        }

        private RelayCommand rt;
        public RelayCommand LoadedCommand
        {
            get
            { return rt; }
            set
            {
                if (Equals(rt, value))
                {
                    return;
                }

                rt = value;
                RaisePropertyChanged(() => LoadedCommand);
            }
        }

        private RelayCommand ru;
        public RelayCommand CloseCommand
        {
            get
            { return ru; }
            set
            {
                if (Equals(ru, value))
                {
                    return;
                }

                ru = value;
                RaisePropertyChanged(() => CloseCommand);
            }
        }
        private RelayCommand rv;
        public RelayCommand VerificationCommand
        {
            get
            { return rv; }
            set
            {
                if (Equals(rv, value))
                {
                    return;
                }

                rv = value;
                RaisePropertyChanged(() => VerificationCommand);
            }
        }
        private RelayCommand rw;
        public RelayCommand CouponsCommand
        {
            get
            { return rw; }
            set
            {
                if (Equals(rw, value))
                {
                    return;
                }

                rw = value;
                RaisePropertyChanged(() => CouponsCommand);
            }
        }

        private RelayCommand rx;
        public RelayCommand GetBigCouponsCommand
        {
            get
            { return rx; }
            set
            {
                if (Equals(rx, value))
                {
                    return;
                }

                rx = value;
                RaisePropertyChanged(() => GetBigCouponsCommand);
            }
        }
        private RelayCommand ry;
        public RelayCommand LoginOutCommand
        {
            get
            { return ry; }
            set
            {
                if (Equals(ry, value))
                {
                    return;
                }

                ry = value;
                RaisePropertyChanged(() => LoginOutCommand);
            }
        }

        private int rz;
        /// <summary>
        /// 返回值
        /// </summary>
        public int Result
        {
            get
            { return rz; }
            set
            {
                if (rz == value)
                { return; }

                rz = value;
                RaisePropertyChanged(() => Result);
            }
        }

        private Action sa;
        /// <summary>
        /// Set by the dialog host; Close invokes it after Result is set and Dispose then clears it
        /// so the host is not referenced afterwards.
        /// </summary>
        public Action CloseAction
        {
            get
            { return sa; }
            set
            {
                if (Equals(sa, value))
                {
                    return;
                }

                sa = value;
                RaisePropertyChanged(() => CloseAction);
            }
        }

        #region 刷新当前登录账号指令
        private RelayCommand sb;
        /// <summary>
        /// 刷新当前登录账号指令
        /// </summary>
        public RelayCommand RefreshVIPCommand
        {
            get
            { return sb; }
            set
            {
                if (Equals(sb, value))
                { return; }

                sb = value;
                RaisePropertyChanged(() => RefreshVIPCommand);
            }
        }
        #endregion



        /// <summary>
        /// Keeps the logout button in step with login state, and re-prices after any successful
        /// login by a non-VIP user.
        /// </summary>
        private void Instance_LoginStatusChanged(object sender, LoginStatusArgs e)
        {
            IsDisplayLogout = AccountManager.Instance.IsLogin;

            // A successful login that is still not VIP can move the user into other plans, so
            // prices are loaded again; a VIP login ends at LoginByVip instead.
            // Every status change refreshes the logout button; Activate also reloads prices,
            // because activation can change which plans apply.
            if (e.LoginStatus == LoginStatus.Succeeded && !AccountManager.Instance.CurrentAccount.IsVip || e.LoginStatus == LoginStatus.Activate)
            {
                //如果属于域外事件，且用户没有购买成功，则属于域外登录，重新获取价格
                PriceUpdate();
            }
        }

        /// <summary>
        /// Runs when the view loads: it starts the countdown, awaits the price load, then fills the
        /// list and selects the first plan.
        /// Appends to the current PriceModels collection instead of replacing it, and selects the
        /// first plan. Nothing is selected when no plans come back.
        /// </summary>
        public async void Loaded()
        {
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // 10 ms ticks keep the millisecond digits moving until Dispose stops the timer.
            dispatcherTimer.Interval = new System.TimeSpan(0, 0, 0, 0, 10);
            dispatcherTimer.Start();
            // Prices must be loaded before PrivilegeItems is read below.
            await LoadingPrice();
            // With an empty result the list stays empty and nothing is selected; indexing
            // PriceModels[0] is only reached when items exist.
            if (PrivilegeItems.Length != 0)
            {
                CostPrivilegeToPriceModel();
                //取出第一个PriceModel
                SelectedPriceModel = PriceModels[0];
            }
        }

        #region 执行事件
        /// <summary>
        /// Recomputes the remaining time on every tick. Example: coupon taken at 09:00 and now
        /// 15:30:05.250 gives 21:00 minus 15:30:05.250 = 5:29:54.750, shown as Hour "5", Minute
        /// "29", Second "54", Millisecond "750".
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan timeSpan;
            if (ConfigHelper.Instance.IsGetCoupon)
            {
                // The coupon countdown is read from the persisted collection time, so it continues
                // across restarts rather than restarting at 12 hours.
                timeSpan = ConfigHelper.Instance.CouponCollectionTime.AddHours(12d) - System.DateTime.Now;
            }
            else
            {
                // Before a coupon is taken the countdown is relative to this instance, so each new
                // dialog starts again at 12 hours.
                timeSpan = TimeRemaining - System.DateTime.Now;
            }

            // The span never exceeds 12 hours, so the Hours component (0 to 23) never wraps.
            if (timeSpan.TotalMilliseconds > 0d)
            {
                this.Hour = timeSpan.Hours.ToString();
                this.Minute = timeSpan.Minutes.ToString();
                this.Second = timeSpan.Seconds.ToString();
                this.Millisecond = timeSpan.Milliseconds.ToString();
                return;
            }
            // Once expired, all four parts stay at "0" on every later tick.
            this.Hour = "0";
            this.Minute = "0";
            this.Second = "0";
            this.Millisecond = "0";

        }
        public void GetBigCoupons()
        {
            // Opens the coupon popup in the "Main" dialog host; the returned dialog is not kept.
            var dialog = Dialog.Show(new CouponPopup(), "Main");
        }
        /// <summary>
        /// Only for test group K and only while no coupon has been taken: it shows the coupon popup
        /// and closes it itself three seconds later if the user has not.
        /// </summary>
        public void GetBigCouponsThreeSeconds()
        {
            // The K and Summer groups see this popup, only while no coupon has been collected.
            if ((App.TestGroup == PriceTestGroup.TestGroupK || App.TestGroup == PriceTestGroup.Summer) && !ConfigHelper.Instance.IsGetCoupon)
            {
                // The wait runs on a pool thread so the UI stays responsive; both UI changes go
                // through the dispatcher because HandyControl dialogs belong to the UI thread.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        dialog = HandyControl.Controls.Dialog.Show<CouponPopup>("Main");
                    });
                    // Blocks only the pool thread for 3000 ms between opening and closing.
                    Task.Delay(3000).Wait();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The user may already have closed the popup, so it is only closed when
                        // still open.
                        if (!dialog.IsClosed)
                        {
                            dialog.Close();
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Manual coupon button: the first press marks the coupon as taken, shows the coupon area,
        /// reloads discounted prices and reports the click; later presses do nothing because the
        /// stored flag stays true.
        /// </summary>
        public void Couponstest()
        {
            if (!ConfigHelper.Instance.IsGetCoupon)
            {
                IsDisplay = true;
                ModifyMembershipPrice();
                AnalysisReportHelper.ABExperiment_Click("手动领券");
            }
        }
        /// <summary>
        /// 优惠券弹窗
        /// </summary>
        async void CouponsPopup()
        {
            // Same path as the manual button, triggered by the large-coupon event and reported
            // under its own label.
            if (!ConfigHelper.Instance.IsGetCoupon)
            {
                IsDisplay = true;
                ModifyMembershipPrice();
                AnalysisReportHelper.ABExperiment_Click("手动领夏日券");
            }
        }


        /// <summary>
        /// 认证
        /// </summary>
        public void VerificationExecute()
        {
            // The click is reported before the verification dialog opens; prices are refreshed
            // through the StudentBinding event when binding succeeds.
            AnalysisReportHelper.ABExperiment_Click("验证学生");
            var stuview = new StudentVerification();
            var dialog = Dialog.Show(stuview, "Main");
        }

        public void LoginOutExecute()
        {
            // Logout comes first so Close sees the logged-out account; passing 1 means the
            // promotion popup is never offered here.
            AccountManager.Instance.Logout();
            Close(1);
        }

        /// <summary>
        /// 将服务器下发的<see cref="PrivilegeItem"/>转换成<see cref="PriceModel"/>
        /// </summary>
        public void CostPrivilegeToPriceModel()
        {
            // Appends to the current collection without clearing it, so it is meant for the first
            // fill in Loaded; other reloads build a new collection instead.
            foreach (var privilegeItem in this.PrivilegeItems)
            {
                PriceModels.Add(new PriceModel(privilegeItem));
            }
        }

        /// <summary>
        /// Applies the selected price model: it converts it back to a privilege item and, depending
        /// on login state, plan kind and test group, sets the payment QR code, the contract price
        /// text and the subscription and label flags. Does nothing while no model is selected.
        /// </summary>
        public async void OnPrivilegeItemsChanged()
        {
            if (SelectedPriceModel != null)
            {
                // SelectedPrivilegeItem is compared below against PrivilegeItems entries to find
                // the plan's position, so the conversion has to yield those same items for any
                // branch to match.
                this.SelectedPrivilegeItem = SelectedPriceModel.ToPrivilegeItem();
                if (IsLogin)
                {
                   
                    //如果选中了订阅产品，将选中的账户类型改为会员类型
                    if (SelectedPrivilegeItem.Category == PrivilegeCategory.Subscription)
                    {
                        // Subscriptions are always sold on the VIP account type, whatever type was
                        // selected before.
                        SelectedAccountCategory = AccountCategory.Vip;
                        IsSelectSubscription = true;
                        IsDisplayLabels = false;
                        switch (App.TestGroup)
                        {
                            case PriceTestGroup.TestGroupG:
                                if (SelectedPrivilegeItem == PrivilegeItems[0])
                                {
                                    // Amounts are in hundredths and match Name: FirstTimePrice 900
                                    // is the first charge "9元" and SingleAmount 1600 the renewal
                                    // "16元". ExecuteTimeOffSet follows the period (365 yearly, 30
                                    // monthly, 7 weekly), and yearly plans are expressed as 12
                                    // months.
                                    AlipaySigningConfigModel configModel = new AlipaySigningConfigModel()
                                    {
                                        Name = "9元/年—次年16元",
                                        SingleAmount = 1600,
                                        FirstTimePrice = 900,
                                        ExecuteTimeOffSet = 365,
                                        PeriodType = Models.JsonModels.PeriodEnum.MONTH,
                                        Period = "12",
                                        Subject = "[壁纸]包年会员-连续包年",
                                        VipLength = "12",
                                        SubMerchantName = "示例数码公司",
                                        SubMerchantServiceName = "壁纸·包年会员",
                                        SubMerchantServiceDescription = "连续包年",
                                        SignScene = "INDUSTRY|MOBILE",
                                    };
                                    // The signing QR code is set before the contract text so the
                                    // shown renewal price always belongs to the code on screen.
                                    SetPayQRCodeBase64(configModel);
                                    // Shows the renewal price, which is SingleAmount divided by
                                    // 100 (1600 gives "16元/年"), not the first charge.
                                    SelectedContractPrice = "16元/年";
                                }
                                else if (SelectedPrivilegeItem == PrivilegeItems[1])
                                {
                                    AlipaySigningConfigModel config = new AlipaySigningConfigModel()
                                    {
                                        Name = "6元/月—次月6元",
                                        SingleAmount = 600,
                                        FirstTimePrice = 600,
                                        ExecuteTimeOffSet = 30,
                                        PeriodType = Models.JsonModels.PeriodEnum.MONTH,
                                        Period = "1",
                                        Subject = "[壁纸]包月会员-连续包月",
                                        VipLength = "1",
                                        SubMerchantName = "示例数码公司",
                                        SubMerchantServiceName = "壁纸·包月会员",
                                        SubMerchantServiceDescription = "连续包月",
                                        SignScene = "INDUSTRY|MOBILE",
                                    };
                                    SetPayQRCodeBase64(config);
                                    SelectedContractPrice = "6元/月";
                                }
                                break;
                            case PriceTestGroup.TestGroupI:
                                if (SelectedPrivilegeItem == PrivilegeItems[0])
                                {
                                    AlipaySigningConfigModel configModel = new AlipaySigningConfigModel()
                                    {
                                        Name = "3元/月—次月6元",
                                        SingleAmount = 600,
                                        FirstTimePrice = 300,
                                        ExecuteTimeOffSet = 30,
                                        PeriodType = Models.JsonModels.PeriodEnum.MONTH,
                                        Period = "1",
                                        Subject = "[壁纸]包月会员-连续包月",
                                        VipLength = "1",
                                        SubMerchantName = "示例数码公司",
                                        SubMerchantServiceName = "壁纸·包月会员",
                                        SubMerchantServiceDescription = "连续包月",
                                        SignScene = "INDUSTRY|MOBILE",
                                    };
                                    SetPayQRCodeBase64(configModel);
                                    SelectedContractPrice = "6元/月";
                                }
                                else if (SelectedPrivilegeItem == PrivilegeItems[1])
                                {
                                    AlipaySigningConfigModel config = new AlipaySigningConfigModel()
                                    {
                                        Name = "16元/年—次年16元",
                                        SingleAmount = 1600,
                                        FirstTimePrice = 1600,
                                        ExecuteTimeOffSet = 365,
                                        PeriodType = Models.JsonModels.PeriodEnum.MONTH,
                                        Period = "12",
                                        Subject = "[壁纸]包年会员-连续包年",
                                        VipLength = "12",
                                        SubMerchantName = "示例数码公司",
                                        SubMerchantServiceName = "壁纸·包年会员",
                                        SubMerchantServiceDescription = "连续包年",
                                        SignScene = "INDUSTRY|MOBILE",
                                    };
                                    SetPayQRCodeBase64(config);
                                    SelectedContractPrice = "16元/年";
                                }
                                break;
                            // Group J has three subscription positions: weekly, monthly and
                            // yearly.
                            case PriceTestGroup.TestGroupJ:
                                //新周会员组
                                if (SelectedPrivilegeItem == PrivilegeItems[0])
                                {
                                    // The weekly plan uses a DAY period of 7 with first charge 100
                                    // and renewal 200, shown as "2元/周".
                                    AlipaySigningConfigModel configModel = new AlipaySigningConfigModel()
                                    {
                                        Name = "1元/周—次周2元",
                                        SingleAmount = 200,
                                        FirstTimePrice = 100,
                                        ExecuteTimeOffSet = 7,
                                        PeriodType = Models.JsonModels.PeriodEnum.DAY,
                                        Period = "7",
                                        Subject = "[壁纸]包周会员-连续包周",
                                        VipLength = "7",
                                        SubMerchantName = "示例数码公司",
                                        SubMerchantServiceName = "壁纸·包周会员",
                                        SubMerchantServiceDescription = "连续包周",
                                        SignScene = "INDUSTRY|MOBILE",
                                    };
                                    SetPayQRCodeBase64(configModel);
                                    SelectedContractPrice = "2元/周";
                                }
                                else if (SelectedPrivilegeItem == PrivilegeItems[1])
                                {
                                    AlipaySigningConfigModel configModel = new AlipaySigningConfigModel()
                                    {
                                        Name = "6元/月—次月6元",
                                        SingleAmount = 600,
                                        FirstTimePrice = 600,
                                        ExecuteTimeOffSet = 30,
                                        PeriodType = Models.JsonModels.PeriodEnum.MONTH,
                                        Period = "1",
                                        Subject = "[壁纸]包月会员-连续包月",
                                        VipLength = "1",
                                        SubMerchantName = "示例数码公司",
                                        SubMerchantServiceName = "壁纸·包月会员",
                                        SubMerchantServiceDescription = "连续包月",
                                        SignScene = "INDUSTRY|MOBILE",
                                    };
                                    SetPayQRCodeBase64(configModel);
                                    SelectedContractPrice = "6元/月";
                                }
                                else if (SelectedPrivilegeItem == PrivilegeItems[2])
                                {
                                    // Third position in group J; PrivilegeItems must hold at least
                                    // three items here or the indexing throws.
                                    AlipaySigningConfigModel config = new AlipaySigningConfigModel()
                                    {
                                        Name = "16元/年—次年16元",
                                        SingleAmount = 1600,
                                        FirstTimePrice = 1600,
                                        ExecuteTimeOffSet = 365,
                                        PeriodType = Models.JsonModels.PeriodEnum.MONTH,
                                        Period = "12",
                                        Subject = "[壁纸]包年会员-连续包年",
                                        VipLength = "12",
                                        SubMerchantName = "示例数码公司",
                                        SubMerchantServiceName = "壁纸·包年会员",
                                        SubMerchantServiceDescription = "连续包年",
                                        SignScene = "INDUSTRY|MOBILE",
                                    };
                                    SetPayQRCodeBase64(config);
                                    SelectedContractPrice = "16元/年";
                                }
                                break;
                            // Groups without a fixed table get an ordinary QR code for the VIP
                            // category set above.
                            default:
                                SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem);
                                break;
                        }
                    }
                    else
                    {
                        // Non-subscription plans keep the previously selected account category
                        // when the QR code is made.
                        SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem);
                        IsSelectSubscription = false;
                    }
                }
                else //用户未登录的时候
                {
                    // Logged-out users get no QR code here; only the plan kind shown in the view
                    // changes.
                    if (SelectedPrivilegeItem.Category != PrivilegeCategory.Subscription)
                    {
                        // Restores the label state LoadingPrice saved, because selecting a
                        // subscription earlier set the labels to false.
                        IsDisplayLabels = RecordDisplayStatus;
                        IsSelectSubscription = false;
                    }
                    else
                    {
                        IsDisplayLabels = false;
                        IsSelectSubscription = true;
                    }
                }

                //如果是海信平台，那么不让展示订阅
                if (App.platform == DataServicesPlatform.HISENSE)
                    IsSelectSubscription = false;
            }
        }

        /// <summary>
        /// 联系客服
        /// </summary>
        public void CustomerService()
        {
            // Opens a modal window centred on the main window; ShowDialog blocks this method until
            // it is closed.
            System.Windows.Window window = new TorlaVex.WPFControl.Controls.CustomerServiceDialog()
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.ShowDialog();
        }

        /// <summary>
        /// 关闭该页面
        /// </summary>
        public async void Close(int returnValue)
        {
            // A non-VIP user closing without buying (0) is offered the promotion popup, and its
            // integer result replaces the return value; 1 and VIP users close straight away.
            // Nobody is signed in after a log-out, which counts as not VIP.
            if (AccountManager.Instance.CurrentAccount?.IsVip != true)
            {
                if (returnValue == 0)
                {
                    // The close waits on the popup, so Result, CloseAction and Dispose all run
                    // only after the popup returns.
                    returnValue = await Dialog.Show(new PromotionPopup(), "Main").GetResultAsync<int>();
                }
            }

            // Result must be set before CloseAction so the host reads the final value when it
            // closes.
            this.Result = returnValue;
            CloseAction?.Invoke();
            // Dispose runs on every close path, so this instance must not be reused after Close.
            this.Dispose();
        }

        /// <summary>
        /// Undoes the constructor's subscriptions after the base cleanup; without this the
        /// singleton events would still reach a closed dialog.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            dispatcherTimer?.Stop();
            this.CloseAction = null;
            // These three removals mirror the three += in the constructor; adding a subscription
            // there needs a matching removal here.
            AccountManager.Instance.LoginStatusChanged -= Instance_LoginStatusChanged;
            ViewModelLocator.Instance.MainWindowViewModel.LargeAmountCoupon -= CouponsPopup;
            ViewModelLocator.Instance.MainWindowViewModel.StudentBinding -= PriceUpdate;
        }

        protected override void Purchased()
        {
            // Prices are reported in hundredths by multiplying by 100 and truncating to int, e.g.
            // 16 becomes 1600; TradeNo is null when no QR model exists.
            AnalysisReportHelper.Report_VipBuy(this.SelectedPrivilegeItem.Category, (int)(this.SelectedPrivilegeItem.DiscountPrice * 100), this.SelectedPrivilegeItem.Unit, App.platform.ToString(), this.QRcodeModel?.TradeNo, true, this.PurchaseSource);
            AnalysisReportHelper.Report_PurchaseFunction(this.PurchaseWallpaper,(int)(this.SelectedPrivilegeItem.DiscountPrice*100));
            // Subscription purchases also open the phone binding window before the dialog closes.
            if (this.SelectedPrivilegeItem.Category == PrivilegeCategory.Subscription)
            {
                new BindingPhoneNumberView().Show();
            }
            // Closing with 1 skips the promotion popup even if the account is not VIP yet.
            Close(1);
        }

        protected override void LoginByVip()
        {
            // An account that is already VIP closes the dialog with 1, skipping the promotion
            // popup.
            Close(1);
        }

        /// <summary>
        /// 获得优惠券执行事件
        /// 修改会员价格
        /// </summary>
        async void ModifyMembershipPrice()
        {
            // Both values must be saved before LoadingPrice runs. It reads IsGetCoupon to choose
            // the coupon plans, and the countdown then measures 12 hours from this moment.
            //记录可用优惠券金额
            ConfigHelper.Instance.CouponCollectionTime = System.DateTime.Now;
            // The collection time is stored before the flag, so the timer tick, which switches to
            // CouponCollectionTime as soon as IsGetCoupon is true, never counts down from an older
            // time.
            ConfigHelper.Instance.IsGetCoupon = true;
            if (ConfigHelper.Instance.IsGetCoupon)
            {
                //延循会员价格
                await LoadingPrice();
                //领完优惠券后异步去更新界面
                if (PrivilegeItems.Length != 0)
                {
                    // A new collection replaces the old one, so the previous prices are dropped
                    // and the view rebinds once through PriceModels.
                    ObservableCollection<PriceModel> pricemode = new ObservableCollection<PriceModel>();
                    foreach (var privilegeItem in this.PrivilegeItems)
                    {
                        pricemode.Add(new PriceModel(privilegeItem));
                    }
                    // The first plan is reselected after the swap, since the old selection
                    // belonged to the replaced list.
                    PriceModels = pricemode;
                    //取出第一个PriceModel
                    SelectedPriceModel = PriceModels[0];
                }
            }
        }

        /// <summary>
        /// Loads the plans for the current test group: it marks group exposure, reports entry under
        /// the group's label and asks for one of two fixed code sets, depending on whether a coupon
        /// has been taken.
        /// </summary>
        private async System.Threading.Tasks.Task LoadingPrice()
        {
            // Labels start hidden on every load and are shown again only on the coupon or student
            // branches. The group flags below are only ever set to true here.
            IsDisplayLabels = false;
            // Each price-test group maps to three plan codes. Plan order decides which plan is
            // selected first. Every reload, including those after a coupon or an account change,
            // reports the group's entry event again.
            switch (App.TestGroup)
            {
                case PriceTestGroup.TestGroupA:
                case PriceTestGroup.TestGroupH:
                    {
                        // A and H share one branch, with the same codes and the same report label
                        // as the default branch.
                        IsExperimentalGroup1 = true;
                        AnalysisReportHelper.ABExperiment_Click("进入领券");
                        //如果手动点击领券的话
                        if (ConfigHelper.Instance.IsGetCoupon)
                        {
                            IsDisplayLabels = true;
                            RecordDisplayStatus = IsDisplayLabels;
                            // The coupon code set; labels are shown and remembered in
                            // RecordDisplayStatus first, so OnPrivilegeItemsChanged can restore
                            // them later.
                            await GetPrivilege(true, "0025", "0026", "0005");
                        }
                        else
                        {
                            // The code set used while no coupon has been taken.
                            await GetPrivilege(true, "0006", "0023", "0024");
                        }
                    }
                    break;
                case PriceTestGroup.TestGroupG:
                    {
                        IsExperimentalGroup1 = true;
                        AnalysisReportHelper.ABExperiment_Click("1.9.1价格实验1");
                        if (ConfigHelper.Instance.IsGetCoupon)
                        {
                            IsDisplayLabels = true;
                            RecordDisplayStatus = IsDisplayLabels;
                            await GetPrivilege(true, "0025", "0026", "0005");
                        }
                        else
                        {
                            await GetPrivilege(true, "0006", "0023", "0024");
                        }
                    }
                    break;
                case PriceTestGroup.TestGroupI:
                    {
                        IsExperimentalGroup1 = true;
                        AnalysisReportHelper.ABExperiment_Click("1.9.1价格实验2");
                        if (ConfigHelper.Instance.IsGetCoupon)
                        {
                            IsDisplayLabels = true;
                            RecordDisplayStatus = IsDisplayLabels;
                            await GetPrivilege(true, "0025", "0026", "0005");
                        }
                        else
                        {
                            await GetPrivilege(true, "0006", "0023", "0024");
                        }
                    }
                    break;
                case PriceTestGroup.TestGroupJ:
                    {
                        IsExperimentalGroup1 = true;
                        AnalysisReportHelper.ABExperiment_Click("1.9.1价格实验3");
                        if (ConfigHelper.Instance.IsGetCoupon)
                        {
                            IsDisplayLabels = true;
                            RecordDisplayStatus = IsDisplayLabels;
                            await GetPrivilege(true, "0025", "0026", "0005");
                        }
                        else
                        {
                            await GetPrivilege(true, "0006", "0023", "0024");
                        }
                    }
                    break;
                case PriceTestGroup.A0:
                case PriceTestGroup.A2:
                    //维持原价
                   await  GetPrivilege(true, "0006", "0007", "0008");
                    break;
                case PriceTestGroup.A1:
                    AnalysisReportHelper.ABExperiment_Click("进入领券");
                    if (ConfigHelper.Instance.IsGetCoupon)
                    {
                          IsDisplayLabels = true;
                        await GetPrivilege(true, "0006", "0007", "0008");
                    }
                    else
                    {

                        await GetPrivilege(true, "0019", "0020",  "0021");
                    }
                    IsExperimentalGroup1 = true;
                    break;
                case PriceTestGroup.A3:
                    IsExperimentalGroup2 = true;
                    AnalysisReportHelper.ABExperiment_Click("进入学生");
                    // For A3 the plans depend on the student status returned by the service on
                    // each load.
                    if (await FunctionalServices.QueryStudentURLAsync())
                    {
                        IsDisplayLabels = true;
                        await GetPrivilege(true, "0022", "0004", "0005");
                    }
                    else
                    {
                        await GetPrivilege(true, "0006", "0007", "0008");
                    }


                    break;
                case PriceTestGroup.A4:
                    IsExperimentalGroup3 = true;
                    AnalysisReportHelper.ABExperiment_Click("进入领券2");
                    if (ConfigHelper.Instance.IsGetCoupon)
                    {
                        IsDisplayLabels = true;
                        await GetPrivilege(true, "0025", "0026", "0005");
                    }
                    else
                    {
                        await GetPrivilege(true, "0006", "0023", "0024");
                    }
                    break;
                case PriceTestGroup.Summer:
                    IsExperimentalGroup4 = true;
                    AnalysisReportHelper.ABExperiment_Click("进入夏日活动");
                    if (ConfigHelper.Instance.IsGetCoupon)
                    {
                        IsDisplayLabels = true;
                        await GetPrivilege(true, "0006", "0007", "0008"); 
                    }
                    else
                    {
                        await GetPrivilege(true, "0027", "0016","0017");
                    }
                    break;
                // Groups without a case, K included, follow the A/H logic and its report label.
                default:
                    {
                        IsExperimentalGroup1 = true;
                        AnalysisReportHelper.ABExperiment_Click("进入领券");
                        //如果手动点击领券的话
                        if (ConfigHelper.Instance.IsGetCoupon)
                        {
                            IsDisplayLabels = true;
                            RecordDisplayStatus = IsDisplayLabels;
                            await GetPrivilege(true, "0025", "0026", "0005");
                        }
                        else
                        {
                            await GetPrivilege(true, "0006", "0023", "0024");
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Reloads prices after a student binding or a non-VIP login, then rebuilds the list and
        /// selects the first plan.
        /// 异步去更新界面
        /// </summary>
        public async void PriceUpdate()
        {
            await LoadingPrice();
            // The rebuild runs through the dispatcher so the bound collection and selection are
            // changed on the UI thread, whichever thread the awaited load resumes on.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (PrivilegeItems.Length != 0)
                {
                    ObservableCollection<PriceModel> pricemode = new ObservableCollection<PriceModel>();
                    foreach (var privilegeItem in this.PrivilegeItems)
                    {
                        pricemode.Add(new PriceModel(privilegeItem));
                    }
                    PriceModels = pricemode;
                    //取出第一个PriceModel
                    SelectedPriceModel = PriceModels[0];
                }
            });
        }
        /// <summary>
        /// 刷新当前登录账号指令执行方法
        /// </summary>
        public async void RefreshVIPExecute()
        {
            // Copies the selected plan before the await, so Purchased reports the plan chosen when
            // the refresh started even if the selection changes while the refresh runs.
            var privilegeItem = new PrivilegeItem() { Category = SelectedPrivilegeItem.Category, Description = SelectedPrivilegeItem.Description, Discount = SelectedPrivilegeItem.Discount, FormatterDiscountPrice = SelectedPrivilegeItem.FormatterDiscountPrice, OriginalPrice = SelectedPrivilegeItem.OriginalPrice, Unit = SelectedPrivilegeItem.Unit };
            // The account is refreshed from the server first; a non-VIP result leaves the dialog
            // open and changes nothing.
            await AccountManager.Instance.RefreshCurrentAccount();
            if (AccountManager.Instance.CurrentAccount.IsVip)
            {
                this.SelectedPrivilegeItem = privilegeItem;
                // A refresh that shows VIP is treated as a completed purchase: it reports and
                // closes with 1.
                Purchased();
            }
        }

    }
    #endregion
}
