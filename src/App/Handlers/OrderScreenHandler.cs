using System;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Handlers
{
    /// <summary>
    /// Closes the pupil popup when the order screen is shown again. Dispose ends the subscription.
    /// </summary>
    public class OrderScreenHandler : IDisposable
    {
        private readonly IDisposable subscription;

        internal OrderScreenHandler()
        {
            this.subscription = PluginContext.Notifications.OrderScreenShown.Subscribe(OrderScreenShownHandle);
        }

        private void OrderScreenShownHandle(IOrder order)
        {
            try
            {
                PluginContext.ViewSession.Close();
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При закрытии окна ученика произошел сбой: {ExMessage}", ex.Message);
            }
        }

        public void Dispose()
        {
            subscription.Dispose();
        }
    }
}
