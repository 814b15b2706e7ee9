using System;
using System.Collections.Generic;
using System.Linq;

using Ninject;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

using Plugin.App.Helpers;
using Plugin.App.Models;
using Plugin.App.Cache;
using Plugin.App.Queues;
using Plugin.App.Wpf;
using Plugin.App.Processors;
using Plugin.App.Workers;
using Plugin.App.Handlers.IikoNotifications;
using Plugin.App.Handlers;
using SchoolRestClients.Clients;
using Plugin.App.Extensions;
using IikoServerClients.Clients;
using Serilog.Debugging;
using Serilog;

namespace Plugin
{
  [PluginLicenseModuleId(21016318)]
  public sealed class EntryPoint : IFrontPlugin
  {
    /// <summary>
    /// A LIFO stack, so teardown runs in the reverse of the order Run pushed items.
    /// </summary>
    private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();

    public EntryPoint()
    {
      try
      {
        string version = PluginContext.Integration.GetApplicationVersion();
        if (Version.Parse(version) < Version.Parse("7.9.0.0"))
        {
          throw new Exception($"The iikoFront:{version} version is not suitable for the plugin to work correctly, the minimum version is 7.9.x");
        }

        // Bindings are registered before Run starts the workers and handlers.
        InitializeComponents();
        Plugin.Run(subscriptions);
      }
      catch (Exception e)
      {
        // Uses the host's own log directly, because the Serilog logger may not be bound yet if the
        // failure came early, such as at the version check.
        Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
        throw;
      }
    }

    private void InitializeComponents()
    {
      // The config is loaded lazily on first resolution and then kept as a singleton; the client
      // bindings below read it through PluginContext.Config.
      PluginContext.Kernel
        .Bind<IConfig>()
        .ToMethod(context => LocalConfigLoader
          .Load(PluginContext.Integration))
        .InSingletonScope();

      // The cache and client factories below read PluginContext.Logger when they are first
      // resolved.
      InitializeLogger();
      // Persisted under the host's data storage directory in region "SendOrdersQueueData", with a
      // clean interval of two days.
      PluginContext.Kernel
        .Bind<ICache<SendOrdersQueueData>>()
        .ToMethod(context => new CacheBuilder()
          .SetFolderPath(PluginContext.Integration.GetDataStorageDirectoryPath())
          .SetRegionName("SendOrdersQueueData")
          .SetLogger(PluginContext.Logger)
          .SetCleanInterval(TimeSpan.FromDays(2))
          .GetCache<SendOrdersQueueData>())
        .InSingletonScope();

      // The queue wraps the singleton orders cache resolved through PluginContext.OrdersCache.
      PluginContext.Kernel
        .Bind<ICachedQueue<SendOrdersQueueData>>()
        .ToMethod(context => new CachedQueue<SendOrdersQueueData>(PluginContext.OrdersCache))
        .InSingletonScope();

      PluginContext.Kernel
       .Bind<IChildClient>()
       .ToMethod(context => new ChildClient(
           PluginContext.Config.SchoolApiBaseUrl,
           PluginContext.Config.ApiToken,
           PluginContext.Logger))
       .InSingletonScope();

      PluginContext.Kernel
       .Bind<IOrderClient>()
       .ToMethod(context => new OrderClient(
           PluginContext.Config.SchoolApiBaseUrl,
           PluginContext.Config.ApiToken,
           PluginContext.Logger))
       .InSingletonScope();
      PluginContext.Kernel
       .Bind<IStatusClient>()
       .ToMethod(context => new StatusClient(
           PluginContext.Config.SchoolApiBaseUrl,
           PluginContext.Config.ApiToken,
           PluginContext.Logger))
       .InSingletonScope();
      // Runs eagerly at this point, after the status client is bound but before the store, image
      // and store-iiko clients are.
      StatusNotifier.SendStatusNotify();
      PluginContext.Kernel
       .Bind<IStoreClient>()
       .ToMethod(context => new StoreClient(
           PluginContext.Config.SchoolApiBaseUrl,
           PluginContext.Config.ApiToken,
           PluginContext.Logger))
       .InSingletonScope();
      PluginContext.Kernel
       .Bind<IImageClient>()
       .ToMethod(context => new ImageClient(
           PluginContext.Integration.GetDataStorageDirectoryPath(),
           PluginContext.Logger))
       .InSingletonScope();
      // No singleton scope, so each resolution builds a new StoreIikoClient and calls
      // GetPosAuthenticateData again.
      PluginContext.Kernel
       .Bind<IStoreIikoClient>()
       .ToMethod(context => new StoreIikoClient(
           PluginContext.Config.GetPosAuthenticateData(),
           PluginContext.Logger));

      // A singleton, so every caller shares one CurrentView.
      PluginContext.Kernel
       .Bind<IViewSession>().To<ViewSession>()
       .InSingletonScope();
    }

    private void InitializeLogger()
    {
        // Each event is enriched with project, source and release properties and written to three
        // sinks: HTTP at Consts.ElkUrl, Sentry, and the host sink.
        PluginContext.Kernel
        .Bind<ILogger>()
        .ToMethod(context => new LoggerConfiguration()
          .Enrich.WithProperty("ProjectName", Consts.ProjectName)
          .Enrich.WithProperty("SourceName", Consts.SourceName)
          .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
          .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
          .WriteTo
          .Http(Consts.ElkUrl, null)
          .WriteTo
          .Sentry(o =>
          {
            o.Dsn = "https://public-key@sentry.example/1";
            o.SendDefaultPii = true;
            o.StackTraceMode = Sentry.StackTraceMode.Enhanced;
            o.Environment = Consts.ReleaseType;
            o.Release = Consts.ReleaseVersion;
            o.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Warning;
            // Only Warning and above reach Sentry, both as events and as breadcrumbs.
            o.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
            o.DefaultTags.Add("ProjectName", Consts.ProjectName);
            o.DefaultTags.Add("SourceName", Consts.SourceName);
            o.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
            o.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
          })
          .WriteTo
          .IikoSink(null)
          .CreateLogger())
        .InSingletonScope();
    }

    public void Dispose()
    {
      // A failure in Stop is logged but does not prevent the subscriptions below from being
      // disposed.
      try { Plugin.Stop(); }
      catch (Exception e) { Resto.Front.Api.PluginContext.Log.Error(e.Message, e); }

      while (subscriptions.Any())
      {
        IDisposable disposable = subscriptions.Pop();

        // A RemotingException is swallowed so the remaining subscriptions are still disposed; any
        // other exception propagates and ends the loop.
        try { disposable.Dispose(); }
        catch (System.Runtime.Remoting.RemotingException) { }
      }

      Resto.Front.Api.PluginContext.Log.Info("Plugin stopped.");
    }
  }
}
