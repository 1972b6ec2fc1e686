/*
 * An imported light as a scene node, where kind, color and intensity must be set, range, falloff
 * and cone angles default to zero, and direction defaults to +Z.
 */
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public sealed class LightData : SceneNodeData
{
	public required ImportedLightKind Kind { get; init; }

	public required Vector3 Color { get; init; }

	public required float Intensity { get; init; }

	public float Range { get; init; }

	public float Falloff { get; init; }

	public float InnerConeAngle { get; init; }

	public float OuterConeAngle { get; init; }

	public Vector3 Direction { get; init; } = Vector3.UnitZ;
}
