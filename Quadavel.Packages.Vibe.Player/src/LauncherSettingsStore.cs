/*
 * Persists a subset of player options as JSON in a per-group, per-demo folder under local
 * application data. Save flattens the resolution into separate width and height fields, and Load
 * reverses that, returning null when the file is absent, holds JSON null, or reading fails with an
 * I/O, JSON or access error.
 */
using System.Text.Json;
using Quadavel.Packages.Vibe.Player.CommandLine;

namespace Quadavel.Packages.Vibe.Player;

public sealed partial class LauncherSettingsStore
{
    private readonly string _directory;
    public LauncherSettingsStore(string directory) { _directory = directory; }

    public string FilePath => Path.Combine(_directory, "launcher.json");

    /// <summary>
    /// Both names pass through SafeName, so "a:b." becomes "a_b"; DoNotVerify yields the path even
    /// before the folder exists.
    /// </summary>
    public static LauncherSettingsStore For(string group, string demo) =>
        new LauncherSettingsStore(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), SafeName(group), SafeName(demo)));

    /// <summary>Loads the persisted settings, or null if there are none (or they're unreadable).</summary>
    public PlayerOptions? Load()
    {
        try
        {
            if (!File.Exists(FilePath)) return null;
            var s = JsonSerializer.Deserialize(File.ReadAllText(FilePath), DemoSerializerContext.Default.Stored);
            return s is null ? null : ToOptions(s);
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    public void Save(PlayerOptions chosen)
    {
        // For never creates the folder, so Save does it before writing; this is a no-op if it
        // already exists.
        Directory.CreateDirectory(_directory);
        var json = JsonSerializer.Serialize(ToStored(chosen), DemoSerializerContext.Default.Stored);
        File.WriteAllText(FilePath, json);
    }

    public void Reset() { if (File.Exists(FilePath)) File.Delete(FilePath); }

    /// <summary>
    /// Every field is nullable, so unset options round-trip as null.
    /// </summary>
    internal sealed record Stored(bool? Fullscreen, int? Width, int? Height, int? Monitor, bool? Vsync, int? Msaa);

    private static Stored ToStored(PlayerOptions o) => new(o.Fullscreen, o.Resolution?.Width, o.Resolution?.Height, o.Monitor, o.Vsync, o.Msaa);

    /// <summary>
    /// A resolution is restored only when both width and height were stored; either alone gives
    /// null.
    /// </summary>
    private static PlayerOptions ToOptions(Stored s) => new()
    {
        Fullscreen = s.Fullscreen, Monitor = s.Monitor, Vsync = s.Vsync, Msaa = s.Msaa,
        Resolution = s is { Width: int w, Height: int h } ? (w, h) : null,
    };

    /// <summary>Replaces characters that are illegal in a Windows directory name with underscores; keeps the names readable.</summary>
    private static string SafeName(string name) =>
        "<>:\"/\\|?*".Aggregate(name, (s, c) => s.Replace(c, '_')).TrimEnd('.', ' ');
}
