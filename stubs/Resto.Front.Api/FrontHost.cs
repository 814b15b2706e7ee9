// Stand-in for the POS front host: an in-memory host behind Resto.Front.Api.PluginContext. It holds
// the orders with their items, payments and external data, the customers by card number and the
// current order; it delivers notifications to their subscribers, and prints the cashier's messages,
// the host log and each edit of an order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.InMemory
{
    public class FrontHost : IOperationService, INotificationService, IPluginIntegrationService, ILog
    {
        private readonly string dataStorageDirectoryPath;
        private readonly string applicationVersion;
        private readonly Dictionary<Guid, Order> orders = new Dictionary<Guid, Order>();
        private readonly Dictionary<string, Client> clients = new Dictionary<string, Client>();
        private Order currentOrder;

        public FrontHost(string dataStorageDirectoryPath, string applicationVersion)
        {
            this.dataStorageDirectoryPath = dataStorageDirectoryPath;
            this.applicationVersion = applicationVersion;
        }

        /// <summary>
        /// Every line the host printed.
        /// </summary>
        public List<string> Lines { get; } = new List<string>();

        public TextWriter Out { get; set; } = TextWriter.Null;

        public Notice<EntityChangedEventArgs<IOrder>> OrderChanged { get; } = new Notice<EntityChangedEventArgs<IOrder>>();

        public Notice<PaymentScreenEventArgs> PaymentScreenShown { get; } = new Notice<PaymentScreenEventArgs>();

        public Notice<IOrder> OrderScreenShown { get; } = new Notice<IOrder>();

        /// <summary>
        /// Makes this the host that PluginContext hands to plug-ins.
        /// </summary>
        public FrontHost Install()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            PluginContext.Integration = this;
            return this;
        }

        /// <summary>
        /// Takes the order's new state, keeping its external data, makes it the current order and
        /// delivers the change to the subscribers.
        /// </summary>
        public Order ChangeOrder(Order state)
        {
            Order order;

            lock (orders)
            {
                if (!orders.TryGetValue(state.Id, out order))
                {
                    orders[state.Id] = order = state;
                }

                order.Status = state.Status;
                order.CardNumber = state.CardNumber;
                order.Items = state.Items;
                order.Payments = state.Payments;
                order.Items.Where(i => i.Id == Guid.Empty).ToList().ForEach(i => i.Id = Guid.NewGuid());
                order.CustomerIdList = string.IsNullOrEmpty(state.CardNumber)
                    ? new List<Guid>()
                    : new List<Guid> { GetOrAddClient(state.CardNumber).Id };
                currentOrder = order;
            }

            OrderChanged.Raise(new EntityChangedEventArgs<IOrder>(order));
            return order;
        }

        private Client GetOrAddClient(string cardNumber)
        {
            if (!clients.TryGetValue(cardNumber, out var client))
            {
                clients[cardNumber] = client = new Client { Id = Guid.NewGuid(), CardNumber = cardNumber };
            }

            return client;
        }

        private Order Find(Guid orderId)
        {
            lock (orders)
            {
                return orders[orderId];
            }
        }

        private void Print(string line)
        {
            lock (Lines)
            {
                Lines.Add(line);
                Out.WriteLine(line);
            }
        }

        public string GetApplicationVersion() => applicationVersion;

        public string GetDataStorageDirectoryPath() => dataStorageDirectoryPath;

        public void Debug(string message) => Print($"log debug: {message}");

        public void Info(string message) => Print($"log info: {message}");

        public void Warn(string message) => Print($"log warn: {message}");

        public void Error(string message, Exception exception) => Print($"log error: {message}" + (exception == null ? "" : $" [{exception.GetType().Name}]"));

        public ICredentials AuthenticateByPin(string pin) => new Credentials(pin);

        public IOrder GetCurrentOrder() => currentOrder;

        public IOrder GetOrderById(Guid orderId) => Find(orderId);

        public string TryGetOrderExternalDataByKey(IOrder order, string key) =>
            Find(order.Id).ExternalData.TryGetValue(key, out var value) ? value : null;

        public IClient GetClientById(Guid clientId)
        {
            lock (orders)
            {
                return clients.Values.First(c => c.Id == clientId);
            }
        }

        public void AddNotificationMessage(string message, string source, TimeSpan? timeout) => Print($"notification from {source}: {message}");

        public void AddErrorMessage(string message, string source, TimeSpan? timeout) => Print($"error message from {source}: {message}");

        public void AddWarningMessage(string message, string source, TimeSpan? timeout) => Print($"warning message from {source}: {message}");

        public void AddOrderExternalData(string key, string value, bool isPublic, IOrder order, ICredentials credentials)
        {
            Find(order.Id).ExternalData[key] = value;
            Print($"order {order.Id}: external data {key} set to {value}");
        }

        public void DeleteOrderExternalData(string key, IOrder order, ICredentials credentials)
        {
            Find(order.Id).ExternalData.Remove(key);
            Print($"order {order.Id}: external data {key} deleted");
        }

        public void AddPayment(string paymentTypeKey, decimal sum, IOrder order, ICredentials credentials)
        {
            Find(order.Id).Payments.Add(new Payment { PaymentTypeKey = paymentTypeKey, Sum = sum });
            Print($"order {order.Id}: payment {sum} of pay type {paymentTypeKey} added");
        }

        public void DeleteOrderItem(Guid itemId, IOrder order, ICredentials credentials)
        {
            Find(order.Id).Items.First(i => i.Id == itemId).Deleted = true;
            Print($"order {order.Id}: item {itemId} deleted");
        }
    }

    public class Credentials : ICredentials
    {
        public Credentials(string pin) => Pin = pin;

        public string Pin { get; }
    }

    public class Client : IClient
    {
        public Guid Id { get; set; }
        public string CardNumber { get; set; }
    }

    /// <summary>
    /// An order as the host holds it; CardNumber is its customer's card, or null for none.
    /// </summary>
    public class Order : IOrder
    {
        public Guid Id { get; set; }
        public OrderStatus Status { get; set; }
        public string CardNumber { get; set; }
        public List<OrderItem> Items { get; set; } = new List<OrderItem>();
        public List<Payment> Payments { get; set; } = new List<Payment>();
        public decimal ResultSum => Items.Where(i => !i.Deleted).Sum(i => i.Sum);

        internal List<Guid> CustomerIdList { get; set; } = new List<Guid>();
        internal Dictionary<string, string> ExternalData { get; } = new Dictionary<string, string>();

        IReadOnlyList<Guid> IOrder.CustomerIds => CustomerIdList;
        IReadOnlyList<IOrderItem> IOrder.Items => Items;
        IReadOnlyList<IPaymentItem> IOrder.Payments => Payments;
    }

    public class OrderItem : IOrderProductItem, IProduct
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public decimal Sum { get; set; }
        public bool Deleted { get; set; }
        public IProduct Product => this;
        public decimal ResultSum => Sum;
    }

    public class Payment : IPaymentItem
    {
        public string PaymentTypeKey { get; set; }
        public decimal Sum { get; set; }
    }
}
