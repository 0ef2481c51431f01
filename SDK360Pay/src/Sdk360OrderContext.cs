using SDK360Pay.Models;

namespace SDK360Pay
{
    /// <summary>
    /// 表示一个订单的组合性对象。
    /// 该对象可通过<see cref="Sdk360PayHelper.PayStatusChanged"/>事件中的<see cref="Sdk360PayStatusChangedEventArgs.OrderContext"/>属性获得
    /// </summary>
    public class Sdk360OrderContext
    {
        /// <summary>
        /// 订单请求
        /// </summary>
        public Sdk360OrderRequest OrderRequest { get; internal set; }

        /// <summary>
        /// 订单响应
        /// </summary>
        public Sdk360OrderResponse OrderResponse { get; internal set; }
    }
}
