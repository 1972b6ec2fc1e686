using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player.Assets.Manifest;

/// <summary>
/// Polymorphic base for entries in the project-asset manifest. The
/// discriminator field <c>"Type"</c> is written automatically by
/// <see cref="JsonDerivedTypeAttribute"/> — no hand-written converter is
/// needed. Entries use the short names (<c>"Texture"</c>, <c>"Audio"</c>).
///
/// Each entry carries:
/// <list type="bullet">
/// <item><see cref="Key"/>: the asset key the loaded asset is registered under.</item>
/// <item><see cref="Artifacts"/>: the baked payloads handed to the loader.</item>
/// <item><see cref="Loader"/>: an optional flag, omitted on the wire when false.</item>
/// </list>
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "Type")]
[JsonDerivedType(typeof(TextureEntry), "Texture")]
[JsonDerivedType(typeof(FontEntry),    "Font")]
[JsonDerivedType(typeof(SdfFontEntry), "SdfFont")]
[JsonDerivedType(typeof(DataEntry),    "Data")]
[JsonDerivedType(typeof(AudioEntry),   "Audio")]
[JsonDerivedType(typeof(MeshEntry),    "Mesh")]
[JsonDerivedType(typeof(CutoutRigEntry),"CutoutRig")]
public abstract record AssetEntry
{
    /// <summary>
    /// Because Key and Artifacts are required members, deserialization fails when either one is
    /// absent.
    /// </summary>
    public required string Key { get; init; }

    public required AssetArtifact[] Artifacts { get; init; }

    /// <summary>
    /// Written only when true, so a missing field reads back as false.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool Loader { get; init; }
}

public sealed record TextureEntry : AssetEntry;
public sealed record SdfFontEntry : AssetEntry;
public sealed record FontEntry : AssetEntry
{
    /// <summary>
    /// This default applies when the JSON omits Metadata.
    /// </summary>
    public FontMetadata Metadata { get; init; } = new(16);
}
public sealed record DataEntry : AssetEntry;
public sealed record AudioEntry : AssetEntry;
public sealed record MeshEntry : AssetEntry;
public sealed record CutoutRigEntry : AssetEntry;

/// <summary>The point size a font is rasterised at.</summary>
public sealed record FontMetadata(double Size);
