/*
 * Decodes the binary .vibe-rig format into CutoutRigData by reading the stream strictly in
 * sequence, so the order of reads here is the file layout. After a checked header come four
 * uint32-counted lists: bones, slots, attachments and clips. Clips are read last because their
 * per-frame pose and colour arrays have no counts of their own and are sized from the bone and
 * slot counts. Strings use BinaryReader's length-prefixed UTF-8 form.
 */
using System;
using System.IO;
using System.Text;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Binary reader for the .vibe-rig container: the compiled form of a cutout rig.
/// </summary>
public static class CutoutRigSerializer
{
    /// <summary>
    /// The four-byte signature every stream must begin with.
    /// </summary>
    private static ReadOnlySpan<byte> Magic => "VBRG"u8;

    public static CutoutRigData Read(Stream stream)
    {
        // leaveOpen keeps the caller's stream usable after the reader is disposed;
        // CutoutRigAssetLoader disposes its own MemoryStream.
        using var reader = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true);
        ReadHeader(reader);

        var bones = ReadList(reader, ReadBone);
        var slots = ReadList(reader, ReadSlot);
        var attachments = ReadList(reader, ReadAttachment);
        var clips = ReadList(reader, r => ReadClip(r, bones.Length, slots.Length));

        return new CutoutRigData { Bones = bones, Slots = slots, Attachments = attachments, Clips = clips };
    }

    /// <summary>
    /// The header is magic, uint16 version and a uint32 value; Read ignores that value, but it must
    /// still be consumed so the bone list starts at byte 10.
    /// </summary>
    private static uint ReadHeader(BinaryReader reader)
    {
        var magic = reader.ReadBytes(4);
        // ReadBytes returns fewer than four bytes on a short stream, so a truncated file also
        // fails this comparison.
        if (!magic.AsSpan().SequenceEqual(Magic))
            throw new InvalidDataException("Stream is not a valid .vibe-rig file.");

        var version = reader.ReadUInt16();
        if (version != 1)
            throw new InvalidDataException($"Unsupported .vibe-rig version {version}; expected 1.");

        return reader.ReadUInt32();
    }

    private static CutoutBone ReadBone(BinaryReader reader) =>
        new(reader.ReadString(), reader.ReadInt32(), ReadPose(reader));

    /// <summary>
    /// Name, two int32 fields, an RGBA colour, then one byte cast straight to BlendMode.
    /// </summary>
    private static CutoutSlot ReadSlot(BinaryReader reader) =>
        new(reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), ReadColor(reader), (DomainModels.Rendering.BlendMode)reader.ReadByte());

    private static CutoutAttachment ReadAttachment(BinaryReader reader) =>
        new(reader.ReadString(), reader.ReadSingle(), reader.ReadSingle(), ReadPose(reader), ReadColor(reader));

    /// <summary>
    /// A clip: name, duration, frame rate and a uint32 frame count, then frameCount poses per bone
    /// and frameCount colours per slot (no counts of their own), the counted held segments, one
    /// counted attachment-key list per slot and the counted draw-order keys.
    /// </summary>
    private static CutoutClip ReadClip(BinaryReader reader, int boneCount, int slotCount)
    {
        var name = reader.ReadString();
        var duration = reader.ReadSingle();
        var frameRate = reader.ReadSingle();
        // Sizes the flat per-frame arrays: with 3 bones and 10 frames BonePoses holds 30 poses of
        // 24 bytes each, 720 bytes in all.
        var frameCount = (int)reader.ReadUInt32();
        return new CutoutClip
        {
            Name = name,
            Duration = duration,
            FrameRate = frameRate,
            BonePoses = ReadArray(boneCount * frameCount, () => ReadPose(reader)),
            SlotColors = ReadArray(slotCount * frameCount, () => ReadColor(reader)),
            HeldSegments = ReadList(reader, r => r.ReadBoolean()),
            SlotAttachments = ReadArray(slotCount, () => ReadList(reader, ReadAttachmentKey)),
            DrawOrder = ReadList(reader, r => ReadDrawOrderKey(r, slotCount)),
        };
    }

    private static CutoutStepKey<int> ReadAttachmentKey(BinaryReader reader) =>
        new(reader.ReadSingle(), reader.ReadInt32());

    /// <summary>
    /// Each draw-order key holds its float time followed by exactly slotCount int32 values.
    /// </summary>
    private static CutoutStepKey<int[]> ReadDrawOrderKey(BinaryReader reader, int slotCount) =>
        new(reader.ReadSingle(), ReadArray(slotCount, reader.ReadInt32));

    /// <summary>
    /// Six floats, 24 bytes, read in the order the CutoutBonePose constructor takes them.
    /// </summary>
    private static CutoutBonePose ReadPose(BinaryReader reader) =>
        new(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

    private static System.Numerics.Vector4 ReadColor(BinaryReader reader) =>
        new(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

    /// <summary>Reads a uint32 count followed by that many <typeparamref name="T"/>s.</summary>
    private static T[] ReadList<T>(BinaryReader reader, Func<BinaryReader, T> read) => ReadArray((int)reader.ReadUInt32(), () => read(reader));

    /// <summary>
    /// Calls read count times in stream order; a count of zero yields an empty array and consumes
    /// nothing.
    /// </summary>
    private static T[] ReadArray<T>(int count, Func<T> read)
    {
        var items = new T[count];
        for (var i = 0; i < count; i++)
            items[i] = read();
        return items;
    }
}
