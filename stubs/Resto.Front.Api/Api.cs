// Stand-in for the POS front host's API (Resto.Front.Api.*): the host program is not rebuilt. These
// are the types and members that the plug-in calls; FrontHost.cs holds the in-memory host behind
// PluginContext.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api
{
    /// <summary>
    /// What the host hands to its plug-ins; the host sets it before it constructs a plug-in.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static IServiceProvider Services { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
    }

    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILicensingService
    {
    }

    /// <summary>
    /// The host log.
    /// </summary>
    public interface ILog
    {
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    public interface IPluginIntegrationService
    {
        string GetApplicationVersion();
        string GetDataStorageDirectoryPath();
    }

    /// <summary>
    /// Edits of an order; each takes the order and the credentials of the staff who makes it.
    /// </summary>
    public interface IEditSession
    {
        void AddOrderExternalData(string key, string value, bool isPublic, IOrder order, ICredentials credentials);
        void DeleteOrderExternalData(string key, IOrder order, ICredentials credentials);
        void AddPayment(string paymentTypeKey, decimal sum, IOrder order, ICredentials credentials);
        void DeleteOrderItem(Guid itemId, IOrder order, ICredentials credentials);
    }

    public interface IOperationService : IEditSession
    {
        ICredentials AuthenticateByPin(string pin);
        IOrder GetCurrentOrder();
        IOrder GetOrderById(Guid orderId);
        string TryGetOrderExternalDataByKey(IOrder order, string key);
        IClient GetClientById(Guid clientId);
        void AddNotificationMessage(string message, string source, TimeSpan? timeout);
        void AddErrorMessage(string message, string source, TimeSpan? timeout);
        void AddWarningMessage(string message, string source, TimeSpan? timeout);
    }

    public interface INotificationService
    {
        Notice<EntityChangedEventArgs<IOrder>> OrderChanged { get; }

        /// <summary>
        /// The payment screen is shown for an order.
        /// </summary>
        Notice<PaymentScreenEventArgs> PaymentScreenShown { get; }

        /// <summary>
        /// The order screen is shown again.
        /// </summary>
        Notice<IOrder> OrderScreenShown { get; }
    }

    /// <summary>
    /// Delivers each raised value to the subscribers of the moment.
    /// </summary>
    public sealed class Notice<T>
    {
        private readonly List<Action<T>> subscribers = new List<Action<T>>();

        public IDisposable Subscribe(Action<T> subscriber)
        {
            lock (subscribers)
            {
                subscribers.Add(subscriber);
            }

            return new Subscription(() =>
            {
                lock (subscribers)
                {
                    subscribers.Remove(subscriber);
                }
            });
        }

        public void Raise(T value)
        {
            Action<T>[] current;

            lock (subscribers)
            {
                current = subscribers.ToArray();
            }

            foreach (var subscriber in current)
            {
                subscriber(value);
            }
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Action unsubscribe;

            public Subscription(Action unsubscribe) => this.unsubscribe = unsubscribe;

            public void Dispose() => unsubscribe();
        }
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Extensions
{
    public static class OperationServiceExtensions
    {
        /// <summary>
        /// Runs the edit on the current order; false when there is none.
        /// </summary>
        public static bool TryEditCurrentOrder(this IOperationService operations, Action<Tuple<IOrder, IEditSession>> edit)
        {
            var order = operations.GetCurrentOrder();

            if (order == null)
            {
                return false;
            }

            edit(Tuple.Create(order, (IEditSession)operations));
            return true;
        }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials
    {
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IClient
    {
        Guid Id { get; }
        string CardNumber { get; }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity) => Entity = entity;

        public T Entity { get; }
    }

    public class PaymentScreenEventArgs
    {
        public PaymentScreenEventArgs(IOrder order, UI.IViewManager viewManager)
        {
            Order = order;
            ViewManager = viewManager;
        }

        public IOrder Order { get; }

        public UI.IViewManager ViewManager { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }

    public interface IOrder
    {
        Guid Id { get; }
        OrderStatus Status { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IReadOnlyList<IOrderItem> Items { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        decimal ResultSum { get; }
    }

    public interface IOrderItem
    {
        Guid Id { get; }
        bool Deleted { get; }
    }

    public interface IOrderProductItem : IOrderItem
    {
        decimal Amount { get; }
        IProduct Product { get; }
        decimal ResultSum { get; }
    }

    public interface IProduct
    {
        string Name { get; }
    }

    public interface IPaymentItem
    {
        string PaymentTypeKey { get; }
        decimal Sum { get; }
    }
}

namespace Resto.Front.Api.UI
{
    /// <summary>
    /// The host's popups, over the screen where a notice came from.
    /// </summary>
    public interface IViewManager
    {
        bool ShowYesNoPopup(string title, string message);

        /// <summary>
        /// Null when staff cancel.
        /// </summary>
        decimal? ShowNumberInputPopup(string title, decimal initialValue);
    }
}
