namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// One packaged artifact: a role plus its portable, never absolute, container path.
/// </summary>
/// <param name="Role">Catalog-owned role meaning, e.g. <c>"asset"</c>, <c>"stem"</c>, <c>"shader-library"</c>,
/// <c>"code"</c>, <c>"script-catalog"</c>.</param>
/// <param name="Path">Catalog-relative container path. Forward slashes.</param>
/// <param name="ContentType">Media type, or null when unknown.</param>
/// <param name="TargetPlatform">Build-resolved RID/platform selected for this artifact.</param>
/// <param name="Size">Packaged byte length, or null when unknown.</param>
public record AssetArtifact(
    string Role,
    string Path,
    string? ContentType = null,
    string? TargetPlatform = null,
    long? Size = null);
