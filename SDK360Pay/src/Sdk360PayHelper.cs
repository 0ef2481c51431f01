/*
 * Wraps the native SDK lifecycle and order flow behind static methods. Creating an order,
 * synchronously or asynchronously, converts the request, calls the wrapper, and records a
 * Sdk360OrderContext under the order's ticket. The native status callback looks that ticket up,
 * raises PayStatusChanged, and cancels and forgets the order when a handler sets Handled. The
 * s_IsInit flag, the concurrent order table and one static status delegate are shared by all
 * calls.
 */
using SDK360Pay.Models;
using SDK360Pay.Native;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SDK360Pay
{
    public static class Sdk360PayHelper
    {

        public static bool Init(Sdk360Env envInfo)
        {
            // Once an init has succeeded, further calls return true without calling native init
            // again. A failed init leaves the flag false, so a later call retries.
            if (s_IsInit) { return true; }
            s_IsInit = SDK360Wrapper.SDK360_Init(envInfo.ToEnvInfo()) == 0;
            return s_IsInit;
        }

        public static Task<bool> InitAsync(Sdk360Env envInfo)
        {
            // Runs the blocking native init on the thread pool.
            return Task.Run(() => { return Init(envInfo); });
        }

        public static bool Uninit()
        {
            // Local state is cleared before the native uninit, so even on a non-zero result the
            // next Init calls native init again, and old tickets no longer raise events.
            s_IsInit = false;
            s_r_Orders.Clear();
            return SDK360Wrapper.SDK360_UnInit() == 0;
        }

        public static Sdk360OrderResponse CreateQrcodeOrder(Sdk360OrderRequest orderRequest)
        {
            OderResponse oderResponse = default(OderResponse);
            // The synchronous call fills oderResponse in place; its return value, not the
            // response's dwTicket, becomes the table key.
            uint ticket = SDK360Wrapper.SDK360_Pay(orderRequest.ToOderRequest(), ref oderResponse, s_r_PayStatusCallback);
            var orderResponse = new Sdk360OrderResponse();
            orderResponse.CopyFromOderResponse(oderResponse);
            // The indexer overwrites any context already stored under the same ticket.
            s_r_Orders[ticket] = new Sdk360OrderContext { OrderRequest = orderRequest, OrderResponse = orderResponse };
            return orderResponse;
        }

        public static Task<Sdk360OrderResponse> CreateQrcodeOrderAsync(Sdk360OrderRequest orderRequest)
        {
            // The task completes only from the native result callback; if that callback never
            // runs, the task never completes.
            TaskCompletionSource<Sdk360OrderResponse> tcs = new TaskCompletionSource<Sdk360OrderResponse>();

            GCHandle callback_handle = default(GCHandle);
            // Stores the context under the response's dwTicket. Exceptions inside are swallowed so
            // that none reach native code.
            SDK360_ORDERRESULT_CALLBACK callback = (uint dwTicket, ref OderResponse fpOderResponse) =>
            {
                try
                {
                    var orderResponse = new Sdk360OrderResponse();
                    orderResponse.CopyFromOderResponse(fpOderResponse);
                    s_r_Orders[fpOderResponse.dwTicket] = new Sdk360OrderContext { OrderRequest = orderRequest, OrderResponse = orderResponse };
                    tcs.SetResult(orderResponse);
                }
                catch
                {

                }
                finally
                {
                    callback_handle.Free(); //释放资源            
                }
            };
            // Pins the lambda delegate as reachable after this method returns, so the collector
            // cannot reclaim it while native code holds its pointer. It is freed when the callback
            // runs or when the native call throws.
            callback_handle = GCHandle.Alloc(callback); //设置指向回调函数的内存不被GC自动回收

            try
            {
                // The AsyncPay return value is ignored; the ticket comes from the callback's
                // response instead.
                SDK360Wrapper.SDK360_AsyncPay(orderRequest.ToOderRequest(), callback, s_r_PayStatusCallback);
            }
            catch
            {
                callback_handle.Free(); //释放资源     
                throw;
            }
            return tcs.Task;
        }

        /// <summary>
        /// Cancels natively, then drops the context so later status callbacks for this ticket find
        /// nothing and raise no event.
        /// </summary>
        public static void CancelPay(uint ticket)
        {
            SDK360Wrapper.SDK360_CancelPay(ticket);
            s_r_Orders.TryRemove(ticket, out _);
        }

        /// <summary>
        /// Runs on an SDK thread and ignores tickets missing from the table. The raw ints are cast
        /// to enums unchecked, so a channel of 3 gives an unnamed Sdk360PayChannel value. Handler
        /// exceptions are swallowed.
        /// </summary>
        static void PayStatusCallback(uint dwTicket, int iOderStatus, int iPayChanel)
        {
            if (s_r_Orders.TryGetValue(dwTicket, out var orderContext))
            {
                try
                {
                    var e = new Sdk360PayStatusChangedEventArgs
                    {
                        OrderContext = orderContext,
                        Handled = false,
                        PayChannel = (Sdk360PayChannel)iPayChanel,
                        PayStatus = (Sdk360PayStatus)iOderStatus
                    };
                    PayStatusChanged?.Invoke(e);
                    if (e.Handled)
                    {
                        CancelPay(dwTicket);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 支付状态变更时触发。
        /// 该事件是在非UI线程触发，如果需要响应UI事件，请自行切换线程
        /// </summary>
        public static event Sdk360PayStatusChangedHandler PayStatusChanged;

        static bool s_IsInit = false;
        /// <summary>
        /// A concurrent table, since callbacks arrive on SDK threads while callers create and
        /// cancel orders.
        /// </summary>
        static readonly ConcurrentDictionary<uint, Sdk360OrderContext> s_r_Orders = new ConcurrentDictionary<uint, Sdk360OrderContext>();
        /// <summary>
        /// Keeping the delegate in a static readonly field keeps the one delegate passed to every
        /// native call alive for the whole process.
        /// </summary>
        static readonly SDK360_PAYSTATUS_CALLBACK s_r_PayStatusCallback = PayStatusCallback;
    }
}
