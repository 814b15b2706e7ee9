using System;
using Plugin.App.Extensions;
using Plugin.App.Wpf.Models;
using Plugin.App.Wpf.ViewModels;
using Plugin.App.Wpf.Views;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using SchoolRestClients.Models;

namespace Plugin.App.Handlers
{
    /// <summary>
    /// Shows the pupil popup when the payment screen is shown for an order with a customer card.
    /// Dispose ends the subscription.
    /// </summary>
    public class PaymentScreenHandler : IDisposable
    {
        private readonly IDisposable subscription;

        internal PaymentScreenHandler()
        {
            this.subscription = PluginContext.Notifications.PaymentScreenShown.Subscribe(PaymentScreenShownHandle);
        }

        private void PaymentScreenShownHandle(PaymentScreenEventArgs arg)
        {
            try
            {
                if (arg.Order.IsCustomerHaveCardNumber())
                {
                    var child = PluginContext.ChildClient.GetChild(arg.Order.GetCustomer().CardNumber);

                    ShowChildPopup(child, arg.Order, arg.ViewManager);
                }
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При показе окна ученика произошел сбой: {ExMessage}", ex.Message);
            }
        }

        /// <summary>
        /// Kept apart from the handler, so WPF types are loaded only when a popup is shown.
        /// </summary>
        private static void ShowChildPopup(Child child, IOrder order, IViewManager viewManager)
        {
            var model = new ChildPopupModel(child, order);

            PluginContext.ViewSession.ShowView(() => new ChildPopup(new ChildPopupViewModel(model), viewManager));
        }

        public void Dispose()
        {
            subscription.Dispose();
        }
    }
}
