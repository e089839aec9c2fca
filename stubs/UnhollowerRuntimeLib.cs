// Stand-in for the loader's class injector: it records the mod types that AddComponent may then build.
using System;
using System.Collections.Generic;

namespace UnhollowerRuntimeLib
{
    public static class ClassInjector
    {
        internal static readonly HashSet<Type> registered = new HashSet<Type>();

        public static void RegisterTypeInIl2Cpp<T>() => registered.Add(typeof(T));
    }
}
