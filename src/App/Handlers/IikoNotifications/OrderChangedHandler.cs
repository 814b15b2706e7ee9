/*
 * Reacts to each order-changed notification, subscribing on construction and releasing it in
 * Dispose. When the order's first customer has a card number, a check-in step records the card on
 * the order, caches photos and shows card and balance notices, then a close step queues a closed
 * order once for sending. Otherwise the stored card data is removed so a later customer is seen as
 * new. Each step catches its own exceptions, so one failing does not stop the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Extensions;
using Plugin.App.Helpers;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Extensions;
using SchoolRestClients;

namespace Plugin.App.Handlers.IikoNotifications
{
    public class OrderChangedHandler : IDisposable
    {
        private readonly IDisposable subscription;

        internal OrderChangedHandler()
        {
            this.subscription = PluginContext.Notifications.OrderChanged.Subscribe(OrderChangedHandle);
        }

        private void OrderChangedHandle(Resto.Front.Api.Data.Common.EntityChangedEventArgs<IOrder> arg)
        {
            try
            {
                var order = arg.Entity;

                if (order.IsCustomerHaveCardNumber())
                {
                    CheckInHandle(order);
                    CloseOrderHandle(order);
                }
                else
                {
                    TryClearOrderAdditionalData(order);
                }
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При проверке чекина пользователя произошел сбой: {ExMessage}", ex.Message);
            }
        }

        private void TryClearOrderAdditionalData(IOrder order)
        {
            try
            {
                // The key literal matches nameof(Models.OrderExternalData) used when the data is
                // added, and the order is edited only when that entry exists.
                if (PluginContext.Operations.TryGetOrderExternalDataByKey(order, "OrderExternalData") != null)
                {
                    PluginContext.Operations.TryEditCurrentOrder(x =>
                    {
                        x.Item2.DeleteOrderExternalData("OrderExternalData", x.Item1, PluginContext.Credentials);
                    });
                }
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При удалении дополнительной информации из заказа произел сбой: {Exmessage}", ex.Message);
            }
        }

        private static readonly HashSet<Guid> OrdersWithIikoPayment = new HashSet<Guid>();

        private void CheckInHandle(IOrder order)
        {
            try
            {
                // Fetched on every change, even for an unchanged customer, because the balance
                // check below needs it.
                var child = PluginContext.ChildClient.GetChild(order.GetCustomer().CardNumber);

                // The first change with card 123 stores 123 and runs this block; later changes
                // still on 123 skip it and reach only the balance check.
                if (order.IsCustomerChanged())
                {
                    var extChild = new Models.OrderExternalData
                    {
                        PreviousCardNumber = order.GetCustomer().CardNumber
                    };

                    PluginContext.Operations.TryEditCurrentOrder(x =>
                    {
                        x.Item2.AddOrderExternalData(nameof(Models.OrderExternalData), extChild.ToJson(Newtonsoft.Json.Formatting.Indented), false, x.Item1, PluginContext.Credentials);
                    });

                    child.Photos.Select(p => p.Url).ToList().ForEach(url =>
                    {
                        PluginContext.ImageClient.CachingFile(url);
                    });

                    CardBlockedNotifier.ShowCardBlockedMessage(child);
                }

                BadBalanceNotifier.TryShowBadBalanceMessage(order.Id, child);
            }
            catch (Exception ex)
            {
                // Removing the stored card makes the next change count as a customer change, so
                // this block is tried again.
                TryClearOrderAdditionalData(order);
                PluginContext.Logger.Error(ex, "При добавлении информации об цченике в заказ, произошел сбой: {ExMessage}", ex.Message);
            }
        }

        /// <summary>
        /// Static, so shared by all handler instances; ids are never removed, so each order is
        /// queued at most once while the process runs.
        /// </summary>
        private static readonly HashSet<Guid> CompletedOrders = new HashSet<Guid>();

        private void CloseOrderHandle(IOrder order)
        {
            try
            {
                if (order.Status == OrderStatus.Closed && !CompletedOrders.Contains(order.Id))
                {
                    // The id is recorded before building, so an order whose build throws or
                    // returns null is not tried again.
                    CompletedOrders.Add(order.Id);

                    var ordersSendQueueData = OrderBuilder.BuildOrder(order);

                    if (ordersSendQueueData != null)
                    {
                        PluginContext.OrdersSendQueue.Enqueue(ordersSendQueueData);
                    }
                }
            }
            catch( Exception ex)
            {
                PluginContext.Logger.Error(ex, "При добавлении заказ в очередь для отправки на сервер произошел сбой: {ExMessage}", ex.Message);
            }
        }

        public void Dispose()
        {
            subscription.Dispose();
        }
    }
}
