namespace GooglePlayGames
{
    /// <summary>
    /// These are consts, so their values are compiled into any assembly that references them.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// Short version of the current plugin.
        /// </summary>
        public const string VersionKeyCPP = "00911";

        public const string VersionKeyU5 = "00915";

        public const int VersionInt = 2337;

        public const string VersionString = "0.9.21";

        public const string VersionKey = "00921";

        /// <summary>
        /// The minimum version of GMS Core that the SDK is validated against.
        /// </summary>
        public const int MinGmsCoreVersionCode = 0;
    }
}
