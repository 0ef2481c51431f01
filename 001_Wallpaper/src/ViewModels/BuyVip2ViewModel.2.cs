using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using TorlaVex.Account;
using TorlaVex.Common.Args;
using TorlaVex.Common.Enums;
using TorlaVex.Payment.Model;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Wallpaper.ABTest;
using Wallpaper.Events;
using Wallpaper.Helpers;
using Wallpaper.Resources.String;
using Wallpaper.Services;
using Wallpaper.ViewModel;
using Wallpaper.Views;
using Wallpaper.Views.Dialog;
using wpfCustomMsgBox;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Dialog for buying membership. Result 1 means the dialog closed after logout, purchase or VIP
    /// login. Any other result comes from the promotion popup that a plain close opens first.
    /// </summary>
    public class BuyVip2ViewModel : BaseBuyVipViewModel, IDialogResultable<int>
    {
        private ObservableCollection<PriceModel> pricemodels = new ObservableCollection<PriceModel>();
        public ObservableCollection<PriceModel> PriceModels
        {
            get
            {
                return pricemodels;
            }
            set
            {
                if (Equals(pricemodels, value))
                    return;
                pricemodels = value;
                RaisePropertyChanged(nameof(PriceModels));
            }
        }
        /// <summary>
        /// Starts from the saved coupon flag, so a coupon collected in an earlier session still
        /// shows as collected.
        /// </summary>
        private bool isdisplay = ConfigHelper.Instance.IsGetCoupon;
        public bool IsDisplay
        {
            get
            {
                return isdisplay;
            }
            set
            {
                if (isdisplay == value)
                    return;
                isdisplay = value;
                RaisePropertyChanged(nameof(IsDisplay));
            }
        }

        private string hour;

        public string Hour
        {
            get { return hour; }
            set
            {
                if (string.Equals(hour, value, StringComparison.Ordinal))
                    return;
                hour = value;
                RaisePropertyChanged(nameof(Hour));
            }
        }
        private string minute;

        public string Minute
        {
            get { return minute; }
            set
            {
                if (string.Equals(minute, value, StringComparison.Ordinal))
                    return;
                minute = value;
                RaisePropertyChanged(nameof(Minute));
            }
        }
        private string second;

        public string Second
        {
            get { return second; }
            set
            {
                if (string.Equals(second, value, StringComparison.Ordinal))
                    return;
                second = value;
                RaisePropertyChanged(nameof(Second));
            }
        }
        private string milliseconds;

        public string Millisecond
        {
            get { return milliseconds; }
            set
            {
                if (string.Equals(milliseconds, value, StringComparison.Ordinal))
                    return;
                milliseconds = value;
                RaisePropertyChanged(nameof(Millisecond));
            }
        }

        private bool isexperimentalgroup1;
        public bool IsExperimentalGroup1
        {
            get
            {
                return isexperimentalgroup1;
            }
            set
            {
                if (isexperimentalgroup1 == value)
                    return;
                isexperimentalgroup1 = value;
                RaisePropertyChanged(nameof(IsExperimentalGroup1));
            }
        }
        private bool isexperimentalgroup2;
        public bool IsExperimentalGroup2
        {
            get
            {
                return isexperimentalgroup2;
            }
            set
            {
                if (isexperimentalgroup2 == value)
                    return;
                isexperimentalgroup2 = value;
                RaisePropertyChanged(nameof(IsExperimentalGroup2));
            }
        }
        private bool isexperimentalgroup3;
        public bool IsExperimentalGroup3
        {
            get
            {
                return isexperimentalgroup3;
            }
            set
            {
                if (isexperimentalgroup3 == value)
                    return;
                isexperimentalgroup3 = value;
                RaisePropertyChanged(nameof(IsExperimentalGroup3));
            }
        }
        private bool isexperimentalgroup4;
        public bool IsExperimentalGroup4
        {
            get
            {
                return isexperimentalgroup4;
            }
            set
            {
                if (isexperimentalgroup4 == value)
                    return;
                isexperimentalgroup4 = value;
                RaisePropertyChanged(nameof(IsExperimentalGroup4));
            }
        }
        private bool isdisplaylogout;
        /// <summary>
        /// 展示注销
        /// </summary>
        public bool IsDisplayLogout
        {
            get
            {
                return isdisplaylogout;
            }
            set
            {
                if (isdisplaylogout == value)
                    return;
                isdisplaylogout = value;
                RaisePropertyChanged(nameof(IsDisplayLogout));
            }
        }
        private bool isdisplaylabels;
        public bool IsDisplayLabels
        {
            get
            {
                return isdisplaylabels;
            }
            set
            {
                if (isdisplaylabels == value)
                    return;
                isdisplaylabels = value;
                RaisePropertyChanged(nameof(IsDisplayLabels));
            }
        }

        private PriceModel selectedPriceModel;

        public PriceModel SelectedPriceModel
        {
            get { return selectedPriceModel; }
            set
            {
                if (Equals(selectedPriceModel, value))
                    return;
                selectedPriceModel = value;
                RaisePropertyChanged(nameof(SelectedPriceModel));
            }
        }
        private RelayCommand loadedCommand;

        public RelayCommand LoadedCommand
        {
            get { return loadedCommand; }
            set
            {
                if (Equals(loadedCommand, value))
                    return;
                loadedCommand = value;
                RaisePropertyChanged(nameof(LoadedCommand));
            }
        }

        private RelayCommand closeCommand;

        public RelayCommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                if (Equals(closeCommand, value))
                    return;
                closeCommand = value;
                RaisePropertyChanged(nameof(CloseCommand));
            }
        }
        /// <summary>
        /// Fixed when the view model is created. Until a coupon is collected, each new instance
        /// therefore restarts its countdown at 12 hours.
        /// </summary>
        private DateTime TimeRemaining = DateTime.Now.AddHours(12);

        /// <summary>
        /// Every subscription made here is removed in Dispose. An instance that is never disposed
        /// stays reachable from AccountManager and MainWindowViewModel.
        /// </summary>
        public BuyVip2ViewModel()
        {
            this.LoadedCommand = new RelayCommand(Loaded);
            CloseCommand = new RelayCommand(() => Close(0));
            LoginOutCommand = new RelayCommand(LoginOutExecute);
            CouponsCommand = new RelayCommand(Couponstest);
            VerificationCommand = new RelayCommand(VerificationExecute);
            GetBigCouponsCommand = new RelayCommand(GetBigCoupons);
            ViewModelLocator.Instance.MainWindowViewModel.StudentBinding += PriceUpdate;
            AccountManager.Instance.LoginStatusChanged += Instance_LoginStatusChanged;
            IsDisplayLogout = AccountManager.Instance.IsLogin;
            ViewModelLocator.Instance.MainWindowViewModel.LargeAmountCoupon += CouponsPopup;
            // Runs on construction, so the timed coupon popup can appear before Loaded.
            GetBigCouponsThreeSeconds();
        }

        private void Instance_LoginStatusChanged(object sender, LoginStatusArgs e)
        {
            IsDisplayLogout = AccountManager.Instance.IsLogin;
            // Every status change refreshes the logout button, but only Activate reloads prices,
            // because activation can change which plans apply.
            if (e.LoginStatus == LoginStatus.Activate)
            {
               
                PriceUpdate();
               
            }
        }

        /// <summary>
        /// Appends to the current PriceModels collection instead of replacing it, and selects the
        /// first plan. Nothing is selected when no plans come back.
        /// </summary>
        public async void Loaded()
        {
            DispatcherTimer Countdown = new DispatcherTimer();
            Countdown.Tick += new EventHandler(dispatcherTimer_Tick);
            // A 10 ms tick keeps the millisecond field visibly moving.
            Countdown.Interval = new TimeSpan(0, 0, 0, 0, 10);
            Countdown.Start();
            await LoadingPrice();
            
            if (PrivilegeItems.Length > 0)
            {
                CostPrivilegeToPriceModel();
                SelectedPriceModel = PriceModels[0];
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // A collected coupon counts down to 12 hours after its collection time. Otherwise the
            // countdown runs to the per-instance deadline. Example: collected at 09:00, now
            // 15:30:00 gives "5", "30", "0", "0".
            TimeSpan timeSpan;
            if (ConfigHelper.Instance.IsGetCoupon)
            {
                timeSpan = ConfigHelper.Instance.CouponCollectionTime.AddHours(12) - DateTime.Now;
            }
            else
            {
                timeSpan = TimeRemaining - DateTime.Now;
            }
            if (timeSpan.TotalMilliseconds > 0)
            {
                // Values are not zero-padded, so five minutes shows as "5". Days are not shown,
                // which is enough only while the span stays under 24 hours.
                Hour = timeSpan.Hours.ToString();
                Minute = timeSpan.Minutes.ToString();
                Second = timeSpan.Seconds.ToString();
                Millisecond = timeSpan.Milliseconds.ToString();
            }
            else
            {
                // Once the deadline passes, every field is pinned to "0" rather than showing
                // negative parts.
                Hour = "0";
                Minute = "0";
                Second = "0";
                Millisecond = "0";
            }

        }
        public void GetBigCoupons()
        {
            Dialog.Show(new CouponPopup(), "Main");
        }

        public void GetBigCouponsThreeSeconds()
        {
            // Only the Summer group sees this popup, and only while no coupon has been collected.
            if (App.TestGroup == Wallpaper.ABTest.Group.PriceTestGroup.Summer && ConfigHelper.Instance.IsGetCoupon == false)
            {
                // The three-second wait runs on a pool thread so the UI thread is not blocked.
                // Both touches of the dialog are marshalled back to the dispatcher.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        dialog = Dialog.Show<CouponPopup>("Main");

                    }));
                    System.Threading.Tasks.Task.Delay(3000).Wait();
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The user may already have closed the popup within the three seconds.
                        if (dialog.IsClosed == false)
                        {
                            dialog.Close();
                        }
                    }));
                });
            }
        }

        private RelayCommand couponsCommand;

        public RelayCommand CouponsCommand
        {
            get { return couponsCommand; }
            set
            {
                if (Equals(couponsCommand, value))
                    return;
                couponsCommand = value;
                RaisePropertyChanged(nameof(CouponsCommand));
            }
        }
        private RelayCommand getBigCouponsCommand;

        public RelayCommand GetBigCouponsCommand
        {
            get { return getBigCouponsCommand; }
            set
            {
                if (Equals(getBigCouponsCommand, value))
                    return;
                getBigCouponsCommand = value;
                RaisePropertyChanged(nameof(GetBigCouponsCommand));
            }
        }
        /// <summary>
        /// Does nothing once a coupon has been collected, so the coupon cannot be claimed twice.
        /// The analytics label tells this button apart from the main-window event below.
        /// </summary>
        public void Couponstest()
        {
            if (ConfigHelper.Instance.IsGetCoupon == false)
            {
                IsDisplay = true;
                ModifyMembershipPrice();
                AnalysisReportHelper.ABExperiment_Click("手动领券");
            }
        }
        /// <summary>
        /// Handler for the main window's LargeAmountCoupon event. It applies the same one-time rule
        /// as Couponstest, with its own analytics label.
        /// </summary>
        private async void CouponsPopup()
        {
            if (ConfigHelper.Instance.IsGetCoupon == false)
            {
                IsDisplay = true;
                ModifyMembershipPrice();
                AnalysisReportHelper.ABExperiment_Click("手动领夏日券");
            }
        }
        private RelayCommand verificationCommand;

        public RelayCommand VerificationCommand
        {
            get { return verificationCommand; }
            set
            {
                if (Equals(verificationCommand, value))
                    return;
                verificationCommand = value;
                RaisePropertyChanged(nameof(VerificationCommand));
            }
        }
        public void VerificationExecute()
        {
           
            AnalysisReportHelper.ABExperiment_Click("验证学生");
            Dialog.Show(new StudentVerification(), "Main");//打开学生验证弹窗
        }
        private RelayCommand loginOutCommand;

        public RelayCommand LoginOutCommand
        {
            get { return loginOutCommand; }
            set
            {
                if (Equals(loginOutCommand, value))
                    return;
                loginOutCommand = value;
                RaisePropertyChanged(nameof(LoginOutCommand));
            }
        }
        public void LoginOutExecute()
        {
            AccountManager.Instance.Logout();
            // Result 1 skips the promotion popup that a plain close would show.
            Close(1);
        }

        public void CostPrivilegeToPriceModel()
        {
            foreach (var item in PrivilegeItems)
            {
                PriceModels.Add(new PriceModel(item));
            }
        }

        /// <summary>
        /// A null selection changes nothing. A payment QR code is requested only for a logged-in
        /// user.
        /// </summary>
        public void OnPrivilegeItemsChanged()
        {
            if (SelectedPriceModel != null)
            {
                SelectedPrivilegeItem = SelectedPriceModel.ToPrivilegeItem();
                if (IsLogin)
                {
                    SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem);
                }
            }

        }

        public void CustomerService()
        {
            TorlaVex.WPFControl.Controls.CustomerServiceDialog customerServiceDialog = new TorlaVex.WPFControl.Controls.CustomerServiceDialog();

            customerServiceDialog.Owner = Application.Current.MainWindow;
            customerServiceDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            customerServiceDialog.ShowDialog();
        }
      
        private int result;

        public int Result
        {
            get { return result; }
            set
            {
                if (result == value)
                    return;
                result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }
        private Action closeAction;

        public Action CloseAction
        {
            get { return closeAction; }
            set
            {
                if (Equals(closeAction, value))
                    return;
                closeAction = value;
                RaisePropertyChanged(nameof(CloseAction));
            }
        }

        /// <summary>
        /// Zero marks a user-initiated close. The promotion popup is shown first, and its result
        /// replaces the zero.
        /// </summary>
        public async void Close(int returnValue)
        {

            if (returnValue == 0)
            {
                returnValue = await Dialog.Show(new PromotionPopup(), "Main").GetResultAsync<int>();

            }
            // Result must be set before CloseAction runs, so whoever closes the dialog reads the
            // final value.
            Result = returnValue;
            CloseAction?.Invoke();


            // Dispose follows the close so the event handlers are detached once the dialog is
            // gone.
            Dispose();
        }

        public HandyControl.Controls.Dialog dialog;
        public override void Dispose()
        {
            base.Dispose();
            // Dropping CloseAction releases the reference to whatever closes the dialog.
            this.CloseAction = null;
            AccountManager.Instance.LoginStatusChanged -= Instance_LoginStatusChanged;
            ViewModelLocator.Instance.MainWindowViewModel.LargeAmountCoupon -= CouponsPopup;
            ViewModelLocator.Instance.MainWindowViewModel.StudentBinding -= PriceUpdate;
        }

        protected override void Purchased()
        {

            // Amounts are sent in hundredths of the price unit: a discount price of 30 is reported
            // as 3000.
            AnalysisReportHelper.Report_VipBuy(
                SelectedPrivilegeItem.Category,
                (int)(SelectedPrivilegeItem.DiscountPrice * 100),
                SelectedPrivilegeItem.Unit,
                App.platform.ToString(),
                QRcodeModel?.TradeNo,
                true,
                PurchaseSource);
            AnalysisReportHelper.Report_PurchaseFunction(PurchaseWallpaper, (int)(SelectedPrivilegeItem.DiscountPrice * 100));
            // Result 1 skips the promotion popup after a purchase.
            Close(1);


        }
        protected override void LoginByVip()
        {
            Close(1);
        }
        /// <summary>
        /// 修改会员价格
        /// </summary>
        private async void ModifyMembershipPrice()
        {
            // Both values must be saved before LoadingPrice runs. It reads IsGetCoupon to choose
            // the coupon plans, and the countdown then measures 12 hours from this moment.
            ConfigHelper.Instance.CouponCollectionTime = DateTime.Now;
            ConfigHelper.Instance.IsGetCoupon = true;

            if (ConfigHelper.Instance.IsGetCoupon)
            {
                //延循会员价格
                await this.LoadingPrice();
                //领完优惠券后异步去更新界面
                if (PrivilegeItems.Length > 0)
                {
                    // A new collection is built and assigned whole, so the list is replaced rather
                    // than appended to as in Loaded.
                    ObservableCollection<PriceModel> priceModels = new ObservableCollection<PriceModel>();

                    foreach (var item in PrivilegeItems)
                    {
                        priceModels.Add(new PriceModel(item));
                    }

                    PriceModels = priceModels;
                    SelectedPriceModel = PriceModels[0];
                }
            }
        }

        private async Task LoadingPrice()
        {
            // Reset on every load. Only the coupon or student branches turn the labels back on.
            // The group flags below are only ever set to true here.
            IsDisplayLabels = false;
            // Each price-test group maps to three plan codes. Plan order decides which plan is
            // selected first. Every reload, including those after a coupon or an account change,
            // reports the group's entry event again.
            switch (App.TestGroup)
            {
                case Wallpaper.ABTest.Group.PriceTestGroup.A0:
                case Wallpaper.ABTest.Group.PriceTestGroup.A2:
                    //维持原价
                   await  GetPrivilege(true, "0006", "0007", "0008");
                    break;
                case Wallpaper.ABTest.Group.PriceTestGroup.A1:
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
                case Wallpaper.ABTest.Group.PriceTestGroup.A3:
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
                case Wallpaper.ABTest.Group.PriceTestGroup.A4:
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
                case Wallpaper.ABTest.Group.PriceTestGroup.Summer:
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
                default:
                    await GetPrivilege(true, "0006", "0007", "0008");
                    break;
            }
        }

        /// <summary>
        /// 异步去更新界面
        /// </summary>
        public async void PriceUpdate()
        {
            await this.LoadingPrice();
            // Runs on the dispatcher so the bound collection and selection change on the UI
            // thread. An empty result leaves the current plans in place.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (PrivilegeItems.Length > 0)
                {
                    ObservableCollection<PriceModel> priceModels = new ObservableCollection<PriceModel>();

                    foreach (var item in PrivilegeItems)
                    {
                        priceModels.Add(new PriceModel(item));
                    }

                    PriceModels = priceModels;
                    SelectedPriceModel = PriceModels[0];
                }
            }));

        }


    }
}
