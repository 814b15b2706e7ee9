/*
 * Starts the plugin's long-lived parts: Run initialises the workers with the shared stack, then
 * pushes three handlers and a processor onto it for EntryPoint.Dispose to dispose.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Handlers;
using Plugin.App.Handlers.IikoNotifications;
using Plugin.App.Processors;
using Plugin.App.Workers;

namespace Plugin
{
  public static class Plugin
  {
    /// <summary>
    /// Запуск плагина.
    /// </summary>
    /// <param name="subscriptions">Коллекция контейнеров подписок.</param>
    public static void Run(Stack<IDisposable> subscriptions)
    {
      Workers.Initialize(subscriptions);

      // Push order sets teardown order: disposal pops from the top, so SyncProcessor is disposed
      // first and PaymentScreenHandler last.
      subscriptions.Push(new PaymentScreenHandler());
      subscriptions.Push(new OrderChangedHandler());
      subscriptions.Push(new OrderScreenHandler());
      subscriptions.Push(new SyncProcessor());
    }

    /// <summary>
    /// Остановка плагина.
    /// </summary>
    public static void Stop()
    {

    }
  }
}
