using System;

namespace SDK360Pay
{
    /// <summary>
    /// Values must match the integer channel codes the native status callback reports.
    /// </summary>
    public enum Sdk360PayChannel
    {
        Wx = 1,

        Ali = 2
    }

    /// <summary>
    /// The numbers are the raw status codes from the SDK callback and are cast directly, so they
    /// must not be renumbered. Unlisted codes still cast through as unnamed values.
    /// </summary>
    public enum Sdk360PayStatus
    {
        /// <summary>
        /// 等待支付
        /// </summary>
        WaitPay = 10,

        /// <summary>
        /// 支付成功-待通知厂商
        /// </summary>
        PaidBeforeNotify = 20,

        /// <summary>
        /// 支付成功-等待权益到账
        /// </summary>
        PaidAfterNotify = 30,

        /// <summary>
        /// 退款
        /// </summary>
        Refund = 40,

        /// <summary>
        /// 支付成功-权益已到账
        /// </summary>
        Success = 50,

        /// <summary>
        /// 取消或过期-厂商取消支付流程
        /// </summary>
        CancelOrExpired = 60,

        /// <summary>
        /// 订单关闭
        /// </summary>
        Closed = 70
    }

    /// <summary>
    /// Takes only the event args, with no sender, because the event is raised from a static class.
    /// </summary>
    public delegate void Sdk360PayStatusChangedHandler(Sdk360PayStatusChangedEventArgs e);

    /// <summary>
    /// 支付状态变更事件实参
    /// </summary>
    public class Sdk360PayStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 订单上下文
        /// </summary>
        public Sdk360OrderContext OrderContext { get; internal set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        public Sdk360PayStatus PayStatus { get; internal set; }

        /// <summary>
        /// 支付渠道 1 微信 2支付宝
        /// </summary>
        public Sdk360PayChannel PayChannel { get; internal set; }

        /// <summary>
        /// 处理此次支付状态。如果设为true，则sdk后续不会再触发本事件，而是调用<see cref="Sdk360PayHelper.CancelPay(uint)"/>进行订单清理.
        /// </summary>
        public bool Handled { get; set; } = false;
    }
}
