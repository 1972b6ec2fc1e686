/*
 * Base for every imported scene node, holding translation, rotation and scale that default to
 * identity, the parent node's name (empty when unset) and skeletal clips.
 */
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public abstract class SceneNodeData
{
	public Vector3 NodeTranslation { get; init; } = Vector3.Zero;

	public Quaternion NodeRotation { get; init; } = Quaternion.Identity;

	public Vector3 NodeScale { get; init; } = Vector3.One;

	public string NodeParentName { get; init; } = string.Empty;

	public IReadOnlyList<SkeletalClip> Clips { get; init; } = Array.Empty<SkeletalClip>();
}
