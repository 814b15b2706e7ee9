using System;
using Plugin.App.Extensions;
using SchoolRestClients.Models;

namespace Plugin.App.Helpers
{
    public static class BadBalanceNotifier
    {
        /// <summary>
        /// Warns the cashier when the pupil's balance does not cover the order's current sum. Errors
        /// are logged, not thrown.
        /// </summary>
        public static void TryShowBadBalanceMessage(Guid orderId, Child child)
        {
            try
            {
                var order = PluginContext.Operations.GetOrderById(orderId);

                if (child.Balance < order.ResultSum)
                {
                    PluginContext.Operations.AddWarningMessage($"Баланс ученика {child.Balance:N2} меньше суммы заказа {order.ResultSum:N2}");
                }
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При проверке баланса ученика произошел сбой: {ExMessage}", ex.Message);
            }
        }
    }
}
