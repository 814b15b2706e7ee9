/*
 * Binds host API services into the kernel, each factory reading the matching member of
 * Resto.Front.Api.PluginContext. No scope is set, so every resolution runs its factory again.
 */
using Ninject.Modules;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace Plugin
{
  public class PluginContextModule : NinjectModule
  {
    public override void Load()
    {
      Bind<ILog>()
        .ToMethod(context => Resto.Front.Api.PluginContext.Log);

      // Each ICredentials resolution calls AuthenticateByPin again, because the binding has no
      // singleton scope.
      Bind<ICredentials>()
        .ToMethod(context => Resto.Front.Api.PluginContext.Operations.AuthenticateByPin("YOUR_PIN"));

      Bind<System.IServiceProvider>()
        .ToMethod(context => Resto.Front.Api.PluginContext.Services);

      Bind<IOperationService>().ToMethod(context => Resto.Front.Api.PluginContext.Operations);

      Bind<INotificationService>()
        .ToMethod(context => Resto.Front.Api.PluginContext.Notifications);

      Bind<IPluginIntegrationService>()
        .ToMethod(context => Resto.Front.Api.PluginContext.Integration);
    }
  }
}
