// Stand-in for the IL2CPP interop library (UnhollowerRuntimeLib): the types injected into the IL2CPP
// domain, which the engine's stand-in needs before it creates a mod's component.
using System;
using System.Collections.Generic;

namespace UnhollowerRuntimeLib
{
    public static class ClassInjector
    {
        internal static readonly HashSet<Type> registered = new HashSet<Type>();

        public static void RegisterTypeInIl2Cpp<T>() where T : class => registered.Add(typeof(T));
    }
}
