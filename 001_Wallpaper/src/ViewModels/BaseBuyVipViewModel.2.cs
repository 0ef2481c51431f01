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
using System.Windows.Media;
using Wallpaper.Helpers;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Vip界面基类
    /// </summary>
    public abstract class BaseBuyVipViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Static, so the cache is shared by every purchase screen for the life of the process. It
        /// is keyed by FunctionId, and the code here only adds entries.
        /// </summary>
        private static Dictionary<string, PrivilegeItem> StoredPrivileges = new Dictionary<string, PrivilegeItem>();

        private string _PurchaseWallpaper = "";

        /// <summary>
        /// 购买壁纸
        /// </summary>
        public string PurchaseWallpaper
        {
            get { return _PurchaseWallpaper; }
            set
            {
                if (string.Equals(_PurchaseWallpaper, value)) { return; }
                _PurchaseWallpaper = value;
                this.RaisePropertyChanged("PurchaseWallpaper");
            }
        }

        private string _PurchaseSource = "直接购买";

        /// <summary>
        /// 购买途径
        /// </summary>
        public string PurchaseSource
        {
            get { return _PurchaseSource; }
            set
            {
                if (string.Equals(_PurchaseSource, value)) { return; }
                _PurchaseSource = value;
                this.RaisePropertyChanged("PurchaseSource");
            }
        }


        private bool _IsLoadingPrivilegeItems;

        /// <summary>
        /// 指示是否正在加载Vip价格信息
        /// </summary>
        public bool IsLoadingPrivilegeItems
        {
            get { return _IsLoadingPrivilegeItems; }
            set
            {
                if (_IsLoadingPrivilegeItems == value) { return; }
                _IsLoadingPrivilegeItems = value;
                this.RaisePropertyChanged("IsLoadingPrivilegeItems");
            }
        }

        private bool _IsLoadingPrivilegeItemsFailed;

        /// <summary>
        /// 指示是否加载价格失败
        /// </summary>
        public bool IsLoadingPrivilegeItemsFailed
        {
            get { return _IsLoadingPrivilegeItemsFailed; }
            set
            {
                if (_IsLoadingPrivilegeItemsFailed == value) { return; }
                _IsLoadingPrivilegeItemsFailed = value;
                this.RaisePropertyChanged("IsLoadingPrivilegeItemsFailed");
            }
        }

        private string _LoadingPrivilegeItemsFailedReson;

        /// <summary>
        /// 加载价格失败原因
        /// </summary>
        public string LoadingPrivilegeItemsFailedReson
        {
            get { return _LoadingPrivilegeItemsFailedReson; }
            set
            {
                if (string.Equals(_LoadingPrivilegeItemsFailedReson, value)) { return; }
                _LoadingPrivilegeItemsFailedReson = value;
                this.RaisePropertyChanged("LoadingPrivilegeItemsFailedReson");
            }
        }

        private bool _IsLoadingQRCode;

        /// <summary>
        /// 指示是否正在加载二维码
        /// </summary>
        public bool IsLoadingQRCode
        {
            get { return _IsLoadingQRCode; }
            set
            {
                if (_IsLoadingQRCode == value) { return; }
                _IsLoadingQRCode = value;
                // IsShowRefreshQRButton is derived from this value, so it must be re-raised here.
                this.RaisePropertyChanged("IsShowRefreshQRButton");
                this.RaisePropertyChanged("IsLoadingQRCode");
            }
        }

        private bool _IsLoadingQRCodeFailed;

        /// <summary>
        /// 指示是否加载二维码失败
        /// </summary>
        public bool IsLoadingQRCodeFailed
        {
            get { return _IsLoadingQRCodeFailed; }
            set
            {
                if (_IsLoadingQRCodeFailed == value) { return; }
                _IsLoadingQRCodeFailed = value;
                this.RaisePropertyChanged("IsLoadingQRCodeFailed");
            }
        }

        private string _LoadingQRCodeFailedReson;

        /// <summary>
        /// 加载二维码失败原因
        /// </summary>
        public string LoadingQRCodeFailedReson
        {
            get { return _LoadingQRCodeFailedReson; }
            set
            {
                if (string.Equals(_LoadingQRCodeFailedReson, value)) { return; }
                _LoadingQRCodeFailedReson = value;
                this.RaisePropertyChanged("LoadingQRCodeFailedReson");
            }
        }



        /// <summary>
        /// 指示用户是否已经登录云壁纸账户
        /// </summary>
        public bool IsLogin =>  AccountManager.Instance.IsLogin ;

        private QRcodeModel _QRcodeModel;

        /// <summary>
        /// 指示支付状态信息模型
        /// </summary>
        public QRcodeModel QRcodeModel
        {
            get { return _QRcodeModel; }
            set
            {
                if (object.Equals(_QRcodeModel, value)) { return; }
                _QRcodeModel = value;
                this.RaisePropertyChanged("QRcodeModel");
            }
        }

        private ImageSource _QRCode;

        /// <summary>
        /// 支付二维码
        /// </summary>
        public ImageSource QRCode
        {
            get { return _QRCode; }
            set
            {
                if (Object.Equals(_QRCode, value)) { return; }
                _QRCode = value;
                // IsShowRefreshQRButton also depends on QRCode.
                this.RaisePropertyChanged("IsShowRefreshQRButton");
                this.RaisePropertyChanged("QRCode");
            }
        }

        /// <summary>
        /// IsLogin is read from AccountManager and raises no change event of its own. Code that
        /// changes the login state must raise both properties by hand, as Login does.
        /// </summary>
        public bool IsShowRefreshQRButton => IsLogin && QRCode == null && IsLoadingQRCode == false;

        /// <summary>
        /// Evritra builds default to Evritra payment, all others to WeChat.
        /// </summary>
        private AccountCategory _SelectedAccountCategory =
                (App.platform == DataServicesPlatform.EVRITRA ? AccountCategory.Evritra :
                    AccountCategory.WeChat);

        /// <summary>
        /// 选择的账户类型
        /// </summary>
        public AccountCategory SelectedAccountCategory
        {
            get { return _SelectedAccountCategory; }
            set
            {
                if (_SelectedAccountCategory == value) { return; }
                _SelectedAccountCategory = value;
                this.RaisePropertyChanged("SelectedAccountCategory");
            }
        }

        private PrivilegeItem[] _PrivilegeItems;

        /// <summary>
        /// 可选的项目
        /// </summary>
        public PrivilegeItem[] PrivilegeItems
        {
            get { return _PrivilegeItems; }
            set
            {
                if (object.Equals(_PrivilegeItems, value)) { return; }
                _PrivilegeItems = value;
                this.RaisePropertyChanged("PrivilegeItems");
            }
        }

        private PrivilegeItem _SelectedPrivilegeItem;

        /// <summary>
        /// 选择的项目
        /// </summary>
        public PrivilegeItem SelectedPrivilegeItem
        {
            get { return _SelectedPrivilegeItem; }
            set
            {
                if (object.Equals(_SelectedPrivilegeItem, value)) { return; }
                _SelectedPrivilegeItem = value;
                this.RaisePropertyChanged("SelectedPrivilegeItem");
            }
        }

        private RelayCommand _RefreshQRCode;

        /// <summary>
        /// 刷新二维码支付命令
        /// </summary>
        public RelayCommand RefreshQRCode
        {
            get { return _RefreshQRCode; }
            set
            {
                if (object.Equals(_RefreshQRCode, value)) { return; }
                _RefreshQRCode = value;
                this.RaisePropertyChanged("RefreshQRCode");
            }
        }

        private RelayCommand _WechatCommand;

        /// <summary>
        /// 微信支付命令
        /// </summary>
        public RelayCommand WechatCommand
        {
            get { return _WechatCommand; }
            set
            {
                if (object.Equals(_WechatCommand, value)) { return; }
                _WechatCommand = value;
                this.RaisePropertyChanged("WechatCommand");
            }
        }

        private RelayCommand _AlipayCommand;

        /// <summary>
        /// 支付宝支付命令
        /// </summary>
        public RelayCommand AlipayCommand
        {
            get { return _AlipayCommand; }
            set
            {
                if (object.Equals(_AlipayCommand, value)) { return; }
                _AlipayCommand = value;
                this.RaisePropertyChanged("AlipayCommand");
            }
        }

        private RelayCommand _EvritraCommand;

        /// <summary>
        /// 联想支付命令
        /// </summary>
        public RelayCommand EvritraCommand
        {
            get { return _EvritraCommand; }
            set
            {
                if (object.Equals(_EvritraCommand, value)) { return; }
                _EvritraCommand = value;
                this.RaisePropertyChanged("EvritraCommand");
            }
        }

        private RelayCommand _LoginCommand;

        /// <summary>
        /// 登录命令
        /// </summary>
        public RelayCommand LoginCommand
        {
            get { return _LoginCommand; }
            set
            {
                if (object.Equals(_LoginCommand, value)) { return; }
                _LoginCommand = value;
                this.RaisePropertyChanged("LoginCommand");
            }
        }


        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private object _QRcodeModelUpdateLocker = new object();

        public BaseBuyVipViewModel()
        {
            WechatCommand = new RelayCommand(this.SetWeChatQRCode);
            AlipayCommand = new RelayCommand(this.SetAlipayQRCode);
            EvritraCommand = new RelayCommand(this.SetEvritraQRCode);

            // Polling starts as soon as the view model is built, so every instance must be
            // disposed to stop it.
            this.StartCheckPayResult();

            AnalysisReportHelper.Report_VipPageLoad();
        }

        private void StartCheckPayResult()
        {
            // Polls once a second on a pool thread for as long as the view model lives. The token
            // given to Task.Run only keeps the task from starting if it is already cancelled. The
            // loop itself stops only when the check at its end sees the cancellation.
            Task.Run(() =>
           {
               do
               {
                   Task.Delay(1000).Wait();
                   if (QRcodeModel != null)
                   {
                       lock (_QRcodeModelUpdateLocker)
                       {
                           QRcodeModel.UpdateStatusAsync().Wait();
                           if (QRcodeModel.TradeStatus == TradeStatus.Success)
                           {
                               // Invoke returns once the async lambda reaches its first await. The
                               // account is refreshed before Purchased runs, so the subclass sees
                               // the updated VIP state, and both steps run on the UI thread.
                               App.Current.Dispatcher.Invoke(async () =>
                               {
                                   await AccountManager.Instance.RefreshCurrentAccount();
                                   Purchased();
                               });
                           }
                       }
                   }
               } while (!this.cancellationTokenSource.Token.IsCancellationRequested);

           }, this.cancellationTokenSource.Token
           );
        }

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
        /// 设置支付二维码
        /// </summary>
        /// <param name="accountCategory">账户类型</param>
        protected async void SetPayQRCode(AccountCategory accountCategory, PrivilegeItem privilege)
        {
            IsLoadingQRCode = true;

            // CurrentAccount must be set, so this is reached only after login. Assigning
            // QRcodeModel makes the polling loop start checking this order within about one
            // second.
            QRcodeModel = await PaymentManager.Instance.BuyPrivileges(
                privilege,
                AccountManager.Instance.CurrentAccount.Id,
                AccountManager.Instance.CurrentAccount.Token,
                accountCategory, App.platform,
                InstallHelper.GetInstallDateTime(),
                InstallHelper.GetUpdateDateTime());

            // A null model gives a null QR code. With loading finished, that shows the refresh
            // button to a logged-in user.
            QRCode = ImageSourceHelper.QRcodeStrToImageSource(QRcodeModel?.QRcode);

            IsLoadingQRCode = false;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            // The loop notices the cancellation after its current iteration. Clearing QRcodeModel
            // makes any remaining iterations skip the status check.
            this.cancellationTokenSource.Cancel();
            QRcodeModel = null;
        }

        /// <summary>
        /// 购买成功后触发
        /// </summary>
        protected abstract void Purchased();

        /// <summary>
        /// 通过腾讯Vip登录云壁纸后触发
        /// </summary>
        protected abstract void LoginByVip();

        /// <summary>
        /// 获得价格
        /// </summary>
        /// <param name="fromOss">是否从Oss获取</param>
        /// <returns></returns>
        public async Task GetPrivilege(bool fromOss, params string[] priceId)
        {
            IsLoadingPrivilegeItems = true;

            PrivilegeItem[] items;

            // false reads from the payment server through the static cache; true reads the local
            // price configuration.
            if (fromOss == false)
            {
                items = await this.GetPrivilegeFromTorlaVexServer(priceId);
            }
            else
            {
                items = this.GetPrivilegeFromOss(priceId);
            }

            // A null or empty result counts as failure, and PrivilegeItems then keeps whatever it
            // held before.
            if (items != null && items.Length != 0)
            {
                IsLoadingPrivilegeItemsFailed = false;

                // Sorts descending by Category. Because OrderBy is stable and Reverse then flips
                // ties, categories 1,3,2 become 3,2,1, and two items of equal category end up in
                // reverse input order.
                PrivilegeItems =
                    items.
                    OrderBy(x => x.Category).
                    Reverse().ToArray();
            }
            else
            {
                IsLoadingPrivilegeItemsFailed = true;
                LoadingPrivilegeItemsFailedReson = "获取价格失败,请重试。";
            }

            IsLoadingPrivilegeItems = false;
        }

        /// <summary>
        /// 从服务器获取价格信息
        /// </summary>
        /// <returns></returns>
        private async Task<PrivilegeItem[]> GetPrivilegeFromTorlaVexServer(params string[] functionId)
        {
            List<PrivilegeItem> ret = new List<PrivilegeItem>();

            //获取缓存中不存在的记录
            string[] notStoreKey = functionId.Except(StoredPrivileges.Keys).ToArray();

            if (notStoreKey != null && notStoreKey.Length != 0)
            {
                PrivilegeItem[] requestPrivileges = await PaymentManager.Instance.GetPrivileges(notStoreKey);

                if (requestPrivileges != null && requestPrivileges.Length != 0)
                {
                    //存储到缓存中
                    foreach (PrivilegeItem item in requestPrivileges)
                    {
                        // Dictionary.Add throws if the same FunctionId is already present, for
                        // example when the server returns one id twice.
                        StoredPrivileges.Add(item.FunctionId, item);

                        ret.Add(item);
                    }
                }
            }

            // These are the ids that were cached before the request. The result lists fresh items
            // first and cached ones after, and GetPrivilege re-sorts them anyway. An id the server
            // did not return is simply missing from the result.
            foreach (string id in functionId.Except(notStoreKey).ToArray())
            {
                if (StoredPrivileges.ContainsKey(id))
                {
                    ret.Add(StoredPrivileges[id]);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// 从Oss获取价格
        /// </summary>
        /// <returns></returns>
        private PrivilegeItem[] GetPrivilegeFromOss(params string[] functionId)
        {
            return (from p in DataSource.Helper.DataSourceHelper.Price.ToList().
                                Where(p => functionId.Contains(p.FunctionId))

                    select new PrivilegeItem()
                    {
                        OriginalPrice = p.Price,
                        Description = p.Subject,
                        FunctionId = p.FunctionId,
                        Discount = p.Discount,
                        FormatterPrice = "￥" + p.Price.ToString(),
                        FormatterDiscountPrice = "￥" + (p.Price * p.Discount).ToString(),
                        Unit = "CNY",
                        Category = PrivilegeCategoryHelper.ToPrivilegeCategory(p.BuyCount.ToString())
                    }).ToArray();
        }


        /// <summary>
        /// 登录云壁纸账户
        /// </summary>
        /// <returns></returns>
        public async void Login()
        {
            if (AccountManager.Instance.IsLogin == false)
            {
                // Login always goes through WeChat, whatever payment category is selected. The QR
                // code that follows uses the selected category.
                bool res = await AccountManager.Instance.LoginByManual(AccountCategory.WeChat);
                // Raised after the attempt whatever its result, since the login state may have
                // changed.
                this.RaisePropertyChanged("IsLogin");
                this.RaisePropertyChanged("IsShowRefreshQRButton");

                // A user who is already VIP gets no QR code; the subclass handles that case in
                // LoginByVip. A failed login does neither.
                if (res && AccountManager.Instance.CurrentAccount.IsVip == false)
                {
                    SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem);
                }
                else if (res && AccountManager.Instance.CurrentAccount.IsVip == true)
                {
                    LoginByVip();
                }
            }
        }

    }
}
