// Stand-in for MelonLoader, the loader that puts the mod into the game: only what src/ and the example call.
using System;
using System.Reflection;

namespace MelonLoader
{
    public abstract class MelonMod
    {
        public HarmonyLib.Harmony harmonyInstance;

        protected MelonMod() => harmonyInstance = new HarmonyLib.Harmony(GetType().FullName);

        public Assembly Assembly => GetType().Assembly;

        public virtual void OnApplicationStart()
        {
        }

        public virtual void OnLevelWasInitialized(int level)
        {
        }
    }

    public static class MelonLogger
    {
        public static void Log(string message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonInfoAttribute : Attribute
    {
        public Type Type { get; }
        public string Name { get; }
        public string Version { get; }
        public string Author { get; }

        /// <summary>
        /// This stub drops downloadLink, whereas MelonLoader's attribute keeps it as DownloadLink.
        /// </summary>
        public MelonInfoAttribute(Type type, string name, string version, string author, string downloadLink = null)
        {
            Type = type;
            Name = name;
            Version = version;
            Author = author;
        }
    }
}
