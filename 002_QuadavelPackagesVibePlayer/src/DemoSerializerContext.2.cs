using System.Text.Json.Serialization;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels;

namespace Quadavel.Packages.Vibe.Player;

// Compile-time JSON metadata exists only for the types listed here, so each new serialized type
// must be added. Enums are written by member name, so renaming a member breaks existing files.
// Only nulls are omitted; zero and false are still written. The two nested ProjectAsset types need
// distinct TypeInfoPropertyName values, or their generated names collide.
[JsonSourceGenerationOptions(
    UseStringEnumConverter = true,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(AssetManifest))]
[JsonSerializable(typeof(MeshEntry))]
[JsonSerializable(typeof(SdfFontMetricsDto))]
[JsonSerializable(typeof(LegacyAssetManifest))]
[JsonSerializable(typeof(ProjectConfig))]
[JsonSerializable(typeof(LauncherSettingsStore.Stored))]
[JsonSerializable(typeof(PatchDto))]
[JsonSerializable(typeof(AnimationTimelineDto))]
[JsonSerializable(typeof(SequencerStateDto))]
[JsonSerializable(typeof(PatternStateDto))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderOutputRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef))]
[JsonSerializable(
    typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef.ProjectAsset),
    TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef))]
[JsonSerializable(
    typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef.ProjectAsset),
    TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SdfFontRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.CutoutRigRef))]
internal partial class DemoSerializerContext : JsonSerializerContext
{
}
