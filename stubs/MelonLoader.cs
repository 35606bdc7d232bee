// Stand-in for the MelonLoader mod loader's API (namespace MelonLoader): the mod's base class, the
// assembly attribute that the loader finds a mod by, and the logger, which writes to the console.
using System;

namespace MelonLoader
{
    public abstract class MelonMod
    {
        public virtual void OnApplicationStart() { }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonInfoAttribute : Attribute
    {
        public MelonInfoAttribute(Type type, string name, string version, string author, string downloadLink = null)
        {
            SystemType = type;
            Name = name;
            Version = version;
            Author = author;
        }

        public Type SystemType { get; }
        public string Name { get; }
        public string Version { get; }
        public string Author { get; }
    }

    public static class MelonLogger
    {
        public static void Msg(string txt) => Console.WriteLine(txt);
    }
}
