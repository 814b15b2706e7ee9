// Stand-in for the school's REST server and the POS back-office server, which can't be had here: one
// HttpListener on a loopback port serves both APIs from a state read from a JSON file, and prints each
// request and each change of that state.
// Usage: Server.exe PORT STATE.json
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public class Pupil
    {
        public string CardNumber, LastName, FirstName, MiddleName, SchoolClassLiter;
        public int SchoolClassNumber;
        public decimal Balance;
        public bool IsCardBlocked;
        public List<string> Photos = new List<string>();
    }

    public class State
    {
        public string ApiToken, PhotoFolder, BackOfficeLogin, BackOfficePassword;
        public List<Pupil> Children = new List<Pupil>();
        public JArray StoreItems = new JArray();
        // What the plug-in sent.
        public List<JObject> Orders = new List<JObject>(), Statuses = new List<JObject>();
        public JArray ReceivedStoreItems;
    }

    public class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> backOfficeKeys = new HashSet<string>();
        private readonly string baseUrl;

        public StandInServer(int port, State state)
        {
            State = state;
            baseUrl = $"http://localhost:{port}/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public State State { get; }

        public TextWriter Out { get; set; } = TextWriter.Null;

        public static void Main(string[] args)
        {
            var state = JsonConvert.DeserializeObject<State>(File.ReadAllText(args[1]));
            state.PhotoFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[1])), state.PhotoFolder ?? ".");

            using (var server = new StandInServer(int.Parse(args[0]), state) { Out = Console.Out })
            {
                Console.WriteLine($"Listening on {server.baseUrl}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;

                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }

                var request = context.Request;
                string body;

                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                lock (State)
                {
                    var (status, answer) = Handle(request, body);
                    Print($"{request.HttpMethod} {request.Url.PathAndQuery} -> {status}");
                    context.Response.StatusCode = status;
                    var bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(answer == null ? "" : answer as string ?? JsonConvert.SerializeObject(answer));
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
        }

        private (int, object) Handle(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var route = request.HttpMethod + " " + path[0];

            if (route == "GET photos" && path.Length == 2)
            {
                var file = Path.Combine(State.PhotoFolder, Path.GetFileName(path[1]));
                return File.Exists(file) ? (200, File.ReadAllBytes(file)) : (404, null);
            }

            if (route == "POST backoffice" && path[1] == "auth")
            {
                var login = JObject.Parse(body);
                if ((string)login["Login"] != State.BackOfficeLogin || (string)login["Password"] != State.BackOfficePassword)
                {
                    return (401, "wrong login or password");
                }

                var key = Guid.NewGuid().ToString();
                backOfficeKeys.Add(key);
                Print($"back office: {login["Login"]} logged in");
                return (200, key);
            }

            if (route == "GET backoffice" && path[1] == "store-items")
            {
                if (!backOfficeKeys.Contains(request.QueryString["key"] ?? ""))
                {
                    return (401, "wrong key");
                }

                Print($"back office: store items read: {State.StoreItems.ToString(Formatting.None)}");
                return (200, State.StoreItems);
            }

            if (request.Headers["Authorization"] != "Bearer " + State.ApiToken)
            {
                return (401, "wrong token");
            }

            var pupil = path.Length > 1 ? State.Children.FirstOrDefault(c => c.CardNumber == path[1]) : null;

            switch (route)
            {
                case "GET children" when pupil != null:
                    var photos = pupil.Photos.Select(p => new { Url = baseUrl + "photos/" + Uri.EscapeDataString(p) });
                    return (200, new { pupil.LastName, pupil.FirstName, pupil.MiddleName, pupil.SchoolClassNumber, pupil.SchoolClassLiter, pupil.Balance, pupil.IsCardBlocked, Photos = photos });
                case "POST children" when pupil != null && path.Length == 3 && path[2] == "lock":
                    pupil.IsCardBlocked = true;
                    Print($"school: card {pupil.CardNumber} blocked");
                    return (200, null);
                case "POST orders":
                    return (200, TakeOrder(JObject.Parse(body)));
                case "POST status":
                    State.Statuses.Add(JObject.Parse(body));
                    Print($"school: status received: {body}");
                    return (200, null);
                case "POST store":
                    State.ReceivedStoreItems = JArray.Parse(body);
                    Print($"school: store items received: {body}");
                    return (200, null);
            }

            return (404, "not found");
        }

        /// <summary>
        /// An order is taken once per order id; the sum paid with the pupil's balance is taken off it.
        /// </summary>
        private string TakeOrder(JObject order)
        {
            if (State.Orders.Any(o => (string)o["OrderId"] == (string)order["OrderId"]))
            {
                Print($"school: order {order["OrderId"]} was received before");
                return null;
            }

            State.Orders.Add(order);
            var pupil = State.Children.FirstOrDefault(c => c.CardNumber == (string)order["CardNumber"]);
            if (pupil != null)
            {
                pupil.Balance -= (decimal)order["IikoPaySum"];
            }

            Print($"school: order received: {order.ToString(Formatting.None)}; balance of card {order["CardNumber"]}: {pupil?.Balance}");
            return null;
        }

        private void Print(string line)
        {
            Out.WriteLine(line);
            Out.Flush();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
