/*
 * Each call opens a new client, logs in by posting the login and password as JSON, and takes the
 * response text as the key. It then downloads the items with that key in the query string and
 * deserializes them from JSON. Nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using IikoServerClients.Models;
using Newtonsoft.Json;
using Serilog;

namespace IikoServerClients.Clients
{
    /// <summary>
    /// Logs in to the POS back-office server with the login and password, then reads its store
    /// items with the key that the login gave.
    /// </summary>
    public class StoreIikoClient : IStoreIikoClient
    {
        private readonly PosAuthenticateData authenticateData;
        private readonly ILogger logger;

        public StoreIikoClient(PosAuthenticateData authenticateData, ILogger logger)
        {
            this.authenticateData = authenticateData;
            this.logger = logger;
        }

        public List<StoreItem> GetStoreItems()
        {
            var baseUri = new UriBuilder(authenticateData.Server) { Port = authenticateData.Port ?? -1 }.Uri;

            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                logger.Information("Вход на сервер {Server} под логином {Login}", baseUri, authenticateData.Login);

                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // The whole response body serves as the key, unparsed.
                var key = client.UploadString(new Uri(baseUri, "backoffice/auth"), JsonConvert.SerializeObject(new
                {
                    authenticateData.Login,
                    authenticateData.Password
                }));

                var items = JsonConvert.DeserializeObject<List<StoreItem>>(
                    client.DownloadString(new Uri(baseUri, "backoffice/store-items?key=" + Uri.EscapeDataString(key))));

                logger.Information("С сервера {Server} получено товаров: {Count}", baseUri, items.Count);

                return items;
            }
        }
    }
}
