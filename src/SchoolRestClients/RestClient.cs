/*
 * The base class for the school server clients: Get and Post join the base URL and a path, send
 * through one private method, and deserialize the reply or discard it.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Serilog;

namespace SchoolRestClients
{
    /// <summary>
    /// Plain synchronous JSON over HTTP. Each request carries the token; an answer other than
    /// success throws with its status.
    /// </summary>
    public abstract class RestClient
    {
        private readonly string baseUrl;
        private readonly string token;

        protected RestClient(string baseUrl, string token, ILogger logger)
        {
            this.baseUrl = baseUrl.TrimEnd('/') + "/";
            this.token = token;
            Logger = logger;
        }

        protected ILogger Logger { get; }

        protected T Get<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(Send("GET", path, null));
        }

        protected void Post(string path, object body)
        {
            // A null body becomes an empty string, so the request still goes out as a POST rather
            // than a GET.
            Send("POST", path, body == null ? "" : JsonConvert.SerializeObject(body));
        }

        private string Send(string method, string path, string body)
        {
            var url = baseUrl + path;

            Logger.Information("Запрос {Method} {Url}", method, url);

            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;

                    // Only Get passes null, which turns into a GET with no content type.
                    if (body == null)
                    {
                        return client.DownloadString(url);
                    }

                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return client.UploadString(url, method, body);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                // Only failures that carry an HTTP response are caught here; timeouts and name
                // errors pass through unchanged. The new exception's message holds the method,
                // URL, status code and text, and the original is its inner exception.
                Logger.Error("Сервер ответил на запрос {Method} {Url} статусом {StatusCode}", method, url, (int)response.StatusCode);

                throw new WebException($"{method} {url}: {(int)response.StatusCode} {response.StatusDescription}", ex, ex.Status, response);
            }
        }
    }
}
