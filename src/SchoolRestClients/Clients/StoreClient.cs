/*
 * Posts all store items in one request, as a JSON array, to the store path.
 */
using System.Collections.Generic;
using IikoServerClients.Models;
using Serilog;

namespace SchoolRestClients.Clients
{
    public class StoreClient : RestClient, IStoreClient
    {
        public StoreClient(string baseUrl, string token, ILogger logger) : base(baseUrl, token, logger)
        {
        }

        public void SendStoreItems(IEnumerable<StoreItem> items)
        {
            // An empty list still goes out, as [].
            Post("store", items);
        }
    }
}
