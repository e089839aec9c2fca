// Stand-in for the namespace of the Harmony that MelonLoader bundles; the patching is the real Lib.Harmony.
using System.Reflection;

namespace Harmony
{
    public class HarmonyMethod : HarmonyLib.HarmonyMethod
    {
        public HarmonyMethod(MethodInfo method) : base(method)
        {
        }
    }
}
