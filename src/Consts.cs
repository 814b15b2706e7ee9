/*
 * Compile-time integer and string constants shared across the plugin; PluginName is the source
 * passed with every message from the operation-service helpers.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;

        public const string ProjectName = "iiko-school";

        public const string PluginName = "SchoolPlugin";

        public const string SourceName = "iiko-school-plugin";

        public const string IikoUserPin = "<iiko-user-pin>";

        public const string IikoPayTypeKey = "72384";

        public const string SentryDsn = "https://00000000000000000000000000000000@sentry.example/40";

        public const string ElkUrl = "https://logs.example";

        public const string ReleaseVersion = "0.8.15";

        public const string ReleaseType = "dev";
    }
}
