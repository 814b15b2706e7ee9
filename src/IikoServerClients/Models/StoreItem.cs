/*
 * One store item as read from the back office and sent on.
 */
using System;

namespace IikoServerClients.Models
{
    public class StoreItem
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public decimal Price { get; set; }
    }
}
