/*
 * Mesh geometry for a scene node, made of a flat float vertex array, a uint index buffer and flags
 * naming the vertex attributes present. Submesh ranges select index spans with their materials,
 * and the flags determine the floats per vertex through ComputeStride.
 */
using System.Collections.Concurrent;
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public readonly record struct BoundingBox(Vector3 Min, Vector3 Max)
{
	/// <summary>
	/// Only X is tested, so an inverted X range marks the box empty.
	/// </summary>
	public bool IsEmpty => Min.X > Max.X;
	public Vector3 Center => (Min + Max) * 0.5f;
	public Vector3 Extents => (Max - Min) * 0.5f;
	/// <summary>
	/// Half the box diagonal, which is the radius of a sphere around Center that encloses the box.
	/// </summary>
	public float Radius => Vector3.Distance(Min, Max) * 0.5f;
}

public readonly record struct SubmeshRange(
    int IndexStart,
    int IndexCount,
    string? MaterialName,
    Vector3 BaseColor);

public sealed class MeshData : SceneNodeData
{
	private readonly ConcurrentDictionary<(int FrameIndex, int SubSample), BoundingBox> _bounds = new();
	/// <summary>
	/// Float width of each attribute, used only to sum per-vertex widths.
	/// </summary>
	private static readonly (VertexAttributes Flag, int Width)[] Layout =
	[
		(VertexAttributes.Position,   3),
		(VertexAttributes.Normal,     3),
		(VertexAttributes.TexCoord0,  2),
		(VertexAttributes.Tangent,    3),
		(VertexAttributes.Color0,     4),
		(VertexAttributes.BoneIndices,4),
		(VertexAttributes.BoneWeights,4),
	];

	public required float[] Vertices { get; init; }

	public required uint[] Indices { get; init; }

	public required VertexAttributes Attributes { get; init; }

	public IReadOnlyList<SubmeshRange> Submeshes { get; init; } = Array.Empty<SubmeshRange>();

	public IReadOnlyList<SceneMaterialData> Materials { get; init; } = Array.Empty<SceneMaterialData>();

	public SkeletonData? Skeleton { get; init; }

	/// <summary>
	/// Adds the width of each flag present, so Position|Normal|TexCoord0 gives 3+3+2 = 8 and no
	/// flags give 0.
	/// </summary>
	public static int ComputeStride(VertexAttributes attrs)
	{
		var stride = 0;
		foreach (var (flag, width) in Layout)
			if ((attrs & flag) != 0)
				stride += width;
		return stride;
	}
}
