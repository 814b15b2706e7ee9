/*
 * Turns a host order into the record that waits in the send queue, stamped with this machine's id
 * and the local time.
 */
using System;
using System.Linq;
using Plugin.App.Extensions;
using Plugin.App.Models;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Helpers
{
    public static class OrderBuilder
    {
        /// <summary>
        /// Null when the order's positions can't be read.
        /// </summary>
        public static SendOrdersQueueData BuildOrder(IOrder order)
        {
            var positions = order.GetPositions();

            if (positions == null)
            {
                return null;
            }

            // CardNumber stays null for an order without a customer; the balance part sums only
            // payments of the balance pay type, so payments of 120 and 30 give 150, and it is 0
            // when there are none.
            return new SendOrdersQueueData
            {
                OrderId = order.Id,
                MachineId = PluginContext.Config.MachineId,
                CardNumber = order.GetCustomer()?.CardNumber,
                Positions = positions,
                OrderSum = order.ResultSum,
                IikoPaySum = order.Payments
                    .Where(p => p.PaymentTypeKey == Consts.IikoPayTypeKey)
                    .Sum(p => p.Sum),
                CreatedAt = DateTime.Now
            };
        }
    }
}
