/*
 * Drives a paid-membership purchase screen: it loads price tiers, creates a payment QR code for
 * the chosen tier and payment channel, and checks the trade behind that code every two seconds
 * until the view model is disposed. GetPrivilege fills PrivilegeItems, either from the payment
 * server (memoised in a static dictionary shared by every instance) or from locally loaded price
 * data. The channel commands set SelectedAccountCategory and call SetPayQRCode, which replaces
 * QRcodeModel. The background poll reads QRcodeModel, and on a successful trade it refreshes the
 * account on the UI thread and calls the subclass's Purchased. Subclasses supply Purchased and
 * LoginByVip, and must call Dispose to stop the poll.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using TorlaVex.Account;
using TorlaVex.Common.Enums;
using TorlaVex.Payment;
using TorlaVex.Payment.Model;
using TorlaVex.ServerCommunicate.CommonModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Wallpaper.DataSource.Helper;
using Wallpaper.DataSource.Model;
using Wallpaper.Helpers;
using Wallpaper.Services;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Vip界面基类
    /// </summary>
    public abstract class BaseBuyVipViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Bindable text with change notification; it is not read or written anywhere else in this
        /// class.
        /// 购买壁纸
        /// </summary>
        private string _purchaseWallpaper = "";
        public string PurchaseWallpaper
        {
            get
            {
                return _purchaseWallpaper;
            }
            set
            {
                if (value == _purchaseWallpaper)
                    return;
                _purchaseWallpaper = value;
                RaisePropertyChanged("PurchaseWallpaper");
            }
        }

        /// <summary>
        /// Starts with a fixed default label, which callers may overwrite before the purchase is
        /// reported.
        /// 购买途径
        /// </summary>
        private string _purchaseSource = "直接购买";
        public string PurchaseSource
        {
            get
            {
                return _purchaseSource;
            }
            set
            {
                if (value == _purchaseSource)
                    return;
                _purchaseSource = value;
                RaisePropertyChanged("PurchaseSource");
            }
        }

        /// <summary>
        /// True while GetPrivilege is running; GetPrivilege always resets it to false when it
        /// finishes, whichever source it used.
        /// 指示是否正在加载Vip价格信息
        /// </summary>
        private bool _isLoadingPrivilegeItems;
        public bool IsLoadingPrivilegeItems
        {
            get
            {
                return _isLoadingPrivilegeItems;
            }
            set
            {
                if (_isLoadingPrivilegeItems == value)
                    return;
                _isLoadingPrivilegeItems = value;
                RaisePropertyChanged("IsLoadingPrivilegeItems");
            }
        }

        /// <summary>
        /// 指示是否加载价格失败
        /// </summary>
        private bool _isLoadingPrivilegeItemsFailed;
        public bool IsLoadingPrivilegeItemsFailed
        {
            get
            {
                return _isLoadingPrivilegeItemsFailed;
            }
            set
            {
                if (_isLoadingPrivilegeItemsFailed == value)
                    return;
                _isLoadingPrivilegeItemsFailed = value;
                RaisePropertyChanged("IsLoadingPrivilegeItemsFailed");
            }
        }

        /// <summary>
        /// Set only when loading fails, and never cleared on success, so bindings should check
        /// IsLoadingPrivilegeItemsFailed before showing it.
        /// 加载价格失败原因
        /// </summary>
        private string _loadingPrivilegeItemsFailedReson;
        public string LoadingPrivilegeItemsFailedReson
        {
            get
            {
                return _loadingPrivilegeItemsFailedReson;
            }
            set
            {
                if (value == _loadingPrivilegeItemsFailedReson)
                    return;
                _loadingPrivilegeItemsFailedReson = value;
                RaisePropertyChanged("LoadingPrivilegeItemsFailedReson");
            }
        }

        /// <summary>
        /// Also notifies IsShowRefreshQRButton, because that property depends on this value but has
        /// no setter of its own.
        /// 指示是否正在加载二维码
        /// </summary>
        private bool _isLoadingQRCode;
        public bool IsLoadingQRCode
        {
            get
            {
                return _isLoadingQRCode;
            }
            set
            {
                if (_isLoadingQRCode == value)
                    return;
                _isLoadingQRCode = value;
                // IsShowRefreshQRButton is derived from this value, so it must be re-raised here.
                RaisePropertyChanged("IsShowRefreshQRButton");
                RaisePropertyChanged("IsLoadingQRCode");
            }
        }

        /// <summary>
        /// 指示是否加载二维码失败
        /// </summary>
        private bool _isLoadingQRCodeFailed;
        public bool IsLoadingQRCodeFailed
        {
            get
            {
                return _isLoadingQRCodeFailed;
            }
            set
            {
                if (_isLoadingQRCodeFailed == value)
                    return;
                _isLoadingQRCodeFailed = value;
                RaisePropertyChanged("IsLoadingQRCodeFailed");
            }
        }

        /// <summary>
        /// 加载二维码失败原因
        /// </summary>
        private string _loadingQRCodeFailedReson;
        public string LoadingQRCodeFailedReson
        {
            get
            {
                return _loadingQRCodeFailedReson;
            }
            set
            {
                if (value == _loadingQRCodeFailedReson)
                    return;
                _loadingQRCodeFailedReson = value;
                RaisePropertyChanged("LoadingQRCodeFailedReson");
            }
        }
        /// <summary>
        /// Read-only pass-through to the account manager; Login raises its change notification
        /// itself, since the manager's state can change without this class knowing.
        /// 指示用户是否已经登录云壁纸账户
        /// IsLogin is read from AccountManager and raises no change event of its own. Code that
        /// changes the login state must raise both properties by hand, as Login does.
        /// </summary>
        public bool IsLogin
        {
            get { return AccountManager.Instance.IsLogin; }
        }

        /// <summary>
        /// The trade that the background poll checks. Replacing it switches which trade is polled;
        /// setting it to null pauses the checks.
        /// 指示支付状态信息模型
        /// </summary>
        private QRcodeModel _qrcodeModel;
        public QRcodeModel QRcodeModel
        {
            get
            {
                return _qrcodeModel;
            }
            set
            {
                if (Equals(_qrcodeModel, value))
                {
                    return;
                }
                _qrcodeModel = value;
                RaisePropertyChanged(nameof(QRcodeModel));
            }
        }

        /// <summary>
        /// Holds one QR model per privilege category. Only the Store platform branch of
        /// SetPayQRCode reads or fills it, so on Store a category keeps its first generated model
        /// whatever channel is picked later.
        /// </summary>
        private Dictionary<PrivilegeCategory, QRcodeModel> _qrCodeModels = new Dictionary<PrivilegeCategory, QRcodeModel>();
        public Dictionary<PrivilegeCategory, QRcodeModel> QRCodeModels
        {
            get
            {
                return _qrCodeModels;
            }
            set
            {
                if (Equals(_qrCodeModels, value))
                {
                    return;
                }
                _qrCodeModels = value;
                RaisePropertyChanged(nameof(QRCodeModels));
            }
        }

        /// <summary>
        /// Setting the image also notifies IsShowRefreshQRButton, which turns true once the image
        /// is null and nothing is loading.
        /// 支付二维码
        /// </summary>
        private ImageSource _qRCode;
        public ImageSource QRCode
        {
            get
            {
                return _qRCode;
            }
            set
            {
                if (Equals(_qRCode, value))
                {
                    return;
                }
                _qRCode = value;
                // IsShowRefreshQRButton also depends on QRCode.
                RaisePropertyChanged("IsShowRefreshQRButton");
                RaisePropertyChanged(nameof(QRCode));
            }
        }

        /// <summary>
        /// Example: a logged-in user whose QR request produced no image sees the button once
        /// IsLoadingQRCode drops back to false.
        /// </summary>
        public bool IsShowRefreshQRButton => IsLogin && QRCode == null && !IsLoadingQRCode;

        /// <summary>
        /// Default channel depends on the platform: Evritra on Store builds, WeChat everywhere else.
        /// Evritra builds default to Evritra payment, all others to WeChat.
        /// 选择的账户类型
        /// </summary>
        AccountCategory _selectedAccountCategory = App.platform == DataServicesPlatform.Store || App.platform == DataServicesPlatform.EVRITRA ? AccountCategory.Evritra : AccountCategory.WeChat;
        public AccountCategory SelectedAccountCategory
        {
            get
            {
                return _selectedAccountCategory;
            }
            set
            {
                if (_selectedAccountCategory == value)
                {
                    return;
                }
                _selectedAccountCategory = value;
                RaisePropertyChanged(nameof(SelectedAccountCategory));
            }
        }

        /// <summary>
        /// Equals on arrays compares references, so assigning a new array always raises a change,
        /// even if its contents are identical.
        /// 可选的项目
        /// </summary>
        private PrivilegeItem[] _privilegeItems;
        public PrivilegeItem[] PrivilegeItems
        {
            get
            {
                return _privilegeItems;
            }
            set
            {
                if (Equals(_privilegeItems, value))
                    return;
                _privilegeItems = value;
                RaisePropertyChanged(nameof(PrivilegeItems));
            }
        }

        /// <summary>
        /// 选择的项目
        /// </summary>
        private PrivilegeItem _selectedPrivilegeItem;
        public PrivilegeItem SelectedPrivilegeItem
        {
            get
            {
                return _selectedPrivilegeItem;
            }
            set
            {
                if (Equals(_selectedPrivilegeItem, value))
                    return;
                _selectedPrivilegeItem = value;
                RaisePropertyChanged(nameof(SelectedPrivilegeItem));
            }
        }

        /// <summary>
        /// 刷新二维码支付命令
        /// </summary>
        private RelayCommand _RefreshQRCode;
        public RelayCommand RefreshQRCode
        {
            get
            {
                return _RefreshQRCode;
            }
            set
            {
                if (Equals(_RefreshQRCode, value))
                    return;
                _RefreshQRCode = value;
                RaisePropertyChanged(nameof(RefreshQRCode));
            }
        }

        /// <summary>
        /// 微信支付命令
        /// </summary>
        private RelayCommand _WechatCommand;
        public RelayCommand WechatCommand
        {
            get
            {
                return _WechatCommand;
            }
            set
            {
                if (Equals(_WechatCommand, value))
                {
                    return;
                }
                _WechatCommand = value;
                RaisePropertyChanged(nameof(WechatCommand));
            }
        }

        /// <summary>
        /// 支付宝支付命令
        /// </summary>
        private RelayCommand _AlipayCommand;
        public RelayCommand AlipayCommand
        {
            get
            {
                return _AlipayCommand;
            }
            set
            {
                if (Equals(_AlipayCommand, value))
                {
                    return;
                }
                _AlipayCommand = value;
                RaisePropertyChanged(nameof(AlipayCommand));
            }
        }

        /// <summary>
        /// 联想支付命令
        /// </summary>
        private RelayCommand _EvritraCommand;
        public RelayCommand EvritraCommand
        {
            get
            {
                return _EvritraCommand;
            }
            set
            {
                if (Equals(_EvritraCommand, value))
                {
                    return;
                }
                _EvritraCommand = value;
                RaisePropertyChanged(nameof(EvritraCommand));
            }
        }

        /// <summary>
        /// 登录命令
        /// </summary>
        private RelayCommand _LoginCommand;
        public RelayCommand LoginCommand
        {
            get
            {
                return _LoginCommand;
            }
            set
            {
                if (Equals(_LoginCommand, value))
                {
                    return;
                }
                _LoginCommand = value;
                RaisePropertyChanged(nameof(LoginCommand));
            }
        }

        /// <summary>
        /// Cancelled only by Dispose; the polling loop checks it after each delay.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Held by the poll while it updates and reads the current trade status.
        /// </summary>
        private object _QRcodeModelUpdateLocker = new object();


        /// <summary>
        /// 购买成功后触发
        /// </summary>
        protected abstract void Purchased();
        /// <summary>
        /// 通过腾讯Vip登录云壁纸后触发
        /// </summary>
        protected abstract void LoginByVip();
        /// <summary>
        /// The poll starts as soon as the object is built, so every instance must be disposed, or
        /// its background loop runs for the life of the process.
        /// </summary>
        public BaseBuyVipViewModel()
        {
            // Polling starts as soon as the view model is built, so every instance must be
            // disposed to stop it.
            WechatCommand = new RelayCommand(SetWeChatQRCode);
            AlipayCommand = new RelayCommand(SetAlipayQRCode);
            EvritraCommand = new RelayCommand(SetEvritraQRCode);
            LoginCommand = new RelayCommand(Login);
            RefreshQRCode = new RelayCommand(() => SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem));
            StartCheckPayResult();
            AnalysisReportHelper.Report_VipPageLoad();
        }

        private void StartCheckPayResult()
        {
            // Polls on a pool thread for as long as the view model lives. The token given to
            // Task.Run only keeps the task from starting if it is already cancelled. The loop
            // itself stops only when the check at its end sees the cancellation.
            Task.Run(() =>
            {
                do
                {
                    // Waits before the first check, so a new QR code is first queried about two
                    // seconds after it appears.
                    Task.Delay(2000).Wait();
                    // QRcodeModel is read once, so the UI thread clearing it in between (a refused
                    // trade, Dispose) cannot fail this check.
                    var qrcodeModel = QRcodeModel;
                    if (qrcodeModel != null)
                    {
                        lock (_QRcodeModelUpdateLocker)
                        {
                            // Blocks the thread-pool thread until the status update finishes, so
                            // checks never overlap and there is always at least two seconds
                            // between them.
                            qrcodeModel.UpdateStatusAsync().Wait();
                            if (qrcodeModel.TradeStatus == TradeStatus.Success)
                            {
                                // Invoke returns as soon as the async lambda reaches its first
                                // await, so the poll does not wait for the refresh or for
                                // Purchased; while the trade stays Success, every later tick
                                // schedules them again.
                                // The account is refreshed before Purchased runs, so the subclass
                                // sees the updated VIP state, and both steps run on the UI thread.
                                Application.Current.Dispatcher.Invoke(async () =>
                                {
                                    await AccountManager.Instance.RefreshCurrentAccount();
                                    Purchased();
                                });
                            }
                        }
                    }
                } while (!cancellationTokenSource.Token.IsCancellationRequested);
            }, cancellationTokenSource.Token);
        }

        /// <summary>
        /// Static cache keyed by FunctionId and shared by all instances; entries are added and
        /// never removed.
        /// Static, so the cache is shared by every purchase screen for the life of the process. It
        /// is keyed by FunctionId, and the code here only adds entries.
        /// </summary>
        static Dictionary<string, PrivilegeItem> StoredPrivileges = new Dictionary<string, PrivilegeItem>();

        /// <summary>
        /// 设置微信的二维码
        /// </summary>
        protected void SetWeChatQRCode()
        {
            SelectedAccountCategory = AccountCategory.WeChat;
            SetPayQRCode(AccountCategory.WeChat, SelectedPrivilegeItem);
        }

        /// <summary>
        /// 设置支付宝的二维码.
        /// </summary>
        protected void SetAlipayQRCode()
        {
            SelectedAccountCategory = AccountCategory.Alipay;
            SetPayQRCode(AccountCategory.Alipay, SelectedPrivilegeItem);
        }

        /// <summary>
        /// 设置联想支付的二维码
        /// </summary>
        protected void SetEvritraQRCode()
        {
            SelectedAccountCategory = AccountCategory.Evritra;
            SetPayQRCode(AccountCategory.Evritra, SelectedPrivilegeItem);
        }

        /// <summary>
        /// Store builds reuse the cached model for privilege.Category when there is one, else
        /// request a new one and cache it. Other platforms request a new trade on every call, and a
        /// null result means the server refused it, reported as a toast.
        /// 设置支付二维码
        /// </summary>
        /// <param name="accountCategory">账户类型</param>
        protected async void SetPayQRCode(AccountCategory accountCategory, PrivilegeItem privilege)
        {
            // CurrentAccount must be set, so this is reached only after login. Assigning
            // QRcodeModel makes the polling loop start checking this order within about two
            // seconds.
            IsLoadingQRCode = true;

            // In both branches, privilege and the current account must be non-null, because their
            // members are read without checks.
            if (App.platform == DataServicesPlatform.Store)
            {
                if (QRCodeModels.ContainsKey(privilege.Category))
                {
                    foreach (var item in QRCodeModels)
                    {
                        if (item.Key == privilege.Category)
                        {
                            QRcodeModel = item.Value;
                        }
                    }
                }
                else
                {
                    // Only a trade is stored, so a failed request on Store is asked again next
                    // time; a second click that answers first is replaced, not added twice.
                    QRcodeModel = await PaymentManager.Instance.BuyPrivileges(privilege, AccountManager.Instance.CurrentAccount.Id, AccountManager.Instance.CurrentAccount.Token, accountCategory, App.platform, InstallHelper.GetInstallDateTime(), InstallHelper.GetUpdateDateTime());
                    if (QRcodeModel != null)
                        QRCodeModels[privilege.Category] = QRcodeModel;
                }
            }
            else
            {
                QRcodeModel = await PaymentManager.Instance.BuyPrivileges(privilege, AccountManager.Instance.CurrentAccount.Id, AccountManager.Instance.CurrentAccount.Token, accountCategory, App.platform, InstallHelper.GetInstallDateTime(), InstallHelper.GetUpdateDateTime());
                if (QRcodeModel == null)
                {
                    ToastHelper.ShowMessage("刷新太频繁");
                }
            }

            // Runs after either branch, so QRCode always matches the current QRcodeModel; a null
            // model passes a null string to the helper.
            // A null model gives a null QR code. With loading finished, that shows the refresh
            // button to a logged-in user.
            QRCode = ImageSourceHelper.QRcodeStrToImageSource(QRcodeModel?.QRcode);
            IsLoadingQRCode = false;
        }

        /// <summary>
        /// Loads a subscription QR code as a Base64 image instead of a payment trade, so
        /// QRcodeModel and the poll are left unchanged.
        /// </summary>
        protected async void SetPayQRCodeBase64(Models.JsonModels.AlipaySigningConfigModel configModel)
        {
            IsLoadingQRCode = true;

            string qrcode = await FunctionalServices.GetSubscriptionQRCodeBase64(configModel);

            // An empty or null result leaves the previous QRCode in place and only clears the
            // loading flag.
            if (!string.IsNullOrEmpty(qrcode))
            {
                // The decoded bytes are wrapped in a stream, which ImageSourceConverter reads to
                // build the image on the UI thread.
                byte[] bytes = Convert.FromBase64String(qrcode);
                System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);
                var converter = new ImageSourceConverter();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    QRCode = (ImageSource)converter.ConvertFrom(ms);
                });
            }

            IsLoadingQRCode = false;
        }

        /// <summary>
        /// Cancelling ends the poll at its next check; clearing QRcodeModel makes any tick before
        /// that skip the status query.
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            // The loop notices the cancellation after its current iteration. Clearing QRcodeModel
            // makes any remaining iterations skip the status check.
            cancellationTokenSource.Cancel();
            QRcodeModel = null;
        }

        /// <summary>
        /// fromOss false takes tiers from the payment server through the static cache; true builds
        /// them from locally loaded price data. A null or empty result sets the failure flag and
        /// message and leaves PrivilegeItems unchanged.
        /// 获得价格
        /// </summary>
        /// <param name="fromOss">是否从Oss获取</param>
        /// <returns></returns>
        public async Task GetPrivilege(bool fromOss, params string[] priceId)
        {
            IsLoadingPrivilegeItems = true;

            PrivilegeItem[] pricEntities;

            // false reads from the payment server through the static cache; true reads the local
            // price configuration.
            if (!fromOss)
            {
                pricEntities = await GetPrivilegeFromTorlaVexServer(priceId);
            }
            else
            {
                pricEntities = GetPrivilegeFromOss(priceId);
            }

            // A null or empty result counts as failure, and PrivilegeItems then keeps whatever it
            // held before.
            if (pricEntities != null && pricEntities.Length > 0)
            {
                IsLoadingPrivilegeItemsFailed = false;
                // Sorts descending by Category. Because OrderBy is stable and Reverse then flips
                // ties, categories 1,3,2 become 3,2,1, and two items of equal category end up in
                // reverse input order.
                PrivilegeItems = pricEntities.OrderBy(x => x.Category).Reverse().ToArray();
            }
            else
            {
                IsLoadingPrivilegeItemsFailed = true;
                LoadingPrivilegeItemsFailedReson = "获取价格失败,请重试。";
            }
            IsLoadingPrivilegeItems = false;
        }

        /// <summary>
        /// Does nothing when already logged in. After a manual WeChat login attempt it raises
        /// IsLogin and IsShowRefreshQRButton whatever the result, and calls LoginByVip only when
        /// the login succeeded and the account is already VIP.
        /// 登录云壁纸账户
        /// </summary>
        /// <returns></returns>
        public async void Login()
        {
            if (!AccountManager.Instance.IsLogin)
            {
                AnalysisReportHelper.Report_FunctionUse("点击登录");
                // Login always goes through WeChat, whatever payment category is selected. The QR
                // code that follows uses the selected category.
                var rest = await AccountManager.Instance.LoginByManual(AccountCategory.WeChat);
                // Raised after the attempt whatever its result, since the login state may have
                // changed.
                RaisePropertyChanged(nameof(IsLogin));
                RaisePropertyChanged(nameof(IsShowRefreshQRButton));
                // A user who is already VIP gets no QR code; the subclass handles that case in
                // LoginByVip. A failed login does neither.
                if (rest && AccountManager.Instance.CurrentAccount.IsVip == false)
                {
                    SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem);
                }
                else if (rest && AccountManager.Instance.CurrentAccount.IsVip)
                {
                    LoginByVip();
                }
            }
        }

        #region private
        /// <summary>
        /// 从服务器获取价格信息
        /// Fetches only the ids not yet cached, stores each fetched item, then adds the cached
        /// items for the remaining ids. Example: ids {a, b} with a cached gives notStoreKey {b}; b
        /// is fetched and added first, then a from the cache, so the result is ordered
        /// fetched-first.
        /// </summary>
        /// <returns></returns>
        private async Task<PrivilegeItem[]> GetPrivilegeFromTorlaVexServer(params string[] functionId)
        {
            List<PrivilegeItem> ret = new List<PrivilegeItem>();
            // Except also drops duplicate ids, so an id passed twice is fetched at most once.
            //获取缓存中不存在的记录
            string[] notStoreKey = functionId.Except(StoredPrivileges.Keys).ToArray();
            if (notStoreKey != null && notStoreKey.Length > 0)
            {
                var items = await PaymentManager.Instance.GetPrivileges(notStoreKey);

                if (items != null && items.Length > 0)
                {
                    foreach (var item in items)
                    {
                        // The item is keyed by the FunctionId that comes back from the server, and
                        // that id need not be one of the requested ones.
                        // An id that is already cached, for example one the server returns twice
                        // or that another screen loaded meanwhile, is replaced.
                        //存储到缓存中
                        StoredPrivileges[item.FunctionId] = item;
                        ret.Add(item);
                    }
                }
            }

            // Ids that were requested from the server are excluded here, even when it returned
            // nothing for them, so a failed fetch leaves those tiers out of the result.
            // These are the ids that were cached before the request. The result lists fresh items
            // first and cached ones after, and GetPrivilege re-sorts them anyway. An id the server
            // did not return is simply missing from the result.
            foreach (var item in functionId.Except(notStoreKey).ToArray())
            {
                if (StoredPrivileges.ContainsKey(item))
                {
                    ret.Add(StoredPrivileges[item]);
                }
            }

            return ret.ToArray();
        }


        /// <summary>
        /// Builds tiers from locally loaded price data, keeping only the rows whose FunctionId was
        /// requested.
        /// 从Oss获取价格
        /// <returns></returns>
        /// </summary>
        private PrivilegeItem[] GetPrivilegeFromOss(params string[] functionId)
        {
            // The discounted text is Price times Discount, so a price of 30 with a discount of 0.8
            // shows a value of 24 after the currency sign. Category is derived from BuyCount
            // through the enum helper.
            return DataSourceHelper.Price.Where(p => functionId.Contains(p.FunctionId)).ToList().Select(v => new PrivilegeItem
            {
                OriginalPrice = v.Price,
                Description = v.Subject,
                FunctionId = v.FunctionId,
                Discount = v.Discount,
                FormatterPrice = "￥" + v.Price.ToString(),
                FormatterDiscountPrice = "￥" + (v.Price * v.Discount).ToString(),
                Unit = "CNY",
                Category = TorlaVex.Common.Enums.PrivilegeCategoryHelper.ToPrivilegeCategory(v.BuyCount.ToString()),
            }).ToArray();
        }
        #endregion
    }
}
