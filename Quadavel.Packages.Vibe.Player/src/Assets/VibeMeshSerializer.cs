/*
 * Parses a binary mesh payload strictly in sequence. The sequence is a header, vertex and index
 * buffers, submesh ranges, materials with their texture slots, an optional skeleton, skeletal
 * clips and the node transform. Nothing records offsets, so each reader must consume exactly its
 * own bytes or every later field is misread. Before each array is allocated, EnsureAvailable
 * compares the declared element count against the bytes left in the stream. The caller keeps
 * ownership of the stream, which stays open after reading.
 */
using System;
using System.IO;
using System.Numerics;
using System.Text;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Reader for compiled .vibe-mesh payloads: vertex and index buffers,
/// submeshes, materials, an optional skeleton, skeletal clips and the
/// node transform.
/// </summary>
/// <remarks>
/// Only the current format version is accepted; any other version is
/// rejected rather than migrated.
/// </remarks>
public static class VibeMeshSerializer
{
    /// <summary>
    /// The first four bytes of the stream must equal these bytes exactly, or ReadHeader throws.
    /// </summary>
    static ReadOnlySpan<byte> Magic => "VBNS"u8;

    public static MeshData Read(Stream stream)
    {
        // leaveOpen keeps the caller's stream alive after the reader is disposed. UTF8 decodes the
        // length-prefixed strings read by ReadString.
        using var reader = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true);
        // The uint after the version is read only to advance the stream past the header. Its value
        // is discarded.
        _ = ReadHeader(reader);

        var attrs = (VertexAttributes)reader.ReadUInt32();
        var vertexCount = reader.ReadUInt32();
        var indexCount = reader.ReadUInt32();
        // Read uses the stride as floats per vertex, so the vertex buffer holds vertexCount times
        // stride floats.
        var stride = MeshData.ComputeStride(attrs);

        // Widening to ulong keeps the product from overflowing uint. For example, 100000 vertices
        // at stride 8 give 800000 floats, which need 3200000 bytes to remain.
        var vertexFloats = (ulong)vertexCount * (uint)stride;
        EnsureAvailable(reader, vertexFloats, sizeof(float));
        var vertices = new float[vertexFloats];
        // The raw bytes are copied straight into the float array in host byte order, with no
        // per-element conversion.
        reader.ReadExactly(System.Runtime.InteropServices.MemoryMarshal.AsBytes(vertices.AsSpan()));

        EnsureAvailable(reader, indexCount, sizeof(uint));
        var indices = new uint[(int)indexCount];
        reader.ReadExactly(System.Runtime.InteropServices.MemoryMarshal.AsBytes(indices.AsSpan()));

        var submeshes = ReadSubmeshes(reader);
        var materials = ReadMaterials(reader);
        var skeleton  = ReadSkeleton(reader);

        // Clips are read through the same reader, so that serializer must stop exactly where the
        // node transform begins.
        var clips = SkeletalClipSerializer.Read(reader);
        var (nodeT, nodeR, nodeS, nodeParent) = ReadNodeTransform(reader);

        return new MeshData
        {
            Vertices         = vertices,
            Indices          = indices,
            Attributes       = attrs,
            Submeshes        = submeshes,
            Materials        = materials,
            Skeleton         = skeleton,
            Clips            = clips,
            NodeTranslation  = nodeT,
            NodeRotation     = nodeR,
            NodeScale        = nodeS,
            NodeParentName   = nodeParent,
        };
    }

    /// <summary>
    /// Throws on a wrong magic or on any version other than 9. Otherwise returns the following
    /// uint.
    /// </summary>
    private static uint ReadHeader(BinaryReader reader)
    {
        if (!reader.ReadBytes(4).AsSpan().SequenceEqual(Magic))
            throw new InvalidDataException("Stream is not a valid .vibe-mesh file.");

        var version = reader.ReadUInt16();
        if (version != 9)
            throw new InvalidDataException(
                $"Unsupported .vibe-mesh version {version}; expected 9.");
        return reader.ReadUInt32();
    }

    /// <summary>
    /// minBytesPerItem is a lower bound; a string counts as one byte for its shortest length
    /// prefix. Counts above int.MaxValue are rejected because callers cast them to int for array
    /// sizes. On a non-seekable stream the limit is int.MaxValue, so truncated data surfaces later
    /// as an end-of-stream error from the reader.
    /// </summary>
    private static void EnsureAvailable(BinaryReader reader, ulong count, ulong minBytesPerItem)
    {
        var stream = reader.BaseStream;
        ulong available = stream.CanSeek
            ? (ulong)Math.Max(0L, stream.Length - stream.Position)
            : int.MaxValue;
        if (count > int.MaxValue || count * minBytesPerItem > available)
            throw new InvalidDataException(
                $"Corrupt .vibe-mesh file: element count {count} exceeds the remaining data.");
    }

    private static SubmeshRange[] ReadSubmeshes(BinaryReader reader)
    {
        var n = reader.ReadUInt32();
        // start + count + material name length + diffuse colour
        EnsureAvailable(reader, n, 4 + 4 + 1 + 12);
        var list = new SubmeshRange[(int)n];
        for (int i = 0; i < n; i++)
        {
            var start    = (int)reader.ReadUInt32();
            var count    = (int)reader.ReadUInt32();
            var material = reader.ReadString();
            var diffuse  = ReadVector3(reader);
            list[i] = new SubmeshRange(start, count, material, diffuse);
        }
        return list;
    }

    private static SceneMaterialData[] ReadMaterials(BinaryReader reader)
    {
        var n = reader.ReadUInt32();
        // name length + kind + base colour + metallic + roughness + specular + shininess + slot count
        EnsureAvailable(reader, n, 1 + 1 + 12 + 4 + 4 + 12 + 4 + 4);
        var list = new SceneMaterialData[(int)n];
        for (int i = 0; i < n; i++)
        {
            var name       = reader.ReadString();
            var kind       = (SceneMaterialKind)reader.ReadByte();
            var baseColor  = ReadVector3(reader);
            var metallic   = reader.ReadSingle();
            var roughness  = reader.ReadSingle();
            var specular   = ReadVector3(reader);
            var shininess  = reader.ReadSingle();

            var rawSlotCount = reader.ReadUInt32();
            // kind + guid length + cube flag + resolved flag
            EnsureAvailable(reader, rawSlotCount, 1 + 1 + 1 + 1);
            var slotCount = (int)rawSlotCount;
            var slots = new SceneMaterialTextureSlot[slotCount];
            for (int s = 0; s < slotCount; s++)
            {
                var slotKind  = (SceneMaterialTextureKind)reader.ReadByte();
                var guidHex   = reader.ReadString();
                var isCube    = reader.ReadBoolean();
                var resolved  = ReadResolvedTextureRef(reader);
                slots[s] = new SceneMaterialTextureSlot(slotKind, guidHex, isCube, resolved);
            }

            list[i] = new SceneMaterialData
            {
                Name = name,
                Kind = kind,
                BaseColor = baseColor,
                Metallic = metallic,
                Roughness = roughness,
                SpecularColor = specular,
                Shininess = shininess,
                TextureSlots = slots,
            };
        }
        return list;
    }

    private static TextureRef? ReadResolvedTextureRef(BinaryReader reader)
    {
        var hasResolved = reader.ReadBoolean();
        // A false flag means no project id or path follows in the stream.
        if (!hasResolved) return null;

        var projectId = reader.ReadString();
        var path      = reader.ReadString();
        return new TextureRef.ProjectAsset(projectId, path);
    }

    private static SkeletonData? ReadSkeleton(BinaryReader reader)
    {
        var boneCount = reader.ReadUInt32();
        // A zero bone count also means no root matrix follows, so the next bytes belong to the
        // clips.
        if (boneCount == 0) return null;

        // name length + parent index + local and inverse-bind matrices
        EnsureAvailable(reader, boneCount, 1 + 4 + 64 + 64);
        var bones = new BoneData[(int)boneCount];
        for (int i = 0; i < boneCount; i++)
        {
            var name      = reader.ReadString();
            var parent    = reader.ReadInt32();
            var local     = ReadMatrix(reader);
            var inverse   = ReadMatrix(reader);
            bones[i] = new BoneData(name, parent, local, inverse);
        }
        // The root matrix comes after all bones, not before them.
        var rootT = ReadMatrix(reader);
        return new SkeletonData { Bones = bones, RootTransform = rootT };
    }

    private static (Vector3, Quaternion, Vector3, string) ReadNodeTransform(BinaryReader reader)
    {
        var t = ReadVector3(reader);
        // Components are read in X, Y, Z, W order, matching the Quaternion constructor arguments.
        var r = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        var s = ReadVector3(reader);
        var parent = reader.ReadString();
        return (t, r, s, parent);
    }

    private static Vector3 ReadVector3(BinaryReader reader) =>
        new(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

    /// <summary>
    /// Sixteen floats are read in constructor order, M11 through M44, row by row.
    /// </summary>
    private static Matrix4x4 ReadMatrix(BinaryReader reader) => new(
        reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(),
        reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(),
        reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(),
        reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
}
