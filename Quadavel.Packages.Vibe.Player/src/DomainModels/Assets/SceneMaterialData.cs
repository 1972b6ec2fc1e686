/*
 * Material data for imported meshes. Each texture slot names a source path, says whether the
 * texture is embedded and may carry a resolved TextureRef, and materials hold both
 * metallic/roughness and specular/shininess parameters.
 */
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public sealed record SceneMaterialTextureSlot(SceneMaterialTextureKind Kind, string SourcePath, bool IsEmbedded, TextureRef? Resolved = null)
{


	/// <summary>
	/// These explicit get-only properties replace the positional init accessors, so a
	/// with-expression cannot change these four values.
	/// </summary>
	public SceneMaterialTextureKind Kind { get; } = Kind;

	public string SourcePath { get; } = SourcePath;

	public bool IsEmbedded { get; } = IsEmbedded;

	public TextureRef? Resolved { get; } = Resolved;
}

public sealed class SceneMaterialData
{
	private readonly IReadOnlyList<string> _names = Array.Empty<string>();

	public required string Name { get; init; }

	public required SceneMaterialKind Kind { get; init; }

	/// <summary>
	/// When unset, a material is white, non-metallic and at mid roughness.
	/// </summary>
	public Vector3 BaseColor { get; init; } = Vector3.One;

	public float Metallic { get; init; }

	public float Roughness { get; init; } = 0.5f;

	public Vector3 SpecularColor { get; init; } = Vector3.One;

	public float Shininess { get; init; } = 32f;

	public IReadOnlyList<SceneMaterialTextureSlot> TextureSlots { get; init; }
		= Array.Empty<SceneMaterialTextureSlot>();
}
