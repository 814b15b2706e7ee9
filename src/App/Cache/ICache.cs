/*
 * Typed keyed-store contract scoped to one region: exposes its folder, region and clean interval,
 * plus get, set, remove, clear, key listing and lookups by key or predicate.
 */
using System;
using System.Collections.Generic;

namespace Plugin.App.Cache
{
    public interface ICache<TValue> where TValue : class
    {
        TimeSpan CleanInterval { get; }
        string FolderPath { get; }
        string RegionName { get; }

        void Clear();
        bool Contains(Func<TValue, bool> func);
        bool Contains(string key);
        TValue Get(string key);
        IDictionary<string, TValue> GetAll();
        IEnumerable<string> GetKeys();
        void Remove(string key);
        void Set(string key, TValue value);
    }
}
