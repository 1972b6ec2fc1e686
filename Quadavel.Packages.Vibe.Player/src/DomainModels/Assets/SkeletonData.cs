/*
 * Skeleton of bones, each with a parent index, a local bind matrix and an inverse bind matrix.
 */
namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public readonly record struct BoneData(
  string Name,
  int ParentIndex,
  System.Numerics.Matrix4x4 LocalBind,
  System.Numerics.Matrix4x4 InverseBind);

public sealed class SkeletonData
{
  public required BoneData[] Bones { get; init; }

  public required System.Numerics.Matrix4x4 RootTransform { get; init; }
}
