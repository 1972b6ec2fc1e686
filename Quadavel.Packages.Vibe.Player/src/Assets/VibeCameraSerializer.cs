using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>Binary deserializer for <see cref="DomainModels.Assets.CameraData"/>.</summary>
/// <remarks><para><b>Stream layout (all multi-byte values little-endian):</b></para>
/// <code>
/// offset  size    field
/// ------  ------  ---------------------------------------------------------
/// 0       4       magic          ASCII "VBNC"
/// 4       2       version        currently 1
/// 6       4       reserved
/// 10      4       Fov            float
/// 14      4       Near           float
/// 18      4       Far            float
/// ...             Clips block    u32 clipCount, then per clip: name string (7-bit encoded length + UTF-8 bytes), duration float, u32 channelCount, per channel: bone name string, u32 positionCount + per-key (float time, 3 floats x,y,z), u32 rotationCount + per-key (float time, 4 floats qx,qy,qz,qw), u32 scaleCount + per-key (float time, 3 floats)
/// ...             NodeTranslation   3 floats
/// ...             NodeRotation      4 floats
/// ...             NodeScale         3 floats
/// ...             NodeParentName    7-bit encoded length + UTF-8 bytes
/// </code></remarks>
public static class VibeCameraSerializer
{
  private static ReadOnlySpan<byte> Magic => "VBNC"u8;

  /// <summary>Reads a <see cref="DomainModels.Assets.CameraData"/> from <paramref name="stream"/>.</summary>
  /// <exception cref="InvalidDataException">Header is invalid or version is unsupported.</exception>
  public static DomainModels.Assets.CameraData Read(Stream stream)
  {
    using BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, leaveOpen:true);
    // Consumes the magic, the version and the reserved u32, leaving the reader at offset 10 where
    // Fov starts.
    ReadHeader(reader);

    float fov = reader.ReadSingle();
    float near = reader.ReadSingle();
    float far = reader.ReadSingle();

    // The clip block has variable length and sits before the node transform, so it must be read in
    // full first.
    DomainModels.Assets.SkeletalClip[] clips = SkeletalClipSerializer.Read(reader);

    Vector3 t = ReadVector3(reader);
    // Components are stored x, y, z, w, matching the Quaternion constructor's argument order.
    Quaternion r = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    Vector3 s = ReadVector3(reader);
    string parentName = reader.ReadString();

    return new DomainModels.Assets.CameraData
    {
      Fov = fov, Near = near, Far = far,
      Clips = clips,
      NodeTranslation = t, NodeRotation = r, NodeScale = s, NodeParentName = parentName,
    };
  }

  private static uint ReadHeader(BinaryReader reader)
  {
    // ReadBytes returns fewer bytes at end of stream, so a short file fails this comparison
    // instead of throwing EndOfStreamException.
    ReadOnlySpan<byte> magic = reader.ReadBytes(4);
    if (!magic.SequenceEqual(Magic))
    {
      throw new InvalidDataException("Stream is not a valid .vibe-camera file.");
    }

    ushort version = reader.ReadUInt16();
    if (version != 1)
    {
      throw new InvalidDataException($"Unsupported .vibe-camera version {version}; expected 1.");
    }

    // The reserved field must still be read to keep later offsets aligned.
    return reader.ReadUInt32();
  }

  private static Vector3 ReadVector3(BinaryReader reader) => new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
}
