/*
 * Static service locator over the Ninject kernel. Every property resolves its type through Get on
 * each access, so a binding's scope decides whether callers share an instance. Kernel reads the
 * controller's current kernel. After ResetModule or SetModule, all properties resolve from a new
 * kernel that holds only that module's bindings, not those added by EntryPoint.
 */
using System;

using Ninject;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

using Plugin.App.Cache;
using Plugin.App.Models;
using Plugin.App.Queues;
using Plugin.App.Wpf;
using SchoolRestClients.Clients;
using Ninject.Modules;
using IikoServerClients.Clients;

namespace Plugin
{
  /// <summary>
  /// Данный класс содержит глобальные данные любого плагина.
  /// </summary>
  public static class PluginContext
  {
    /// <summary>
    /// Created when the type is initialised, with PluginContextModule supplying the host service
    /// bindings.
    /// </summary>
    private static readonly NinjectController Controller = new NinjectController(new PluginContextModule());
    public static IKernel Kernel => Controller.Kernel;
    /// <summary>
    /// IikoLogger is the host's log, while Logger is the Serilog logger that EntryPoint binds.
    /// </summary>
    public static ILog IikoLogger => Get<ILog>();
    public static Serilog.ILogger Logger => Get<Serilog.ILogger>();
    public static ICredentials Credentials => Get<ICredentials>();
    public static System.IServiceProvider Services => Get<System.IServiceProvider>();
    public static ILicensingService Licensing => Get<ILicensingService>();
    public static IOperationService Operations => Get<IOperationService>();
    public static INotificationService Notifications => Get<INotificationService>();
    public static IPluginIntegrationService Integration => Get<IPluginIntegrationService>();
    public static IViewSession ViewSession => Get<IViewSession>();
    public static IConfig Config => Get<IConfig>();
    public static ICache<SendOrdersQueueData> OrdersCache => Get<ICache<SendOrdersQueueData>>();
    public static ICachedQueue<SendOrdersQueueData> OrdersSendQueue => Get<ICachedQueue<SendOrdersQueueData>>();
    public static IChildClient ChildClient => Get<IChildClient>();
    public static IOrderClient OrderClient => Get<IOrderClient>();
    public static IImageClient ImageClient => Get<IImageClient>();
    public static IStoreIikoClient StoreIikoClient => Get<IStoreIikoClient>();
    public static IStoreClient StoreClient => Get<IStoreClient>();
    public static IStatusClient StatusClient => Get<IStatusClient>();
    /// <summary>
    /// Kernel.Get throws an ActivationException when no binding can satisfy T.
    /// </summary>
    public static T Get<T>() => Kernel.Get<T>();
    public static void ResetModule() =>   Controller.ResetModule();
    public static void SetModule(NinjectModule module) => Controller.SetModule(module);
  }
}
