/*
 * Wraps the front API's notification, error and warning messages so each is shown under
 * Consts.PluginName with a five-second default display time.
 */
using System;
using Resto.Front.Api;

namespace Plugin.App.Extensions
{
    public static class OperationServiceExtensions
    {
        public static void AddNotificationMessage(this IOperationService operationService, string message, TimeSpan? timeout = null)
        {
            // Only a null timeout is replaced; an explicit value, including zero, passes through
            // unchanged, and the two methods below follow the same rule.
            timeout = timeout ?? TimeSpan.FromSeconds(5);

            operationService.AddNotificationMessage(message, Consts.PluginName, timeout);
        }

        public static void AddErrorMessage(this IOperationService operationService, string message, TimeSpan? timeout = null)
        {
            timeout = timeout ?? TimeSpan.FromSeconds(5);

            operationService.AddErrorMessage(message, Consts.PluginName, timeout);
        }

        public static void AddWarningMessage(this IOperationService operationService, string message, TimeSpan? timeout = null)
        {
            timeout = timeout ?? TimeSpan.FromSeconds(5);

            operationService.AddWarningMessage(message, Consts.PluginName, timeout);
        }
    }
}
