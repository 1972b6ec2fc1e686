/*
 * Keyframed bone animation: a named clip with a duration and one channel per bone name. Each
 * channel has separate timed position, rotation and scale key arrays.
 */
namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public readonly record struct VectorKey(float Time, System.Numerics.Vector3 Value);

public readonly record struct RotationKey(float Time, System.Numerics.Quaternion Value);

public sealed class BoneChannel
{
  public required string BoneName { get; init; }

  public required VectorKey[] Positions { get; init; }

  public required RotationKey[] Rotations { get; init; }

  public required VectorKey[] Scales { get; init; }
}

public sealed class SkeletalClip
{
  public required string Name { get; init; }

  public required float Duration { get; init; }

  public required IReadOnlyList<BoneChannel> Channels { get; init; }
}
