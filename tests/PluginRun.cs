/*
 * Sets up a test run of the plug-in. The constructor makes a new temp folder with a photo file,
 * fills a State with two pupils and writes config.xml pointing at a loopback port. Unless told
 * otherwise, it also starts StandInServer on that port with the same State. Load then installs
 * FrontHost on the folder and creates the EntryPoint, so tests call it after construction.
 * ChangeOrder and Printed drive the host and read its output, and WaitFor polls for effects that
 * arrive later.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Plugin.App.Extensions;
using Plugin.App.Models;
using Resto.Front.Api.InMemory;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>
    /// The plug-in loaded by the in-memory host on a new data folder, with the stand-in server on a
    /// free loopback port: pupil 1001 (blocked, balance 10, one photo) and pupil 2002 (balance 100).
    /// </summary>
    public sealed class PluginRun : IDisposable
    {
        /// <summary>
        /// Set when the fields are initialized, before the constructor body runs, so WriteConfig
        /// and StartServer already see it.
        /// </summary>
        public readonly int Port = FreePort();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        public readonly State State;
        public FrontHost Host;
        public StandInServer Server;
        public EntryPoint Plugin;

        public PluginRun(string token = "token", string password = "secret", bool startServer = true)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, "photo.png"), new byte[] { 1, 2, 3 });
            // State keeps the fixed values "token" and "secret", while the config takes the
            // arguments, so passing other values makes the config disagree with State.
            State = new State
            {
                ApiToken = "token",
                PhotoFolder = Folder,
                BackOfficeLogin = "admin",
                BackOfficePassword = "secret",
                StoreItems = JArray.Parse("[{\"Id\":\"3f1c2a54-6b1e-4c53-9d43-0c6a5a1b2e01\",\"Name\":\"Чай\",\"Price\":15.0}]")
            };
            State.Children.Add(new Pupil { CardNumber = "1001", LastName = "Иванов", Balance = 10, IsCardBlocked = true, Photos = { "photo.png" } });
            State.Children.Add(new Pupil { CardNumber = "2002", LastName = "Петрова", Balance = 100 });
            WriteConfig(new Config { MachineId = Guid.NewGuid() }, token, password);

            // With startServer false, Server stays null until StartServer is called; Dispose
            // handles that through the null-conditional call.
            if (startServer)
            {
                StartServer();
            }
        }

        public void WriteConfig(Config config, string token = "token", string password = "secret")
        {
            // The school API URL and IikoPort both use Port, so the one server answers both.
            config.SchoolApiBaseUrl = $"http://localhost:{Port}/";
            config.ApiToken = token;
            config.IikoPort = Port;
            config.IikoLogin = "admin";
            config.IikoPassword = password;
            File.WriteAllText(ConfigPath, config.ToXML());
        }

        public string ConfigPath => Path.Combine(Folder, "config.xml");

        public void StartServer() => Server = new StandInServer(Port, State);

        public PluginRun Load(string version = "8.9.0.0")
        {
            Host = new FrontHost(Folder, version).Install();
            Plugin = new EntryPoint();
            return this;
        }

        public void Unload()
        {
            // The null-conditional call and the reset to null let Unload run again, as Dispose
            // does after an explicit Unload.
            Plugin?.Dispose();
            Plugin = null;
        }

        public Order ChangeOrder(Guid id, string cardNumber, decimal sum, string status = "New", string payments = "[]")
        {
            // Newtonsoft accepts single quotes and unquoted keys here. payments is inserted as raw
            // text, so it must be JSON array text. For example, sum 30 gives one item with Amount
            // 2 and Sum 30.
            return Host.ChangeOrder(JObject.Parse($"{{Id:'{id}',Status:'{status}',CardNumber:'{cardNumber}',Items:[{{Name:'Булочка',Amount:2,Sum:{sum}}}],Payments:{payments}}}").ToObject<Order>());
        }

        /// <summary>
        /// ToArray copies Lines before the search.
        /// </summary>
        public bool Printed(string start, string part) => Host.Lines.ToArray().Any(l => l.StartsWith(start) && l.Contains(part));

        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            // Checks every 100 ms until the condition holds or the deadline passes. The Assert
            // checks once more, so the state at the end decides the result.
            for (var end = DateTime.Now.AddSeconds(seconds); !condition() && DateTime.Now < end;)
            {
                Thread.Sleep(100);
            }

            Assert.True(condition());
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Unload();
            Server?.Dispose();
        }
    }
}
