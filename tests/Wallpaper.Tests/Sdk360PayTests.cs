using System;
using System.Collections.Generic;
using System.Reflection;
using SDK360Pay;
using SDK360Pay.Models;
using Xunit;

namespace Wallpaper.Tests
{
    /// <summary>
    /// Sdk360PayHelper over the native stand-in in stubs/Sdk360Pay; one class, so the static helper is used serially.
    /// </summary>
    public class Sdk360PayTests
    {
        /// <summary>
        /// The test with an empty AppId shows that native init fails without one.
        /// </summary>
        static readonly Sdk360Env Env = new Sdk360Env { AppId = "test-app", Qid = 0 };

        /// <summary>
        /// Each call makes a new 8-character order id, so orders from different tests don't share
        /// an id.
        /// </summary>
        static Sdk360OrderRequest Order(uint amount = 100) => new Sdk360OrderRequest
        {
            OrderId = "order-" + Guid.NewGuid().ToString("N").Substring(0, 8),
            Amount = amount,
            OrderCreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            UserId = "user-1",
            ProductId = "vip-month",
            ProductDescription = "VIP"
        };

        /// <summary>Simulates the SDK reporting a status, as the native side would through the helper's callback.</summary>
        static List<Sdk360PayStatusChangedEventArgs> Report(uint ticket, Sdk360PayStatus status, bool handle = false)
        {
            var raised = new List<Sdk360PayStatusChangedEventArgs>();
            Sdk360PayStatusChangedHandler handler = e =>
            {
                if (e.PayStatus != status) return;
                raised.Add(e);
                // Setting Handled marks the order as done; the later Success test shows it is no
                // longer raised after that.
                e.Handled = handle;
            };
            Sdk360PayHelper.PayStatusChanged += handler;
            try
            {
                // The callback is private and static, so it is found by name. Its arguments are
                // the ticket, the status and the pay channel, each as an integer.
                typeof(Sdk360PayHelper).GetMethod("PayStatusCallback", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { ticket, (int)status, (int)Sdk360PayChannel.Ali });
            }
            finally
            {
                // Removing the handler in finally keeps it from seeing the reports of later tests.
                Sdk360PayHelper.PayStatusChanged -= handler;
            }
            return raised;
        }

        [Fact]
        public void UserIdKeepsWhatTheNativeFieldHoldsAndRefusesMore()
        {
            Sdk360PayHelper.Init(Env);
            var request = Order();
            // 39 characters fit the native field; the value shows in the QR code, followed by the
            // & of the next parameter.
            request.UserId = new string('u', 39);
            Assert.Contains("user_id=" + request.UserId + "&", Sdk360PayHelper.CreateQrcodeOrder(request).QrCode);
            // The setter checks before it stores, so the rejected 40-character value leaves the
            // 39-character one in place.
            Assert.Throws<ArgumentOutOfRangeException>(() => request.UserId = new string('u', 40));
            Assert.Equal(new string('u', 39), request.UserId);
        }

        [Fact]
        public void InitRunsOnceAndRetriesAfterAFailure()
        {
            Sdk360PayHelper.Uninit();
            // After Uninit the native init runs again, and with no AppId it fails.
            Assert.False(Sdk360PayHelper.Init(new Sdk360Env { AppId = "" }));
            Assert.True(Sdk360PayHelper.InitAsync(Env).Result);
            // Already initialised: the native init is not run again, so even a bad env answers true.
            Assert.True(Sdk360PayHelper.Init(new Sdk360Env { AppId = "" }));
        }

        [Fact]
        public void OrdersAnswerTheirQrCodeOrTheDocumentedErrno()
        {
            Sdk360PayHelper.Uninit();
            // Ordering before Init gives errno -5, seen here as an unsigned value.
            Assert.Equal(unchecked((uint)-5), Sdk360PayHelper.CreateQrcodeOrder(Order()).Errno);

            Sdk360PayHelper.Init(Env);
            var request = Order(250);
            var ok = Sdk360PayHelper.CreateQrcodeOrder(request);
            Assert.Equal(0u, ok.Errno);
            Assert.Equal(250u, ok.Amount);
            Assert.Contains("order_id=" + request.OrderId, ok.QrCode);
            Assert.True(ok.ExpireTime > DateTimeOffset.UtcNow.ToUnixTimeSeconds());

            // An amount of 0 is refused with errno -1.
            Assert.Equal(unchecked((uint)-1), Sdk360PayHelper.CreateQrcodeOrder(Order(0)).Errno);

            var asyncRequest = Order(300);
            var asyncOk = Sdk360PayHelper.CreateQrcodeOrderAsync(asyncRequest).Result;
            Assert.Equal(0u, asyncOk.Errno);
            Assert.Contains("order_id=" + asyncRequest.OrderId, asyncOk.QrCode);
            // Each order, made synchronously or not, gets its own ticket.
            Assert.NotEqual(ok.Ticket, asyncOk.Ticket);
        }

        [Fact]
        public void StatusOfAKnownTicketIsRaisedUntilHandled()
        {
            Sdk360PayHelper.Init(Env);
            var request = Order();
            var ticket = Sdk360PayHelper.CreateQrcodeOrder(request).Ticket;

            // The helper finds the order by its ticket and hands the original request object back
            // in OrderContext.
            var first = Report(ticket, Sdk360PayStatus.PaidBeforeNotify);
            Assert.Single(first);
            Assert.Same(request, first[0].OrderContext.OrderRequest);
            Assert.Equal(Sdk360PayChannel.Ali, first[0].PayChannel);

            Assert.Single(Report(ticket, Sdk360PayStatus.Success, handle: true));
            // Once a handler set Handled, the ticket is forgotten, so a further report raises
            // nothing.
            Assert.Empty(Report(ticket, Sdk360PayStatus.Success));
            // A ticket the helper never issued raises nothing.
            Assert.Empty(Report(ticket + 1000, Sdk360PayStatus.PaidBeforeNotify));
        }

        [Fact]
        public void TheSdkReportsANewOrderAsWaitingForPayment()
        {
            Sdk360PayHelper.Init(Env);
            var waiting = new System.Threading.ManualResetEventSlim();
            uint ticket = 0;
            Sdk360PayStatusChangedHandler handler = e =>
            {
                if (e.PayStatus == Sdk360PayStatus.WaitPay && e.OrderContext.OrderResponse.Ticket == ticket) waiting.Set();
            };
            Sdk360PayHelper.PayStatusChanged += handler;
            try
            {
                ticket = Sdk360PayHelper.CreateQrcodeOrder(Order()).Ticket;
                Assert.True(waiting.Wait(5000));
            }
            finally
            {
                Sdk360PayHelper.PayStatusChanged -= handler;
            }
        }

        [Fact]
        public void UninitForgetsOrders()
        {
            Sdk360PayHelper.Init(Env);
            var ticket = Sdk360PayHelper.CreateQrcodeOrder(Order()).Ticket;
            Sdk360PayHelper.Uninit();
            // Uninit drops the known tickets, so a report for an order made before it raises
            // nothing.
            Assert.Empty(Report(ticket, Sdk360PayStatus.PaidBeforeNotify));
        }
    }
}
