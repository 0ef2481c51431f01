/*
 * Wraps calls from the client to the payment and account server. Each call serializes a request
 * model to JSON, posts it to a fixed endpoint, and turns the reply into a bool, a string or a
 * small result object. Replies are judged by IsResultOK, which reads the reply's "succ" flag. The
 * email-binding methods first check whether the address is unbound, then send a code, then check
 * or bind the code. GetCheckPass builds the password-free payment check string: an XML document
 * for WeChat and a URL-encoded query string for Alipay.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Wallpaper.Config;
using Wallpaper.Models.JsonModels;
using System.Collections.Generic;

using TorlaVex.Common.Enums;
using TorlaVex.ServerCommunicate.JsonModel;

namespace Wallpaper.Services
{
    /// <summary>
    /// 功能服务类
    /// </summary>
    public class FunctionalServices
    {
        #region URL配置
        /// <summary>
        /// Endpoints on the payment server. The private ones are used through HtttpWebClient, at the
        /// address of the PayUrl setting, while the public constants are posted to with HttpClient.
        /// </summary>
        private static string QueryStudent_URL => AppConfigManager.PayUrl + "appPay/api/user/tag/getStudents";
        private static string Save_StudentInformation_URL => AppConfigManager.PayUrl + "appPay/api/user/tag/putStudents";
        private static string SendMail_URL => AppConfigManager.PayUrl + "appPay/api/user/email/sendMail";
        private static string BindingEmail_URL => AppConfigManager.PayUrl + "appPay/api/user/email/bindingEmail";
        private static string CheckCode_URL => AppConfigManager.PayUrl + "appPay/api/user/email/checkCode";
        private static string IsBindingEmail_URL => AppConfigManager.PayUrl + "appPay/api/user/email/isBinding";
        private static string GetSignature_URL => AppConfigManager.PayUrl + "appPay/api/alipay/order/generateSignOfFirstPay";
        public const string GetSecurityCodeUrl = " https://pay.example/appPay/api/app/sms/getSecurityCode";

        public const string SyncUserInfoUrl = "https://pay.example/appPay/api/user/info/syncUserInfo";

        public const string QueryUserRecordSigningUrl = "https://pay.example/appPay/api/alipay/order/userSigning";

        /// <summary>
        /// 支付宝：查询免密支付签约状态
        /// </summary>
        internal static string Lantanex_GetAlipayPassCheck_URL = "https://pay.example/appPay/api/alipay/common/getPassCheck";
        /// <summary>
        /// 微信：查询免密支付签约状态
        /// </summary>
        internal static string Lantanex_GetWeChatPassCheck_URL = "https://pay.example/appPay/api/weixin/common/getPassCheck";
        public static string LantanexAuthKey = "YOUR_AUTH_KEY";
        #endregion

        #region 公共方法 - 计签名
        /// <summary>
        /// Gets a server signature for the password-free payment parameters and adds it to those
        /// same parameters. The WeChat branch returns them as XML. The Alipay branch returns them
        /// as a "key=value&amp;" string. It returns null for any other category, for an
        /// unsuccessful HTTP status, or when the reply cannot be read into PassCheckMsgJsonModel.
        /// </summary>
        public static string GetCheckPass(string accountId, string tradeNo, AccountCategory category)
        {
            // The RestClient has no base URL, so each RestRequest carries the full endpoint
            // address.
            RestClient client = new RestClient();
            if (category == AccountCategory.WeChat)
            {
                var request = new RestRequest(Lantanex_GetWeChatPassCheck_URL);
                var json = PassCheckJsonModel.GetWeChatPassCheckModel(accountId, tradeNo);
                request.AddJsonBody(json);
                // Post runs the request synchronously. The body is sent before signParams is
                // changed below, so the server signs the parameters without a "sign" entry.
                IRestResponse<PassCheckMsgJsonModel> result = client.Post<PassCheckMsgJsonModel>(request);
                if (result.IsSuccessful)
                {
                    if (result.Data != null)
                    {
                        // signParams is treated as dynamic, so setting "sign" adds the signature
                        // msg returned by the server as a new member.
                        dynamic signParams = json["signParams"];
                        signParams.sign = result.Data.msg;
                        var res = JsonConvert.SerializeObject(signParams);
                        // DeserializeXNode wraps the JSON object in an "xml" root element, one
                        // child per property. For example, {"appid":"a","sign":"s"} becomes
                        // <xml><appid>a</appid><sign>s</sign></xml>.
                        return JsonConvert.DeserializeXNode(res, "xml").ToString();
                    }
                }
            }
            else if (category == AccountCategory.Alipay)
            {
                var request = new RestRequest(Lantanex_GetAlipayPassCheck_URL);
                var json = PassCheckJsonModel.GetAlipayPassCheckModel(accountId, tradeNo);
                request.AddJsonBody(json);
                IRestResponse<PassCheckMsgJsonModel> result = client.Post<PassCheckMsgJsonModel>(request);
                if (result.IsSuccessful)
                {
                    if (result.Data != null)
                    {
                        // The Alipay parameters are handled as a string-keyed dictionary, so
                        // entries can be added and replaced by name.
                        IDictionary<string, object> pairs = (IDictionary<string, object>)json["signParams"];
                        // The signature is percent-encoded with Uri.EscapeDataString, because it
                        // goes straight into the query string built below.
                        pairs.Add("sign", Uri.EscapeDataString(result.Data.msg));

                        // biz_content is a nested object. It is turned into JSON text and then
                        // percent-encoded, so the whole object becomes a single query value.
                        string strJson = JsonConvert.SerializeObject(pairs["biz_content"]);
                        pairs["biz_content"] = Uri.EscapeDataString(strJson);

                        return ConnectKeyValues(pairs);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Joins the entries as "key=value" pairs separated by '&amp;', in the dictionary's own
        /// order, and skips entries whose value is null. Values are written through string.Format
        /// as they are, with no encoding. For example, {a=1, b=null, c=2} gives "a=1&amp;c=2".
        /// </summary>
        public static string ConnectKeyValues<TValue>(IDictionary<string, TValue> keyValues)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in keyValues)
            {
                if (item.Value != null)
                {
                    sb.Append(string.Format("{0}={1}&", item.Key, item.Value));
                }
            }
            // Drops the '&' left after the last appended pair.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        #endregion

        #region 检查学生身份
        /// <summary>
        /// 保存学生身份信息
        /// </summary>
        public static Task<bool> SaveStudentInformationAsync()
        {
            // The whole exchange runs on a thread-pool thread. Any exception, such as a reply
            // without "succ", ends in the catch block and gives false.
            return Task.Run(async () =>
            {
                try
                {
                    // The model is built with no arguments, so whatever it sends comes from the
                    // model itself.
                    var model = new PutStudentsModel();
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    // Null properties are left out of the JSON, not sent as null. The same
                    // settings are used by every method here.
                    string json = JsonConvert.SerializeObject(model, settings);

                    using (HtttpWebClient client = new HtttpWebClient())
                    {
                        // All three checks must pass: the post succeeded, IsResultOK accepts the
                        // reply, and "succ" reads "true" in any letter case.
                        if (client.Post(Save_StudentInformation_URL, json, out var result, out var ex) && IsResultOK(result)
                            && JObject.Parse(result)["succ"].ToString().ToLower() == "true")
                        {
                            return true;
                        }

                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            });
        }
        /// <summary>
        /// 查询是否为学生身份
        /// </summary>
        public static Task<bool> QueryStudentURLAsync()
        {
            // Reports student status by reading data.isStudents from the reply. Any failure, or a
            // missing data node, gives false rather than an error.
            return Task.Run(async () =>
            {
                try
                {
                    // Sends the same PutStudentsModel body as SaveStudentInformationAsync, but to
                    // the query endpoint.
                    var model = new PutStudentsModel();
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    string json = JsonConvert.SerializeObject(model, settings);

                    using (HtttpWebClient client = new HtttpWebClient())
                    {
                        if (client.Post(QueryStudent_URL, json, out var result, out var ex) && IsResultOK(result)
                            && JObject.Parse(result)["data"]["isStudents"].ToString().ToLower() == "true")
                        {
                            return true;
                        }

                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            });
        }
        #endregion

        #region 邮箱绑定
        /// <summary>
        /// 发送邮箱验证码
        /// </summary>
        public static Task<bool> SendMailAsync(string email)
        {
            // Asks the server to send a verification code to the given address. True means the
            // server accepted the request, not that the mail arrived.
            return Task.Run(async () =>
            {
                try
                {
                    var model = new SendMailModel(email);
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    string json = JsonConvert.SerializeObject(model, settings);

                    using (HtttpWebClient client = new HtttpWebClient())
                    {
                        if (client.Post(SendMail_URL, json, out var result, out var ex) && IsResultOK(result)
                            && JObject.Parse(result)["succ"].ToString().ToLower() == "true")
                        {
                            return true;
                        }

                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// 查询邮箱是否未绑定
        /// </summary>
        public static Task<bool> IsBindingEmailAsync(string email)
        {
            // Returns true only when the address is not yet bound. A bound address, a failed post
            // or an unexpected reply all give false.
            return Task.Run(async () =>
            {
                try
                {
                    var model = new IsBindingEmailModel(email);
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    string json = JsonConvert.SerializeObject(model, settings);

                    using (HtttpWebClient client = new HtttpWebClient())
                    {
                        // IsResultOK is not used here. The answer depends only on the reply's
                        // "msg" matching one fixed server message exactly, so other wording, even
                        // with the same meaning, gives false.
                        if (client.Post(IsBindingEmail_URL, json, out var result, out var ex)
                            && JObject.Parse(result)["msg"].ToString() == "没有绑定过邮箱")
                        {
                            return true;
                        }

                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// 绑定邮箱
        /// </summary>
        public static Task<bool> BindingEmailAsync(string email, string code)
        {
            // Binds the address using the code the user received from SendMailAsync. Success
            // requires both IsResultOK and "succ" equal to "true".
            return Task.Run(async () =>
            {
                try
                {
                    var model = new BindingEmailModel(email, code);
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    string json = JsonConvert.SerializeObject(model, settings);

                    using (HtttpWebClient client = new HtttpWebClient())
                    {
                        if (client.Post(BindingEmail_URL, json, out var result, out var ex) && IsResultOK(result)
                            && JObject.Parse(result)["succ"].ToString().ToLower() == "true")
                        {
                            return true;
                        }

                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// 校验邮箱验证码
        /// </summary>
        public static Task<bool> CheckCodeAsync(string email, string code)
        {
            // Checks an email code without binding. It reuses BindingEmailModel, so it sends the
            // same body as BindingEmailAsync but to the check endpoint.
            return Task.Run(async () =>
            {
                try
                {
                    var model = new BindingEmailModel(email, code);
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    string json = JsonConvert.SerializeObject(model, settings);

                    using (HtttpWebClient client = new HtttpWebClient())
                    {
                        if (client.Post(CheckCode_URL, json, out var result, out var ex) && IsResultOK(result)
                            && JObject.Parse(result)["succ"].ToString().ToLower() == "true")
                        {
                            return true;
                        }

                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            });
        }
        #endregion

        #region 获取验证码
        /// <summary>
        /// 获取短信验证码
        /// </summary>
        public static Task<bool> GetSecurityCodeAsync(string Mobile)
        {
            // Requests an SMS code for the given number. There is no try/catch, so a network error
            // or a non-JSON reply faults the returned task instead of giving false.
            return Task.Run(async () =>
            {
                var model = new LantanexGetSecurityCode(Mobile);
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                string json = JsonConvert.SerializeObject(model, settings);

                using (HttpClient client = new System.Net.Http.HttpClient())
                {
                    // The HTTP status is not checked. Success depends only on the reply body
                    // passing IsResultOK.
                    HttpResponseMessage content = await client.PostAsync(GetSecurityCodeUrl, new StringContent(json));
                    string result = await content.Content.ReadAsStringAsync();

                    if (IsResultOK(result))
                    {
                        return true;
                    }
                }

                return false;
            });
        }
        /// <summary>
        /// Syncs the user's phone using the SMS code from GetSecurityCodeAsync. On success, Message
        /// holds the raw reply text for the caller to parse. On failure, Message stays null.
        /// </summary>
        public static Task<PhoneBindingMessage> SyncUserInfoUrlAsync(string Mobile, string SecurityCode)
        {
            return Task.Run(async () =>
            {
                var model = new LantanexSyncUserInfo(Mobile, SecurityCode);
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                string json = JsonConvert.SerializeObject(model, settings);

                using (HttpClient client = new System.Net.Http.HttpClient())
                {
                    HttpResponseMessage content = await client.PostAsync(SyncUserInfoUrl, new StringContent(json));
                    string result = await content.Content.ReadAsStringAsync();

                    if (IsResultOK(result))
                    {
                        return new PhoneBindingMessage() { IsSuccess = true, Message = result };
                    }

                }

                return new PhoneBindingMessage() { IsSuccess = false };
            });
        }


        /// <summary>
        /// Asks whether the user has a signing record. It runs on the caller's context rather than
        /// through Task.Run, and exceptions reach the awaiting caller.
        /// </summary>
        public static async Task<bool> QueryUserRecordSigning()
        {
            var model = new QueryUserRecordSigningModel();
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string json = JsonConvert.SerializeObject(model, settings);

            using (HttpClient client = new System.Net.Http.HttpClient())
            {
                HttpResponseMessage content = await client.PostAsync(QueryUserRecordSigningUrl, new StringContent(json));
                string result = await content.Content.ReadAsStringAsync();

                if (IsResultOK(result))
                {
                    JObject jObject = JObject.Parse(result);
                    // The test looks at the re-serialized reply text. Any occurrence of "data", as
                    // a key or inside a value, counts as present. True means an accepted reply
                    // with no "data" text at all.
                    if (!jObject.ToString().Contains("data"))
                    {
                        return true;
                    }
                    return false;
                }

            }

            return false;
        }

        /// <summary>
        /// Requests the first-payment signature for an Alipay subscription and returns
        /// data.signOrQrCode as text. It returns an empty string when the post fails, the reply is
        /// rejected, or the expected nodes are missing.
        /// </summary>
        public static Task<string> GetSubscriptionQRCodeBase64(AlipaySigningConfigModel alipaySigningConfigModel)
        {
            return Task.Run(async () =>
            {
                try
                {
                    // The request model is built from the caller's signing configuration by
                    // AlipaySigningModel.GetAlipaySigningModel.
                    var model = AlipaySigningModel.GetAlipaySigningModel(alipaySigningConfigModel);
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    string json = JsonConvert.SerializeObject(model, settings);

                    using (HtttpWebClient client = new HtttpWebClient())
                    {
                        if (client.Post(GetSignature_URL, json, out var result, out var ex) && IsResultOK(result))
                        {
                            JObject jObject = JObject.Parse(result);
                            string data = jObject["data"]["signOrQrCode"].ToString();
                            await Console.Out.WriteLineAsync(data);
                            return data;
                        }

                        return "";
                    }
                }
                catch
                {
                    return "";
                }
            });
        }

        /// <summary>
        /// 判断结果是否成功
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private static bool IsResultOK(string result)
        {
            // Null, empty or whitespace-only replies are rejected before parsing. Non-JSON text
            // makes JObject.Parse throw instead of returning false.
            if (string.IsNullOrWhiteSpace(result))
            {
                return false;
            }

            JObject jObject = JObject.Parse(result);
            // If the reply has a top-level "succ" key, that flag decides the result. If not, the
            // reply counts as successful. For example, {"succ":false} gives false and
            // {"msg":"ok"} gives true.
            return jObject["succ"] != null ? Convert.ToBoolean(jObject["succ"]) : true;
        }

        /// <summary>
        /// Result of SyncUserInfoUrlAsync. IsSuccess is the IsResultOK verdict, and Message holds
        /// the raw reply text only when IsSuccess is true.
        /// </summary>
        public class PhoneBindingMessage
        {
            public bool IsSuccess;
            public string Message;
        }
        #endregion
    }
}
