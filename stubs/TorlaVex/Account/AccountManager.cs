/*
 * Stand-in for TorlaVex.Account.AccountManager (TorlaVex library), a sign-in service that is not
 * rebuilt. A manual sign-in makes a local account and keeps the session in
 * %LocalAppData%\TorlaVex\account.json, which a later automatic sign-in restores. It never makes
 * anyone VIP by itself.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TorlaVex.Common.Args;
using TorlaVex.Common.Enums;
using TorlaVex.Common.Models;

namespace TorlaVex.Account
{
    public class AccountManager
    {
        /// <summary>
        /// A 1x1 white PNG: the local account's head image.
        /// </summary>
        const string HeadImage = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC";

        internal static string SessionPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TorlaVex", "account.json");

        public static AccountManager Instance { get; } = new AccountManager();

        /// <summary>
        /// Takes the app's credentials and version; the stand-in needs none of them.
        /// </summary>
        public static void Initialize(params string[] settings)
        {
        }

        public event EventHandler<LoginStatusArgs> LoginStatusChanged;

        public AccountModel CurrentAccount { get; private set; }

        public bool IsLogin => CurrentAccount != null;

        public LoginStatus LoginStatus => IsLogin ? LoginStatus.LoginSuccess : LoginStatus.NotLogin;

        /// <summary>
        /// Restores the session of an earlier manual sign-in; without one the user stays signed out.
        /// </summary>
        public void LoginByAuto()
        {
            var account = Load();
            if (account != null) SignIn(account);
        }

        /// <summary>
        /// Signs in a local account for this user, through any account kind.
        /// </summary>
        public Task<bool> LoginByManual(AccountCategory category)
        {
            var account = Load() ?? new AccountModel
            {
                Id = Guid.NewGuid().ToString("N"),
                Token = Guid.NewGuid().ToString("N"),
                UserName = Environment.UserName,
                NickName = Environment.UserName,
                HeadImage = HeadImage
            };
            Directory.CreateDirectory(Path.GetDirectoryName(SessionPath));
            File.WriteAllText(SessionPath, JsonConvert.SerializeObject(account));
            SignIn(account);
            return Task.FromResult(true);
        }

        public Task RefreshCurrentAccount()
        {
            if (IsLogin) CurrentAccount = Load();
            return Task.CompletedTask;
        }

        public void Logout()
        {
            if (File.Exists(SessionPath)) File.Delete(SessionPath);
            CurrentAccount = null;
            LoginStatusChanged?.Invoke(this, new LoginStatusArgs(LoginStatus.NotLogin));
        }

        void SignIn(AccountModel account)
        {
            CurrentAccount = account;
            LoginStatusChanged?.Invoke(this, new LoginStatusArgs(LoginStatus.LoginSuccess));
        }

        static AccountModel Load()
        {
            return File.Exists(SessionPath) ? JsonConvert.DeserializeObject<AccountModel>(File.ReadAllText(SessionPath)) : null;
        }
    }
}
