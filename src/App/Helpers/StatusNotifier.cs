using System;

namespace Plugin.App.Helpers
{
    public static class StatusNotifier
    {
        /// <summary>
        /// Sends the machine id and the release version to the school server. Uses only the config,
        /// the logger and the status client; a failure is logged, so the plugin still loads.
        /// </summary>
        public static void SendStatusNotify()
        {
            try
            {
                PluginContext.StatusClient.SendStatus(PluginContext.Config.MachineId, Consts.ReleaseVersion);
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "При отправке статуса на сервер произошел сбой: {ExMessage}", ex.Message);
            }
        }
    }
}
