using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>Binary deserializer for <see cref="DomainModels.Assets.GroupData"/>.</summary>
/// <remarks><para><b>Stream layout (all multi-byte values little-endian):</b></para>
/// <code>
/// offset  size    field
/// ------  ------  ---------------------------------------------------------
/// 0       4       magic          ASCII "VBNG"
/// 4       2       version        currently 1
/// 6       4       reserved
/// 10      ...     Clips block    u32 clipCount, then per clip: name string (7-bit encoded length + UTF-8 bytes), duration float, u32 channelCount, per channel: bone name string, u32 positionCount + per-key (float time, 3 floats x,y,z), u32 rotationCount + per-key (float time, 4 floats qx,qy,qz,qw), u32 scaleCount + per-key (float time, 3 floats)
/// ...     NodeTranslation   3 floats
/// ...     NodeRotation      4 floats
/// ...     NodeScale         3 floats
/// ...     NodeParentName    7-bit encoded length + UTF-8 bytes
/// </code></remarks>
public static class VibeGroupSerializer
{
  private static ReadOnlySpan<byte> Magic => "VBNG"u8;

  /// <summary>Reads a <see cref="DomainModels.Assets.GroupData"/> from <paramref name="stream"/>.</summary>
  /// <exception cref="InvalidDataException">Header is invalid or version is unsupported.</exception>
  public static DomainModels.Assets.GroupData Read(Stream stream)
  {
    using BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, leaveOpen:true);
    // After the 10-byte header the clip block starts at once; there are no fixed fields.
    ReadHeader(reader);

    DomainModels.Assets.SkeletalClip[] clips = SkeletalClipSerializer.Read(reader);

    Vector3 t = ReadVector3(reader);
    // Stored x, y, z, w, matching the Quaternion constructor order.
    Quaternion r = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    Vector3 s = ReadVector3(reader);
    string parentName = reader.ReadString();

    return new DomainModels.Assets.GroupData
    {
      Clips = clips,
      NodeTranslation = t, NodeRotation = r, NodeScale = s, NodeParentName = parentName,
    };
  }

  private static uint ReadHeader(BinaryReader reader)
  {
    // A stream shorter than four bytes yields a short array and fails here as invalid, not as
    // EndOfStreamException.
    ReadOnlySpan<byte> magic = reader.ReadBytes(4);
    if (!magic.SequenceEqual(Magic))
    {
      throw new InvalidDataException("Stream is not a valid .vibe-group file.");
    }

    ushort version = reader.ReadUInt16();
    if (version != 1)
    {
      throw new InvalidDataException($"Unsupported .vibe-group version {version}; expected 1.");
    }

    // Reading the reserved four bytes keeps the clip block at offset 10.
    return reader.ReadUInt32();
  }

  private static Vector3 ReadVector3(BinaryReader reader) => new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
}
