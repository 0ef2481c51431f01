using System;
using System.Runtime.InteropServices;
using SdkOrderRequest = SDK360Pay.Native.OderRequest;

namespace SDK360Pay.Models
{
    public class Sdk360OrderRequest
    {
        string _userId;

        /// <summary>
        /// 厂商侧订单Id
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 订单金额（货币单位为分"￥1 = 100分"），有效范围最低1分，需大于0
        /// </summary>
        public uint Amount { get; set; }

        /// <summary>
        /// 下单时间 1690210106
        /// </summary>
        public long OrderCreateTime { get; set; }

        /// <summary>
        /// 最大长度不超过39（原生字段共40个字符，含结尾的0）
        /// </summary>
        public string UserId {
            get { return _userId; }
            set
            {
                // Null is allowed, since the null-conditional makes the comparison false. Over 39
                // characters throws, since the native field holds 39 characters plus the terminator.
                if (value?.Length > 39)
                {
                    throw new ArgumentOutOfRangeException(nameof(UserId), "UserId maximum length cannot exceed 39.");
                }
                _userId = value;
            }
        }

        /// <summary>
        /// 产品Id
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// 产品描述
        /// </summary>
        public string ProductDescription { get; set; }

        /// <summary>
        /// 附加描述
        /// </summary>
        public string Attach { get; set; }

        /// <summary>
        /// 扣费方式【暂时无需理会】
        /// 0.单次支付 1.自动续款 2.预约扣费(建议2026年6月前仅支持1) 3.周期扣费 4.预约续期(建议2026年6月前仅支持1) 5.周期续期
        /// 例如:合约1.每隔一个月自动续费25元 该字段传 1 2.一次性支付购买一年会员15元 该字段传 0
        /// </summary>
        public uint DeductionType { get; set; }

        /// <summary>
        /// （暂时无需理会）合约购买时首次扣费金额，扣费为固定金额
        /// 合约周期购买的首次扣款金额，单位分。周期扣费/周期续期(类型3、5)时必填；自动续款/预约续款/预约扣费(类型 1/2/4)时可不填传 0；
        /// 该金额必须要求在周期的扣款额度范围内（后续自动扣款金额由周期限制及上月订单金额计算得出，故无需填写，详见文档 2.8节）
        /// </summary>
        public uint DeductionAmount { get; set; }

        /// <summary>
        /// （暂时无需理会）合约购买周期，自动续款/预约续款/预约扣费(类型 1/2/4)时必填。
        /// 周期单位为月。周期月份数取值范围为1-12，
        /// 用于限制根据上个月账单计算得到的后续自动续款金额。
        /// 如周期为2月，指当上月账单金额为0.1~9元时 第 2 月扣款 10 元，上月账单金额为 10.1~19 元时 2 月扣款 20 元，以此类推。
        /// 示例:合约购买周期 1 个月,扣费类型 1,合约1.每隔一个月自动续费25元 ：第一月15元 第二月20元 第三月25元
        /// </summary>
        public uint DeductionPeriod { get; set; }

        /// <summary>
        /// （暂时无需理会）	合约首次扣费时间，周期扣费/周期续期(类型3、5)时必填；自动续款/预约续款/预约扣费 
        /// (类型 1/2/4)时不用，不填会默认为合约当前下单时间；该时间必须大于当前下单时间。
        /// </summary>
        public long FirstDeductionTime { get; set; }

        /// <summary>
        /// （暂时无需理会）订约成功及后续代扣款成功的通知地址(不支持 Https 协议)
        /// 将合约代扣款的订单状态变更（发起方为 360）后通知厂商侧，其他同「统一报价与支付」(CreateQrcodeOrder)，厂商处理完业务逻辑后返回结果如下：
        /// {"errno":0 ,"msg":"ok","data":{}}
        /// </summary>
        public string ContractNotify { get; set; }


        /// <summary>
        /// Reads from the native request struct. A UserId longer than 39 characters cannot come
        /// from it, so the setter check never throws here.
        /// </summary>
        internal void CopyFromOderRequest(SdkOrderRequest oderRequest)
        {
            Amount = oderRequest.dwAmount;
            DeductionAmount = oderRequest.dwDeductionAmount;
            Attach = oderRequest.wszAttach;
            DeductionPeriod = oderRequest.dwDeductionPeriod;
            DeductionType = oderRequest.dwDeductionType;
            FirstDeductionTime = oderRequest.tFirstDeductionTime;
            OrderCreateTime = oderRequest.tOrderCreateTime;
            ContractNotify = oderRequest.wszContractNotify;
            OrderId = oderRequest.wszOrderId;
            ProductDescription = oderRequest.wszProductDescription;
            ProductId= oderRequest.wszProductId;
            UserId = oderRequest.wszUserId;
        }

        /// <summary>
        /// Each string is copied into a fixed-size buffer: OrderId, UserId and ProductId at 40
        /// characters, description 400, attach 128, notify address 1024. Longer values are cut off.
        /// </summary>
        internal SdkOrderRequest ToOderRequest()
        {
            var oderRequest = new SdkOrderRequest
            {
                dwSize = (uint)Marshal.SizeOf(typeof(SdkOrderRequest)),
                dwAmount = Amount,
                dwDeductionAmount = DeductionAmount,
                wszAttach = Attach,
                dwDeductionPeriod = DeductionPeriod,
                dwDeductionType = DeductionType,
                tFirstDeductionTime = FirstDeductionTime,
                tOrderCreateTime = OrderCreateTime,
                wszContractNotify = ContractNotify,
                wszOrderId = OrderId,
                wszProductDescription = ProductDescription,
                wszProductId = ProductId,
                wszUserId = UserId
            };
            return oderRequest;
        }
    }
}
