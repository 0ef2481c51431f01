/*
 * Stand-in for TorlaVex.Payment.PaymentManager (TorlaVex library), a billing service that is not
 * rebuilt. It answers unpaid: a trade it opens never turns paid (only test code may set it paid).
 * The privileges it sells are in its own data file, privileges.json beside the assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TorlaVex.Common.Enums;
using TorlaVex.Payment.Model;

namespace TorlaVex.Payment
{
    public class PaymentManager
    {
        public static PaymentManager Instance { get; } = new PaymentManager();

        /// <summary>
        /// Takes the app's payment credentials and version; the stand-in needs none of them.
        /// </summary>
        public static void Initialize(params string[] settings)
        {
        }

        /// <summary>
        /// Opens a trade for the privilege and answers its QR code text; null without a signed-in user.
        /// </summary>
        public Task<QRcodeModel> BuyPrivileges(PrivilegeItem privilege, string userId, string token, AccountCategory category,
            DataServicesPlatform platform, DateTime installTime, DateTime updateTime)
        {
            if (privilege == null || string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(token)) return Task.FromResult<QRcodeModel>(null);
            var tradeNo = DateTime.Now.ToString("yyyyMMddHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 8);
            return Task.FromResult(new QRcodeModel
            {
                TradeNo = tradeNo,
                QRcode = $"torlavex-stub://pay?trade_no={tradeNo}&function_id={privilege.FunctionId}&amount={privilege.DiscountPrice}" +
                         $"&unit={privilege.Unit}&channel={category}&platform={platform}&user={userId}"
            });
        }

        /// <summary>
        /// The privileges of the data file with those function ids.
        /// </summary>
        public Task<PrivilegeItem[]> GetPrivileges(string[] functionIds)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(PaymentManager).Assembly.Location), "privileges.json");
            var items = File.Exists(path) ? JsonConvert.DeserializeObject<PrivilegeItem[]>(File.ReadAllText(path)) : new PrivilegeItem[0];
            return Task.FromResult(items.Where(p => functionIds.Contains(p.FunctionId)).ToArray());
        }
    }
}
