/*
 * Plugin settings: logging flag, machine id, school API base URL and token, and server connection
 * details with a nullable port.
 */
using System;

namespace Plugin.App.Models
{
    public interface IConfig
    {
        bool EnableAdvancedLogging { get; set; }

        Guid MachineId { get; set; }

        string SchoolApiBaseUrl { get; set; }

        string ApiToken { get; set; }

        string IikoDomen { get; set; }

        int? IikoPort { get; set; }

        string IikoLogin { get; set; }

        string IikoPassword { get; set; }
    }
}
