/*
 * Holds the app id and Qid that native SDK initialization needs, and converts them to and from the
 * sequentially laid out native EnvInfo struct that SDK360_Init takes.
 */
using System.Runtime.InteropServices;
using SdkEnvInfo = SDK360Pay.Native.EnvInfo;

namespace SDK360Pay.Models
{
    public class Sdk360Env
    {
        /// <summary>
        /// 应用Id。如有问题请联系360小店客服
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// QQ账号，可以有效减少漏单风险；QQ未知可填0
        /// </summary>
        public ulong Qid { get; set; }

        internal void CopyFromEnvInfo(SdkEnvInfo envInfo)
        {
            AppId = envInfo.wszAppId;
            Qid = envInfo.u64Qid;
        }

        internal SdkEnvInfo ToEnvInfo()
        {
            // dwSize is the marshalled size, not the managed one: with Pack = 1 that is 4 + 128 ×
            // 2 + 8 = 268 bytes.
            var envInfo = new SdkEnvInfo
            {
                dwSize = (uint)Marshal.SizeOf(typeof(SdkEnvInfo)),
                wszAppId = AppId,
                u64Qid = Qid
            };
            return envInfo;
        }
    }
}
