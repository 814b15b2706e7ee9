/*
 * Sends one queued order to the school server.
 */
using Plugin.App.Models;

namespace SchoolRestClients.Clients
{
    public interface IOrderClient
    {
        void SendOrder(SendOrdersQueueData order);
    }
}
