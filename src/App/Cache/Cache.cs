/*
 * Stores typed values as JSON strings in a file-backed cache, scoped to one region so several
 * caches can share a folder. Each operation builds a fresh FileCache from FolderPath and
 * CleanInterval, which CacheBuilder sets. Writes expire CleanInterval after they happen, and reads
 * deserialize with the same JSON settings.
 */
using Newtonsoft.Json;
using Plugin.App.Extensions;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;

namespace Plugin.App.Cache
{
    public class Cache<TValue> : ICache<TValue>
         where TValue : class
    {
        public string RegionName { get; internal set; }

        public string FolderPath { get; internal set; }

        public TimeSpan CleanInterval { get; internal set; }

        public ILogger Logger { get; internal set; }

        internal JsonSerializerSettings JsonSerializerSettings { get; set; }

        /// <summary>
        /// A new instance is built on each access, so nothing is kept open between calls.
        /// </summary>
        private FileCache FileCache
        {
            get
            {
                return new FileCache(
                    FolderPath,
                    false,
                    CleanInterval);
            }
        }

        private DateTimeOffset AbsoluteExpiration
        {
            get
            {
                return DateTimeOffset.Now.Add(CleanInterval);
            }
        }

        public Cache()
        {
        }

        public void Clear()
        {
            FileCache.Flush(RegionName);
            // The doubled braces leave literal {Method} and {RegionName} placeholders for Serilog
            // to fill from the arguments; with no logger the call is skipped.
            Logger?.Information($"Cache call '{{Method}}' \nfrom '{{RegionName}}'", nameof(Clear), RegionName);
        }

        public void Remove(string key)
        {
            FileCache.Remove(key, RegionName);
            Logger?.Information($"Cache call '{{Method}}' with key '{{Key}}' \nfrom '{{RegionName}}'", nameof(Remove), key, RegionName);
        }

        public IEnumerable<string> GetKeys()
        {
            return FileCache.GetKeys(RegionName);
        }

        public IDictionary<string, TValue> GetAll()
        {
            // Entries whose stored value is not a string, or whose key or value is blank, are
            // dropped before deserializing; a region with JSON under "a" and whitespace under "b"
            // yields only "a".
            return FileCache.GetValues(GetKeys(), RegionName)
                .ToDictionary(kv => kv.Key, kv => kv.Value as string)
                .GetWithoutNull()
                .ToDictionary(i => i.Key, i => JsonConvert.DeserializeObject<TValue>(i.Value,JsonSerializerSettings));
        }

        public TValue Get(string key)
        {
            var value = FileCache.Get(key, RegionName)?.ToString();

            // A missing, null or blank entry gives null rather than a deserialization error.
            if (string.IsNullOrWhiteSpace(value))
            {
                return default(TValue);
            }

            return JsonConvert.DeserializeObject<TValue>(value,JsonSerializerSettings);
        }

        public void Set(string key, TValue value)
        {
            var objectValue = JsonConvert.SerializeObject(value,JsonSerializerSettings);

            // With a two-day CleanInterval, an entry written now expires two days later.
            FileCache.Set(key, objectValue, AbsoluteExpiration, RegionName);

            Logger?.Information($"Cache call '{{Method}}' with key '{{Key}}' \n" +
                $"value: {{@Value}}\n" +
                $"from '{{RegionName}}'", nameof(Set), key, value, RegionName);
        }

        public bool Contains(string key)
        {
            return FileCache.Contains(key, RegionName);
        }

        /// <summary>
        /// Deserializes every entry in the region to test the predicate, so cost grows with the
        /// region's size.
        /// </summary>
        public bool Contains(Func<TValue, bool> func)
        {
            return GetAll()
                .Select(item => item.Value)
                .Any(func);
        }
    }
}
