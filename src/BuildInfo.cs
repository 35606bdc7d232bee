/*
 * Holds the mod's name, author, version and download link as constants, which the assembly-level
 * MelonInfo attribute reads to register the mod with MelonLoader.
 */
using System;
using MelonLoader;

[assembly: MelonInfo(typeof(FloorOne_Telnerex_36.FloorOne_Telnerex_36), FloorOne_Telnerex_36.BuildInfo.Name, FloorOne_Telnerex_36.BuildInfo.Version, FloorOne_Telnerex_36.BuildInfo.Author, FloorOne_Telnerex_36.BuildInfo.DownloadLink)]

namespace FloorOne_Telnerex_36
{
    public static class BuildInfo
    {
        public const string Name = "FloorOne_Telnerex_36";
        public const string Author = "Unknown";
        public const string Company = null;
        public const string Version = "1.0.0";
        public const string DownloadLink = null;
    }
}
