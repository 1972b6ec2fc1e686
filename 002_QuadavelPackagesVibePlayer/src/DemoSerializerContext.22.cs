using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;

namespace Quadavel.Packages.Vibe.Player;

#pragma warning disable 1591
// Enums are written by member name, so renaming a member breaks reading files saved before. Nulls
// are left out on write only. Both nested types are named ProjectAsset, so each needs its own
// TypeInfoPropertyName or the generated properties would clash. A type missing from this list gets
// no generated metadata.
[JsonSourceGenerationOptions(UseStringEnumConverter = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(AssetManifest))]
[JsonSerializable(typeof(MeshEntry))]
[JsonSerializable(typeof(SdfFontMetricsDto))]
[JsonSerializable(typeof(LegacyAssetManifest))]
[JsonSerializable(typeof(ProjectConfig))]
[JsonSerializable(typeof(LauncherSettingsStore.Stored))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.PatchDto))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.AnimationTimelineDto))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.SequencerStateDto))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderOutputRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef.ProjectAsset), TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.SdfFontRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.CutoutRigRef))]
internal partial class DemoSerializerContext : JsonSerializerContext
{
}
#pragma warning restore 1591
