/*
 * Changes orders on the in-memory host through PluginRun and checks how the plug-in reacts. It
 * adds an OrderExternalData marker to orders of known cards, caches photos and shows cashier
 * messages. It sends each closed order to the school server, and it keeps unsent orders queued
 * across a restart.
 */
using System;
using System.IO;
using Xunit;

namespace Plugin.Tests
{
    public class OrderTests
    {
        [Fact]
        public void CheckInMarksOrderCachesPhotoAndWarns()
        {
            using (var run = new PluginRun().Load())
            {
                // The assertions expect card 1001 to be blocked and to hold a balance of 10.00
                // against this order of 50.00.
                var order = run.ChangeOrder(Guid.NewGuid(), "1001", 50);

                Assert.Contains("\"PreviousCardNumber\": \"1001\"", run.Host.TryGetOrderExternalDataByKey(order, "OrderExternalData"));
                Assert.Single(Directory.GetFiles(Path.Combine(run.Folder, "Images")));
                Assert.True(run.Printed("error message", "заблокирована"));
                Assert.True(run.Printed("warning message", "10.00 меньше суммы заказа 50.00"));
            }
        }

        [Fact]
        public void OrderWithoutCustomerLosesMarker()
        {
            using (var run = new PluginRun().Load())
            {
                var order = run.ChangeOrder(Guid.NewGuid(), "2002", 50);
                Assert.NotNull(run.Host.TryGetOrderExternalDataByKey(order, "OrderExternalData"));

                // A null card gives the host order no customer, and the plug-in then deletes the
                // marker.
                run.ChangeOrder(order.Id, null, 50);
                Assert.Null(run.Host.TryGetOrderExternalDataByKey(order, "OrderExternalData"));
            }
        }

        [Fact]
        public void UnknownCardLeavesNoMarker()
        {
            using (var run = new PluginRun().Load())
            {
                var order = run.ChangeOrder(Guid.NewGuid(), "999", 50);

                Assert.Null(run.Host.TryGetOrderExternalDataByKey(order, "OrderExternalData"));
                Assert.True(run.Printed("log error", "404"));
            }
        }

        [Fact]
        public void ClosedOrderReachesServerOnceWithPaidSum()
        {
            using (var run = new PluginRun().Load())
            {
                var id = Guid.NewGuid();
                var payments = "[{PaymentTypeKey:'72384',Sum:30},{PaymentTypeKey:'cash',Sum:20}]";
                run.ChangeOrder(id, "2002", 50);
                run.ChangeOrder(id, "2002", 50, "Closed", payments);
                run.ChangeOrder(id, "2002", 50, "Closed", payments);

                PluginRun.WaitFor(() => run.State.Orders.Count == 1 && PluginContext.OrdersSendQueue.Peek() == null);
                Assert.Equal(30m, (decimal)run.State.Orders[0]["IikoPaySum"]);
                Assert.Equal(70m, run.State.Children[1].Balance);
                Assert.False(run.Printed("warning message", ""));
            }
        }

        [Fact]
        public void OrderStaysQueuedAcrossRestartUntilServerIsBack()
        {
            // The first send fails while the server is down, and after a reload the order is still
            // at the head of the queue.
            using (var run = new PluginRun(startServer: false).Load())
            {
                run.ChangeOrder(Guid.NewGuid(), "2002", 50, "Closed");
                PluginRun.WaitFor(() => run.Printed("log error", "При отправке заказов"));

                run.Unload();
                run.Load();
                Assert.NotNull(PluginContext.OrdersSendQueue.Peek());

                run.StartServer();
                PluginRun.WaitFor(() => run.State.Orders.Count == 1 && PluginContext.OrdersSendQueue.Peek() == null);
            }
        }
    }
}
