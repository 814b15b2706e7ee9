/*
 * Posts a queued order as JSON to the orders path; a failure throws, so the order stays queued.
 */
using Plugin.App.Models;
using Serilog;

namespace SchoolRestClients.Clients
{
    public class OrderClient : RestClient, IOrderClient
    {
        public OrderClient(string baseUrl, string token, ILogger logger) : base(baseUrl, token, logger)
        {
        }

        public void SendOrder(SendOrdersQueueData order)
        {
            Post("orders", order);
        }
    }
}
