/*
 * Order helpers that resolve the order's customer, detect a customer change against card data
 * stored on the order, and turn product items into position models. Only the first customer id is
 * used, and lookups go through PluginContext.Operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Models;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Extensions
{
    public static class OrderExtensions
    {
        public static bool IsCustomerChanged(this IOrder order)
        {
            var customer = order.GetCustomer();

            // Reads the card number saved on the order under the OrderExternalData key, as written
            // by the order-changed handler.
            var previousCustomerExternalData = PluginContext.Operations.TryGetOrderExternalDataByKey(order, nameof(OrderExternalData))?
                .GetObjectFromJson<OrderExternalData>();

            if (!order.CustomerIds.Any())
            {
                // With no customer now, it counts as a change only if data from an earlier
                // customer is still stored.
                return previousCustomerExternalData != null;
            }

            // Stored card 123 and current card 456 gives true, stored 123 and current 123 gives
            // false, and nothing stored gives true.
            return previousCustomerExternalData == null || !previousCustomerExternalData.PreviousCardNumber.Equals(customer.CardNumber);
        }

        public static bool IsCustomerHaveCardNumber(this IOrder order)
        {
            return order.CustomerIds != null && order.CustomerIds.Any() && !string.IsNullOrEmpty(order.GetCustomer().CardNumber);
        }

        public static IClient GetCustomer(this IOrder order)
        {
            if (order.CustomerIds?.Count > 0)
            {
                var customerId = order.CustomerIds.First();

                return PluginContext.Operations.GetClientById(customerId);
            }

            return null;
        }

        public static List<OrderPosition> GetPositions(this IOrder order)
        {
            try
            {
                var list = new List<OrderPosition>();

                foreach (var position in order.Items.Where(q => !q.Deleted))
                {
                    if (position is IOrderProductItem p)
                    {
                        var op = new OrderPosition
                        {
                            Amount = (int)p.Amount,
                            Name = p.Product?.Name,
                            Id = p.Id,
                            Sum = p.ResultSum
                        };

                        list.Add(op);
                    }
                    else
                    {
                        PluginContext.Logger.Warning("Не удалось обработать позицию {@Position} в заказе", position);
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "Произошел сбой при получунении позиций из заказа: {ExMessage}", ex.Message);

                // Failure gives null, not an empty list, so callers must check for null.
                return null;
            }
        }
    }
}
