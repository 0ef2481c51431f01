using System.Runtime.InteropServices;

namespace SDK360Pay.Native
{
    /// <summary>
    /// The field order and Pack=1 must match the native header exactly, because the SDK reads raw
    /// memory through the ref parameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    struct EnvInfo
    {
        /// <summary>
        /// 结构体大小
        /// </summary>
        public uint dwSize;

        /// <summary>
        /// 应用 ID，必填，必须传有效数据
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszAppId;

        /// <summary>
        /// 下单者 QQ 号，选填，360 账户体系的真实 QQ 号
        /// </summary>
        public ulong u64Qid;
    }

    /// <summary>
    /// Pack=1 means there is no padding between the uint and long fields. Adding, removing or
    /// reordering a field changes dwSize and the offsets the SDK expects.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode,Pack = 1)]
    struct OderRequest
    {
        /// <summary>
        /// 结构体大小
        /// </summary>
        public uint dwSize;

        /// <summary>
        /// 下单平台方订单 ID，后续过程中有任何问题，厂商均可依此进行排查，优先确认此 ID 在厂商侧的生成规则是否符合唯一性
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string wszOrderId;

        /// <summary>
        /// 订单金额，SDK 目前只支持单品下单，也就是无需计算总价，只需单价传入 SDK 即可
        /// </summary>
        public uint dwAmount;
        /// <summary>
        ///  时间戳，eg：1690210106 
        /// </summary>
        public long tOrderCreateTime;

        /// <summary>
        /// 下单用户唯一标识，会做用户安全性校验
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string wszUserId;

        /// <summary>
        /// 下单商品唯一标识，后续经常会用到的一个筛选维度
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string wszProductId;

        /// <summary>
        /// 商品描述
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 400)]
        public string wszProductDescription;

        /// <summary>
        /// 透给厂商的附加信息，后续厂商可根据该字段对用户及订单做定制化处理
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszAttach;

        /// <summary>
        /// 合约类型 0：单次支付 1：自动续款 2：预约扣费(建议2026年6月前仅支持1) 3：周期扣费 4：预约续期(建议2026年6月前仅支持1) 5：周期续期
        /// 【合约说明】设置wszContractNotify、dwDeductionPeriod、dwDeductionAmount
        /// 【随时取消】自动续款:设置wszContractNotify
        /// 【周期内取消】周期扣费:设置wszContractNotify、dwDeductionPeriod、dwDeductionAmount
        /// 【预约自动续款】第一次支付:1.预约扣费 第二次支付:2.预约续期 第N次支付 2.预约续期
        /// 【预约周期扣费】第一次支付:3.周期扣费 第二次支付:4.周期续期 第N次支付 4.周期续期
        /// </summary>
        public uint dwDeductionType;

        /// <summary>
        /// 合约付款首次金额,最小金额
        /// 周期扣费/周期续期(类型3、5)时必填；自动续款/预约续款/预约扣费(类型1/2/4)时可不填传0；
        /// 该金额必须要求在周期的扣款额度范围内(后续自动扣款金额由周期限制及上月订单金额计算得出,故无需填写)
        /// </summary>
        public uint dwDeductionAmount;

        /// <summary>
        /// 最大金额1-12个月
        /// 合约购买周期自动续款、由预约扣费或周期扣费发起的预约续期时必填;
        /// 周期单位为月。周期月份数取值范围为1-12,
        /// 用于限制预约续期/自动续期的合约。根据上个月账单计算得到的后续自动续款金额。
        /// 例如合约月份为2月，扣费金额/周期续期的金额等于上个月账单区间对应的订单金额。
        /// 1月份账单为0.1~9元，第二月扣款10元；
        /// 1月份账单为10.1~19元，第二月扣款20元；
        /// 1月份为0元，则第二月固定扣款10元。
        /// </summary>
        public uint dwDeductionPeriod;

        /// <summary>
        /// 首次续费时间(用于预约合约)
        /// 周期扣费/周期续期(类型3、5)时必填;自动续款/预约续款/预约扣费(类型1/2/4)时不用，不填会默认为合约当前下单时间;
        /// 该时间必须大于当前下单时间
        /// </summary>
        public long tFirstDeductionTime;

        /// <summary>
        /// 订约成功及后续代扣款成功的通知地址(不支持https协议)
        /// 即将合约信息效状态发生变更的通知
        /// {"errno":0 ,"msg":"ok","data":{}}
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string wszContractNotify;
    }

    /// <summary>
    /// Unlike the other two structs, this one has no Pack=1, so the default alignment pads the
    /// fields before each long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct OderResponse
    {
        /// <summary>
        /// 结构体大小
        /// </summary>
        public uint dwSize;
        /// <summary>
        /// 此次下单唯一 ID
        /// </summary>
        public uint dwTicket;

        /// <summary>
        /// 下单结果 0：成功 1：获取 QR 地址失败 -1：参数核验失败 -5：EnvInfo 未初始化 -10：网络异常 -20：请求超时 -100：未定义错误
        /// </summary>
        public uint nErrno;

        /// <summary>
        /// 结果信息（成功、失败原因、具体状态信息等，均会使用该字段向厂商做信息披露）
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszMsg;

        /// <summary>
        /// 支付二维码链接
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string wszQrCode;

        /// <summary>
        /// 订单金额
        /// </summary>
        public uint dwAmount;

        /// <summary>
        /// 二维码超时时间
        /// </summary>
        public long tExpireTime;

        /// <summary>
        /// 二维码有效时长
        /// </summary>
        public uint dwLive;
    };


    /// <summary>
    ///  接口调用状态回调函数
    /// </summary>
    /// <param name="dwTicket">下单票据标识</param>
    /// <param name="iOderStatus">支付状态</param>
    /// <param name="iPayChanel">支付渠道 1 微信 2 支付宝</param>
    delegate void SDK360_PAYSTATUS_CALLBACK(uint dwTicket, int iOderStatus, int iPayChanel);

    /// <summary>
    /// The response is passed by ref from native memory and must be copied before the callback
    /// returns.
    /// </summary>
    delegate void SDK360_ORDERRESULT_CALLBACK(uint dwTicket, ref OderResponse fpOderResponse);


    /// <summary>
    /// DLL paths are relative, so they are resolved through the normal DLL search order, not from
    /// this assembly's location.
    /// </summary>
    static class SDK360x64
    {
        const string SDKFileName = @"Sdk_360\x64\360Lysdk64.dll";

        /// <summary>
        /// 初始化SDK，SDK全局接口；若SDK相关变量为空或超长均返回非0，数据会做截断处理，请谨慎处理；应用启动时需调用本接口，同时发起下单请求后无需再次调用
        /// </summary>
        /// <param name="pEnvInfo">ENV相关信息，厂商提供</param>
        /// <returns></returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_Init")]
        public static extern int SDK360_Init(ref EnvInfo pEnvInfo);

        /// <summary>
        /// 反初始化SDK，SDK全局接口；应用退出时调用，如果下单后不想继续接收回调状态，可以不调用本接口进行反初始化操作
        /// </summary>
        /// <returns></returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_UnInit")]
        public static extern int SDK360_UnInit();

        /// <summary>
        /// 360支付订单统一同步报价与支付接口；本API纯同步，请保证调用线程不是界面线程；下单后可通过回调接口获取订单状态变化
        /// </summary>
        /// <param name="fpOrderRequest">报价请求必要字段，如渠道价格、产品相关信息</param>
        /// <param name="fpOrderResponse">SDK返回报价结果相关信息，如报价状态，二维码</param>
        /// <param name="fnPayStatusCallBack">回调函数地址，发起报价时填充该字段，后续可实时接受报价状态变化</param>
        /// <returns></returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_Pay")]
        public static extern uint SDK360_Pay(ref OderRequest fpOrderRequest, ref OderResponse fpOrderResponse, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallBack);

        /// <summary>
        /// Asynchronous version of SDK360_Pay: the order result arrives through
        /// fnOrderResultCallback instead of an out struct.
        /// </summary>
        [DllImport(SDKFileName, EntryPoint = "SDK360_AsyncPay")]
        public static extern uint SDK360_AsyncPay(ref OderRequest fpOrderRequest, SDK360_ORDERRESULT_CALLBACK fnOrderResultCallback, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallback);

        /// <summary>
        /// 360支付订单统一撤销接口；建议在支付状态回调中使用，确保下单成功和失败均有收到回调后再调用
        /// </summary>
        /// <param name="dwTicket"></param>
        /// <returns></returns>
        [DllImport(SDKFileName, EntryPoint = "SDK360_CancelPay")]
        public static extern int SDK360_CancelPay(uint dwTicket);
    }

    /// <summary>
    /// Must declare the same entry points and signatures as SDK360x64, because the wrapper calls
    /// both interchangeably.
    /// </summary>
    static class SDK360x86
    {
        const string SDKFileName = @"Sdk_360\x86\360Lysdk.dll";
        [DllImport(SDKFileName, EntryPoint = "SDK360_Init")]
        public static extern int SDK360_Init(ref EnvInfo pEnvInfo);

        [DllImport(SDKFileName, EntryPoint = "SDK360_UnInit")]
        public static extern int SDK360_UnInit();

        [DllImport(SDKFileName, EntryPoint = "SDK360_Pay")]
        public static extern uint SDK360_Pay(ref OderRequest fpOrderRequest, ref OderResponse fpOrderResponse, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallBack);

        [DllImport(SDKFileName, EntryPoint = "SDK360_AsyncPay")]
        public static extern uint SDK360_AsyncPay(ref OderRequest fpOrderRequest, SDK360_ORDERRESULT_CALLBACK fnOrderResultCallback, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallback);

        [DllImport(SDKFileName, EntryPoint = "SDK360_CancelPay")]
        public static extern int SDK360_CancelPay(uint dwTicket);
    }
}
