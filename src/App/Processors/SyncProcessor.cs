using System;
using System.Threading;

namespace Plugin.App.Processors
{
    /// <summary>
    /// From its construction on, sends the queued orders to the school server on a timer, head
    /// first. A failed order stays at the head for the next round.
    /// </summary>
    public class SyncProcessor : IDisposable
    {
        private static readonly TimeSpan Period = TimeSpan.FromSeconds(5);

        private readonly Timer timer;
        private int running;

        public SyncProcessor()
        {
            timer = new Timer(_ => SendQueuedOrders(), null, TimeSpan.Zero, Period);
        }

        private void SendQueuedOrders()
        {
            // A round that outlasts the period is not overlapped by the next one.
            if (Interlocked.Exchange(ref running, 1) == 1)
            {
                return;
            }

            try
            {
                var queue = PluginContext.OrdersSendQueue;

                for (var order = queue.Peek(); order != null; order = queue.Peek())
                {
                    PluginContext.OrderClient.SendOrder(order);
                    queue.Dequeue();
                }
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При отправке заказов на сервер произошел сбой: {ExMessage}", ex.Message);
            }
            finally
            {
                Interlocked.Exchange(ref running, 0);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
