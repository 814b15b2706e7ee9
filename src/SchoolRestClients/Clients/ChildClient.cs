/*
 * Looks up pupils and locks their cards on the school server by card number.
 */
using System;
using SchoolRestClients.Models;
using Serilog;

namespace SchoolRestClients.Clients
{
    public class ChildClient : RestClient, IChildClient
    {
        public ChildClient(string baseUrl, string token, ILogger logger) : base(baseUrl, token, logger)
        {
        }

        public Child GetChild(string cardNumber)
        {
            // The card number is escaped, so a slash or space stays inside one path segment.
            return Get<Child>($"children/{Uri.EscapeDataString(cardNumber)}");
        }

        public void LockCard(string cardNumber)
        {
            Post($"children/{Uri.EscapeDataString(cardNumber)}/lock", null);
        }
    }
}
