/*
 * Holds plugin version constants: several version key strings, an integer version, a dotted
 * version string and a minimum GMS core version code.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";
        public const int VersionInt = 2337;
        public const string VersionString = "0.9.21";
        public const string VersionKey = "00921";
        public const int MinGmsCoreVersionCode = 0;
    }

}
