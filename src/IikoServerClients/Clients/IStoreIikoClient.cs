/*
 * Reads the store items from the POS back-office server.
 */
using System.Collections.Generic;
using IikoServerClients.Models;

namespace IikoServerClients.Clients
{
    public interface IStoreIikoClient
    {
        List<StoreItem> GetStoreItems();
    }
}
