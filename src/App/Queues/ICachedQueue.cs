/*
 * Queue contract for class items: enqueue, dequeue, peek, and a predicate test over queued items.
 */
using Plugin.App.Cache;
using System;

namespace Plugin.App.Queues
{
    public interface ICachedQueue<T>
        where T : class
    {
        bool Contains(Func<T, bool> func);

        T Dequeue();

        void Enqueue(T item);

        T Peek();
    }
}
