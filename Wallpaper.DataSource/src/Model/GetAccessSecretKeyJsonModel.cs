/*
 * Builds a signed request body. The constructor stores the package name, key and salt, then
 * generates a nonce, a Unix timestamp and an upper-case MD5 sign over them. Salt is marked
 * JsonIgnore, so only the sign derived from it is serialized.
 */
using System;
using System.Text;

namespace Wallpaper.DataSource.Model
{
    public class GetAccessSecretKeyJsonModel
    {
        public static GetAccessSecretKeyJsonModel GetStandardModel(string ossKey, string packName,string salt)
        {
            return new GetAccessSecretKeyJsonModel(ossKey, packName,salt);
        }
        public GetAccessSecretKeyJsonModel(string ossKey, string packName,string salt)
        {
            packageName = packName;
            this.ossKey = ossKey;
            this.salt = salt;
            // Order matters: GetSign reads noncestr, timestamp and salt, so all three are set
            // before sign is computed.
            noncestr = this.GetNoncestr();
            timestamp = this.GetTimeStamp();
            sign = this.GetSign();
        }
        public string noncestr { get; set; }
        public string timestamp { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string salt { get; set; }
        /// <summary>
        /// 应用程序ID
        /// </summary>
        public string packageName { get; set; }
        /// <summary>
        /// 签名值
        /// </summary>
        public string sign { get; set; }
        public string ossKey { get; set; }


        public string GetSign()
        {
            // Hashes a string such as "noncestr=<32 hex>&timestamp=1700000000&key=<salt>" and
            // upper-cases the hex digest.
            return GetMD5WithString($"noncestr={noncestr}&timestamp={timestamp}&key={salt}").ToUpper();
        }

        /// <summary>
        /// A Guid with its hyphens removed is exactly 32 hex characters, so Substring keeps all of
        /// it.
        /// </summary>
        public string GetNoncestr() => Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);


        public string GetMD5WithString(string source)
        {
            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(source), 0, Encoding.UTF8.GetBytes(source).Length);
            md5.Clear();
            string result = "";
            for (int i = 0; i < data.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, e.g. 10 gives "a", padded to "0a";
                // 16 bytes give 32 characters.
                result += Convert.ToString(data[i], 16).PadLeft(2, '0');
            }
            return result.PadLeft(32, '0');
        }

        /// <summary>
        /// 取得天机时间戳
        /// </summary>
        /// <returns></returns>
        public string GetTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Convert.ToInt64 rounds the fractional seconds to the nearest whole second.
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }
    }
}
