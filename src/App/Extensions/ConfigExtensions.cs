/*
 * Copies the login, password, port and domain settings of an IConfig into authentication data,
 * without validation; the nullable port is copied as is.
 */
using IikoServerClients.Models;
using Plugin.App.Models;

namespace Plugin.App.Extensions
{
    public static class ConfigExtensions
    {
        public static PosAuthenticateData GetPosAuthenticateData(this IConfig config)
        {
            return new PosAuthenticateData
            {
                Login = config.IikoLogin,
                Password = config.IikoPassword,
                Port = config.IikoPort,
                Server = config.IikoDomen
            };
        }
    }
}
