using System.Text.Json.Serialization;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels;

namespace Quadavel.Packages.Vibe.Player;

/// <summary>
/// Source-generated <see cref="JsonSerializerContext" /> that covers the DTOs
/// the Vibe runtime serializes and deserializes.
/// </summary>
[JsonSourceGenerationOptions(
	DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
	UseStringEnumConverter = true)]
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
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderOutputRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef.ProjectAsset),
	TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef.ProjectAsset),
	TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.SdfFontRef))]
[JsonSerializable(typeof(Quadavel.Packages.Vibe.Player.DomainModels.Assets.CutoutRigRef))]
internal partial class DemoSerializerContext : JsonSerializerContext;
