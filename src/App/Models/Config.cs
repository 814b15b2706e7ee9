using System;

namespace Plugin.App.Models
{
    /// <summary>
    /// Read from config.xml in the host's data storage directory; see LocalConfigLoader.
    /// </summary>
    public class Config : IConfig
    {
        public bool EnableAdvancedLogging { get; set; }

        public Guid MachineId { get; set; }

        public string SchoolApiBaseUrl { get; set; } = "http://localhost:5080/";

        public string ApiToken { get; set; } = "";

        public string IikoDomen { get; set; } = "http://localhost";

        public int? IikoPort { get; set; } = 5080;

        public string IikoLogin { get; set; } = "";

        public string IikoPassword { get; set; } = "";
    }
}
