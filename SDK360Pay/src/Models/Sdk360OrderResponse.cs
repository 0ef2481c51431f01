/*
 * Carries the result of one order request: its ticket, error code, message, QR link, amount and
 * expiry. Values are copied field by field from the native OderResponse, which either the
 * synchronous pay call fills or the async result callback passes in. ToOderResponse builds the
 * reverse.
 */
using System.Runtime.InteropServices;
using SdkOrderResponse = SDK360Pay.Native.OderResponse;

namespace SDK360Pay.Models
{
    public class Sdk360OrderResponse
    {
        /// <summary>
        /// 此次下单唯一Id
        /// </summary>
        public uint Ticket { get; set; }

        /// <summary>
        /// 下单结果0：成功 1：获取QR地址失败 -1：参数核验失败 -5：EnvInfo未初始化 -10：网络异常 -20：请求超时 -100：未定义错误
        /// </summary>
        public uint Errno { get; set; }

        /// <summary>
        /// 结果信息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 支付二维码链接
        /// </summary>
        public string QrCode { get; set; }

        /// <summary>
        /// 订单金额
        /// </summary>
        public uint Amount { get; set; }

        /// <summary>
        /// 二维码超时时间
        /// </summary>
        public long ExpireTime { get; set; }

        /// <summary>
        /// 二维码有效时长
        /// </summary>
        public uint Live { get; set; }

        /// <summary>
        /// Copies each native field one to one with no checks or conversions, so an empty native
        /// buffer simply yields whatever string the marshaller produced for it.
        /// </summary>
        internal void CopyFromOderResponse(SdkOrderResponse oderResponse)
        {
            Amount = oderResponse.dwAmount;
            Live = oderResponse.dwLive;
            Ticket = oderResponse.dwTicket;
            Errno = oderResponse.nErrno;
            ExpireTime = oderResponse.tExpireTime;
            Msg = oderResponse.wszMsg;
            QrCode = oderResponse.wszQrCode;
        }

        /// <summary>
        /// dwSize is computed with Marshal.SizeOf, so it reflects the default packing and the fixed
        /// 128- and 2048-character Unicode buffers of OderResponse rather than the managed object's
        /// size.
        /// </summary>
        internal SdkOrderResponse ToOderResponse()
        {
            var oderResponse = new SdkOrderResponse
            {
                dwSize = (uint)Marshal.SizeOf(typeof(SdkOrderResponse)),
                dwAmount = Amount,
                dwLive = Live,
                dwTicket = Ticket,
                nErrno = Errno,
                tExpireTime = ExpireTime,
                wszMsg = Msg,
                wszQrCode = QrCode
            };
            return oderResponse;
        }
    }
}
