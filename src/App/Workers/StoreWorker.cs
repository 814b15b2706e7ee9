using System;
using System.Threading;

namespace Plugin.App.Workers
{
    /// <summary>
    /// Copies the store items of the POS back-office server to the school server at start and then
    /// on a timer. A failed round is logged and the next one tries again.
    /// </summary>
    public class StoreWorker : IDisposable
    {
        private static readonly TimeSpan Period = TimeSpan.FromMinutes(30);

        private readonly Timer timer;

        public StoreWorker()
        {
            timer = new Timer(_ => CopyStoreItems(), null, TimeSpan.Zero, Period);
        }

        private void CopyStoreItems()
        {
            try
            {
                // Resolved anew each round, so the client reads the current back-office login.
                var items = PluginContext.StoreIikoClient.GetStoreItems();

                PluginContext.StoreClient.SendStoreItems(items);
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При передаче товаров на сервер произошел сбой: {ExMessage}", ex.Message);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
