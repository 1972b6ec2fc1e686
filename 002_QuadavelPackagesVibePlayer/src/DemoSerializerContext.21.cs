namespace Quadavel.Packages.Vibe.Player;

using System.Text.Json.Serialization;

// Compile-time JSON metadata exists only for the types listed here, so a new persisted shape must
// be added or serializing it through this context fails. Both nested ProjectAsset types need
// distinct TypeInfoPropertyName values because their shared simple name would otherwise produce
// clashing generated properties. Enums travel as names, so renaming a member breaks stored files.
[JsonSourceGenerationOptions(UseStringEnumConverter = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetManifest))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig))]
[JsonSerializable(typeof(LauncherSettingsStore.Stored))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.AnimationTimelineDto))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerStateDto))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderOutputRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef.ProjectAsset), TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SdfFontRef))]
[JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.CutoutRigRef))]
internal partial class DemoSerializerContext: JsonSerializerContext
{
}
