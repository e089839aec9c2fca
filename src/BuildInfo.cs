using System;
using MelonLoader;

[assembly: MelonInfo(typeof(SmartPistol.EnemyTargeter), SmartPistol.BuildInfo.Name, SmartPistol.BuildInfo.Version, SmartPistol.BuildInfo.Author, SmartPistol.BuildInfo.DownloadLink)]

namespace SmartPistol
{
    /// <summary>
    /// Compile-time constants identifying this mod; consts are copied into any assembly that
    /// references them.
    /// </summary>
    public static class BuildInfo
    {
        public const string Name = "SmartPistol"; // Name of the Mod.  (MUST BE SET)
        public const string Author = "velvato"; // Author of the Mod.  (Set as null if none)
        public const string Company = null; // Company that made the Mod.  (Set as null if none)
        public const string Version = "1.2.0"; // Version of the Mod.  (MUST BE SET)
        public const string DownloadLink = null; // Download Link for the Mod.  (Set as null if none)
    }
}
