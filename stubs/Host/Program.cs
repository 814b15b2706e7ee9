// Host example: does the POS front host's part and no more. It sets up the in-memory host on a data
// storage folder and an application version, constructs the plug-in, delivers each order state read
// from standard input (one JSON object a line) as the current order's change, and disposes the
// plug-in at the end of input. What the plug-in does to the host is printed.
// Usage: Host.exe DATA_FOLDER [APPLICATION_VERSION]
using System;
using System.IO;
using Newtonsoft.Json;
using Resto.Front.Api.InMemory;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new FrontHost(Path.GetFullPath(args[0]), args.Length > 1 ? args[1] : "8.9.0.0") { Out = Console.Out }.Install();
            Plugin.EntryPoint plugin;

            try
            {
                plugin = new Plugin.EntryPoint();
            }
            catch (Exception)
            {
                // The plug-in has written the reason to the host log.
                return 1;
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    host.ChangeOrder(JsonConvert.DeserializeObject<Order>(line));
                }
            }

            plugin.Dispose();
            return 0;
        }
    }
}
