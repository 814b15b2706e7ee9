/*
 * Fluent builder that collects cache settings and hands them to new Cache<T> instances; each
 * setter overwrites one field and returns the builder for chaining, with no validation. Caches
 * built from one builder share its region and the same JSON settings object.
 */
using Newtonsoft.Json;
using Plugin.App.Extensions;
using Plugin.App.Queues;
using Serilog;
using System;

namespace Plugin.App.Cache
{
    public class CacheBuilder
    {
        private string _folderPath;
        private string _regionName;
        private TimeSpan _cleanInterval;
        /// <summary>
        /// Stays null unless SetLogger is called, in which case the caches skip logging.
        /// </summary>
        private ILogger _logger;
        private JsonSerializerSettings _jsonSerializerSettings;

        public CacheBuilder()
        {
            _folderPath = "cache";
            // A fresh GUID per builder, so caches from separately created builders do not share a
            // region unless SetRegionName is called.
            _regionName = Guid.NewGuid().ToString();
            _cleanInterval = TimeSpan.FromDays(2);
            // Reference loops are written rather than rejected, and deserializing replaces
            // collections a constructor pre-fills instead of adding to them.
            _jsonSerializerSettings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
        }

        public CacheBuilder SetFolderPath(string folderPath)
        {
            _folderPath = folderPath;

            return this;
        }

        public CacheBuilder SetRegionName(string regionName)
        {
            _regionName = regionName;

            return this;
        }

        public CacheBuilder SetCleanInterval(TimeSpan cleanInterval)
        {
            _cleanInterval = cleanInterval;

            return this;
        }

        public CacheBuilder SetLogger(ILogger logger)
        {
            _logger = logger;

            return this;
        }

        public CacheBuilder SetJsonSerializerSettings(JsonSerializerSettings jsonSerializerSettings)
        {
            _jsonSerializerSettings = jsonSerializerSettings;

            return this;
        }

        public ICache<T> GetCache<T>() where T : class
        {
            return new Cache<T>
            {
                FolderPath = _folderPath,
                RegionName = _regionName,
                CleanInterval = _cleanInterval,
                JsonSerializerSettings = _jsonSerializerSettings,
                Logger = _logger
            };
        }
    }
}
