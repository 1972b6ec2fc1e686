using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>Binary deserializer for <see cref="DomainModels.Assets.LightData"/>.</summary>
/// <remarks><para><b>Stream layout (all multi-byte values little-endian):</b></para>
/// <code>
/// offset  size    field
/// ------  ------  ---------------------------------------------------------
/// 0       4       magic          ASCII "VBNL"
/// 4       2       version        currently 1
/// 6       4       reserved
/// 10      4       Kind           u32 (ImportedLightKind)
/// 14      12      Color          3 floats (linear RGB)
/// 26      4       Intensity      float
/// 30      4       Range          float
/// 34      4       Falloff        float
/// 38      4       InnerConeAngle float
/// 42      4       OuterConeAngle float
/// 46      12      Direction      3 floats
/// ...             Clips block    u32 clipCount, then per clip: name string (7-bit encoded length + UTF-8 bytes), duration float, u32 channelCount, per channel: bone name string, u32 positionCount + per-key (float time, 3 floats x,y,z), u32 rotationCount + per-key (float time, 4 floats qx,qy,qz,qw), u32 scaleCount + per-key (float time, 3 floats)
/// ...             NodeTranslation   3 floats
/// ...             NodeRotation      4 floats
/// ...             NodeScale         3 floats
/// ...             NodeParentName    7-bit encoded length + UTF-8 bytes
/// </code></remarks>
public static class VibeLightSerializer
{
  private static ReadOnlySpan<byte> Magic => "VBNL"u8;

  /// <summary>Reads a <see cref="DomainModels.Assets.LightData"/> from <paramref name="stream"/>.</summary>
  /// <exception cref="InvalidDataException">Header is invalid or version is unsupported.</exception>
  public static DomainModels.Assets.LightData Read(Stream stream)
  {
    using BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, leaveOpen:true);
    // Leaves the reader at offset 10 where Kind starts.
    ReadHeader(reader);

    // The fixed light fields take 48 bytes, running from offset 10 to 58, where the clip block
    // begins.
    DomainModels.Assets.ImportedLightKind kind = (DomainModels.Assets.ImportedLightKind)reader.ReadUInt32();
    Vector3 color = ReadVector3(reader);
    float intensity = reader.ReadSingle();
    float range = reader.ReadSingle();
    float falloff = reader.ReadSingle();
    float innerCone = reader.ReadSingle();
    float outerCone = reader.ReadSingle();
    Vector3 direction = ReadVector3(reader);

    // Clip block length varies, so the node transform after it has no fixed offset.
    DomainModels.Assets.SkeletalClip[] clips = SkeletalClipSerializer.Read(reader);

    Vector3 t = ReadVector3(reader);
    // Stored x, y, z, w, matching the Quaternion constructor order.
    Quaternion r = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    Vector3 s = ReadVector3(reader);
    string parentName = reader.ReadString();

    return new DomainModels.Assets.LightData
    {
      Kind = kind,
      Color = color,
      Intensity = intensity,
      Range = range,
      Falloff = falloff,
      InnerConeAngle = innerCone,
      OuterConeAngle = outerCone,
      Direction = direction,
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
      throw new InvalidDataException("Stream is not a valid .vibe-light file.");
    }

    ushort version = reader.ReadUInt16();
    if (version != 1)
    {
      throw new InvalidDataException($"Unsupported .vibe-light version {version}; expected 1.");
    }

    // The reserved field must still be read so that Kind lands at offset 10.
    return reader.ReadUInt32();
  }

  private static Vector3 ReadVector3(BinaryReader reader) => new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
}
