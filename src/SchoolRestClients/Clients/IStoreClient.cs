/*
 * Sends the list of store items to the school server.
 */
using System.Collections.Generic;
using IikoServerClients.Models;

namespace SchoolRestClients.Clients
{
    public interface IStoreClient
    {
        void SendStoreItems(IEnumerable<StoreItem> items);
    }
}
