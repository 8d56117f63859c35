namespace GooglePlayGames
{
    /// <summary>
    /// Being const, these values compile into callers, so changing one needs dependent code
    /// rebuilt.
    /// </summary>
    public class PluginVersion
    {
        public const string VersionKeyCPP = "00911";

        public const string VersionKeyU5 = "00915";

        public const int VersionInt = 2337;

        public const string VersionString = "0.9.21";

        public const string VersionKey = "00921";

       /// <summary>
       /// The minimum GMS core version code that is supported for this version of the plugin.
       /// </summary>
       public const int MinGmsCoreVersionCode = 0;
    }
}
