using Quadavel.Packages.Vibe.Player.Assets.Manifest;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Splits a <see cref="AssetEntry"/>[] by phase precedence.
/// <para>
/// Is-loader entries go in phase 1; everything else goes in phase 2.
/// </para>
/// </summary>
internal static class AssetEntryPhases
{
    /// <summary>
    /// Each array keeps the input order; empty input yields two empty arrays.
    /// </summary>
    public static (AssetEntry[] Loaders, AssetEntry[] Regular) Split(AssetEntry[] entries)
        => (entries.Where(e => e.Loader).ToArray(), entries.Where(e => !e.Loader).ToArray());
}
