/*
 * Request bodies for the payment server, where every body shares an app key, the signed-in
 * account's id and token, and a Unix-seconds timestamp taken from the base class. Each subclass
 * adds only its own fields through its constructor (an email, a code, a mobile number).
 * PassCheckJsonModel is a dictionary instead, holding the key and a dynamic "signParams" object
 * built by one of two factory methods that differ per payment channel.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using TorlaVex.Account;
using Wallpaper.Services;

namespace Wallpaper.Models.JsonModels
{
    /// <summary>
    /// What every request to the payment server carries: the app's key and the signed-in account.
    /// </summary>
    public abstract class AccountRequestModel
    {
        /// <summary>
        /// These initializers run when each request object is built, so the values describe that
        /// moment and are not refreshed if the object is sent later.
        /// </summary>
        public string authKey { get; set; } = FunctionalServices.LantanexAuthKey;
        /// <summary>
        /// With no account signed in, CurrentAccount is null and both userId and token stay null
        /// rather than throwing.
        /// </summary>
        public string userId { get; set; } = AccountManager.Instance.CurrentAccount?.Id;
        public string token { get; set; } = AccountManager.Instance.CurrentAccount?.Token;
        public long timestamp { get; set; } = DateTimeOffset.Now.ToUnixTimeSeconds();
    }

    /// <summary>
    /// The student status of the signed-in account.
    /// </summary>
    public class PutStudentsModel : AccountRequestModel
    {
    }

    public class SendMailModel : AccountRequestModel
    {
        public SendMailModel(string email) => this.email = email;

        public string email { get; set; }
    }

    public class IsBindingEmailModel : AccountRequestModel
    {
        public IsBindingEmailModel(string email) => this.email = email;

        public string email { get; set; }
    }

    public class BindingEmailModel : AccountRequestModel
    {
        public BindingEmailModel(string email, string code)
        {
            this.email = email;
            this.code = code;
        }

        public string email { get; set; }
        public string code { get; set; }
    }

    public class LantanexGetSecurityCode : AccountRequestModel
    {
        public LantanexGetSecurityCode(string mobile) => this.mobile = mobile;

        public string mobile { get; set; }
    }

    public class LantanexSyncUserInfo : AccountRequestModel
    {
        public LantanexSyncUserInfo(string mobile, string securityCode)
        {
            this.mobile = mobile;
            this.securityCode = securityCode;
        }

        public string mobile { get; set; }
        public string securityCode { get; set; }
    }

    public class QueryUserRecordSigningModel : AccountRequestModel
    {
    }

    /// <summary>
    /// The server's answer to a pass check: the signature in msg.
    /// </summary>
    public class PassCheckMsgJsonModel
    {
        public string msg { get; set; }
    }

    /// <summary>
    /// A password-free payment check: the parameters to sign under "signParams", which the caller
    /// extends with the signature.
    /// </summary>
    public class PassCheckJsonModel : Dictionary<string, object>
    {
        public static PassCheckJsonModel GetWeChatPassCheckModel(string accountId, string tradeNo)
        {
            dynamic signParams = new ExpandoObject();
            signParams.user_id = accountId;
            signParams.out_trade_no = tradeNo;
            // Format "N" gives 32 hex digits without hyphens, so each WeChat check carries a new
            // nonce.
            signParams.nonce_str = Guid.NewGuid().ToString("N");
            return Create(signParams);
        }

        public static PassCheckJsonModel GetAlipayPassCheckModel(string accountId, string tradeNo)
        {
            dynamic signParams = new ExpandoObject();
            signParams.user_id = accountId;
            // Unlike the base class's Unix seconds, this is local time as text, for example
            // "2024-05-01 13:05:09" in shape.
            signParams.timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // For Alipay the trade number sits inside biz_content, while the WeChat factory puts
            // out_trade_no directly in signParams.
            signParams.biz_content = new Dictionary<string, string> { ["out_trade_no"] = tradeNo };
            return Create(signParams);
        }

        /// <summary>
        /// Both factories end here; ExpandoObject is a dictionary of name-value pairs, so the
        /// members set above become the entries of "signParams".
        /// </summary>
        static PassCheckJsonModel Create(ExpandoObject signParams)
        {
            return new PassCheckJsonModel { ["authKey"] = FunctionalServices.LantanexAuthKey, ["signParams"] = signParams };
        }
    }
}
