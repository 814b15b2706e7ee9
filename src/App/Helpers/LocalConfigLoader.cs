using System;
using System.IO;
using Plugin.App.Extensions;
using Plugin.App.Models;
using Resto.Front.Api;

namespace Plugin.App.Helpers
{
    public static class LocalConfigLoader
    {
        public const string FileName = "config.xml";

        /// <summary>
        /// Reads config.xml from the host's data storage directory. Where the file is missing, writes
        /// one with default values and a new MachineId, so a first run leaves a file to fill in.
        /// </summary>
        public static IConfig Load(IPluginIntegrationService integration)
        {
            var directory = integration.GetDataStorageDirectoryPath();
            var path = Path.Combine(directory, FileName);

            if (File.Exists(path))
            {
                return File.ReadAllText(path).GetObjectFromXML<Config>();
            }

            var config = new Config { MachineId = Guid.NewGuid() };

            Directory.CreateDirectory(directory);
            File.WriteAllText(path, config.ToXML());

            return config;
        }
    }
}
