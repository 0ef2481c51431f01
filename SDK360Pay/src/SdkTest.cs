/*
 * Shows an integration end to end. It subscribes a status handler, initializes the SDK, builds a
 * one-fen order, places it synchronously, and prints either the QR link or the error. The handler
 * logs each status it receives. It sets Handled on Success, which makes the helper cancel that
 * order and drop it, so no further events arrive for it.
 */
using SDK360Pay.Models;
using System;

namespace SDK360Pay
{
    /// <summary>
    /// 集成示例
    /// </summary>
    public class SdkTest
    {
        public static void Do()
        {
            // Removing the handler before adding it keeps repeated Do calls from attaching it
            // twice.
            Sdk360PayHelper.PayStatusChanged -= Sdk360PayHelper_PayStatusChanged;
            Sdk360PayHelper.PayStatusChanged += Sdk360PayHelper_PayStatusChanged;

            //步骤一：初始化sdk
            //1、参数：应用Id，应用QQ号，可填0
            //2、注意：初始化无需重复调用
            bool isOk = Sdk360PayHelper.Init(new Sdk360Env() { AppId = "YOUR_APP_ID", Qid = 0 });
            // Without a successful init no order is placed.
            if (!isOk)
            {
                Console.WriteLine("sdk初始化失败");
                return;
            }

            //步骤二：创建订单
            //1、初始化订单请求
            var orderRequest = new Sdk360OrderRequest
            {
                //订单是厂商自己生成，保证在厂商侧的唯一性
                OrderId = DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(1000, 9999),
                //订单金额（货币单位为分"￥1 = 100分"），有效范围最低1分，需大于0 最多100000000
                Amount = 1,
                OrderCreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                //厂商侧唯一，可填openId、手机号、账户Id、360订阅通订单等
                UserId = "100000",
                //厂商侧唯一，厂商侧商品Id
                ProductId = "12",
                ProductDescription = "超级会员",
            };

            //2、调用sdk创建订单
            var orderResponse = Sdk360PayHelper.CreateQrcodeOrder(orderRequest);

            //3、处理创建订单的结果
            if (orderResponse.Errno == 0)
            {
                // Errno 0 means the order was created and QrCode holds the payment link.
                Console.WriteLine("支付二维码：" + orderResponse.QrCode);
            }
            else
            {
                // Prints the native error code with the message the SDK returned for it.
                Console.WriteLine($"创建订单失败：{orderResponse.Errno} - {orderResponse.Msg}");
            }
        }

        /// <summary>
        /// 支付状态变更响应
        /// </summary>
        /// <param name="e"></param>
        private static void Sdk360PayHelper_PayStatusChanged(Sdk360PayStatusChangedEventArgs e)
        {
            //任一支付状态为
            //1、支付成功-待通知厂商
            if (e.PayStatus == Sdk360PayStatus.PaidBeforeNotify)
            {
                // OrderContext is the object stored when the order was created, so OrderRequest
                // here is the same instance that was passed to CreateQrcodeOrder.
                Console.WriteLine("支付成功-待通知厂商-" + e.OrderContext.OrderRequest.OrderId);
            }
            //2、支付成功并且厂商也已经通知成功:支付成功-等待权益到账
            else if (e.PayStatus == Sdk360PayStatus.PaidAfterNotify)
            {
                Console.WriteLine("支付成功-等待权益到账-" + e.OrderContext.OrderRequest.OrderId);
            }
            //3、支付成功并且厂商也已经通知成功并且360处理成功:支付成功-权益已到账
            else if (e.PayStatus == Sdk360PayStatus.Success)
            {
                // Success is the final paid state in this handler, so it is the point where the
                // handler marks the order handled.
                Console.WriteLine("支付成功-权益已到账-" + e.OrderContext.OrderRequest.OrderId);
                //已处理，不再触发后续事件
                e.Handled = true;
            }
            else
            {
                // Other statuses, such as WaitPay, Refund or CancelOrExpired, print the enum name;
                // a value outside the enum prints as its number.
                Console.WriteLine($"{e.PayStatus}");
            }
        }
    }
}
