/*
 * Starts the store worker at once and pushes it onto the given stack of disposables.
 */
using System;
using System.Collections.Generic;

namespace Plugin.App.Workers
{
    public static class Workers
    {
        public static void Initialize(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(new StoreWorker());
        }
    }
}
