/*
 * Declares the store's path holder and a source-generated JSON context for Stored, which writes
 * indented JSON, leaves out null properties and writes enums by name rather than number.
 */
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player;

public sealed partial class LauncherSettingsStore
{
    public sealed class Paths
    {
        public string SettingsPath { get; set; } = "";
        public string LocalDir { get; set; } = "";
    }

    [JsonSerializable(typeof(Stored))]
    [JsonSourceGenerationOptions(
        WriteIndented = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        UseStringEnumConverter = true)]
    internal partial class LauncherSettingsContext : JsonSerializerContext { }
}
