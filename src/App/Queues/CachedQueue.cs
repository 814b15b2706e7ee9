using System;
using System.Linq;
using Plugin.App.Cache;

namespace Plugin.App.Queues
{
    /// <summary>
    /// A FIFO kept in the given cache, so queued items outlive a restart. Keys are zero-padded ticks
    /// that grow with every Enqueue, so their ordinal order is the enqueue order.
    /// </summary>
    public class CachedQueue<T> : ICachedQueue<T>
        where T : class
    {
        private readonly ICache<T> cache;
        private readonly object sync = new object();
        private long lastKey;

        public CachedQueue(ICache<T> cache)
        {
            this.cache = cache;
            // Continues after the keys left by an earlier instance on the same cache.
            lastKey = cache.GetKeys().Select(long.Parse).DefaultIfEmpty(0).Max();
        }

        public bool Contains(Func<T, bool> func)
        {
            return cache.Contains(func);
        }

        public T Dequeue()
        {
            lock (sync)
            {
                var key = HeadKey();

                if (key == null)
                {
                    return null;
                }

                var item = cache.Get(key);
                cache.Remove(key);

                return item;
            }
        }

        public void Enqueue(T item)
        {
            lock (sync)
            {
                lastKey = Math.Max(DateTime.UtcNow.Ticks, lastKey + 1);
                cache.Set(lastKey.ToString("D19"), item);
            }
        }

        public T Peek()
        {
            lock (sync)
            {
                var key = HeadKey();

                return key == null ? null : cache.Get(key);
            }
        }

        private string HeadKey()
        {
            return cache.GetKeys().OrderBy(key => key, StringComparer.Ordinal).FirstOrDefault();
        }
    }
}
