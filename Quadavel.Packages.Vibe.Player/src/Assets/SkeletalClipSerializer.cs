/*
 * Parses arrays of animation clips from a BinaryReader, each clip holding a name, a duration and
 * per-bone channels of position, rotation and scale keys. Every array starts with a u32 count and
 * is read through ReadArray, which on seekable streams rejects counts that could not fit in the
 * bytes left, judged by the minimum sizes declared below. Channels read positions, then rotations,
 * then scales, so the stream must store them in that order.
 */
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.Assets;

internal static class SkeletalClipSerializer
{
  // Smallest encoded size of each element: strings take at least one length byte.
  private const int MinClipBytes = 1 + 4 + 4;
  /// <summary>
  /// A channel's bone name length byte plus its three key counts.
  /// </summary>
  private const int MinChannelBytes = 1 + 4 + 4 + 4;
  /// <summary>
  /// A time float plus four quaternion floats; vector keys carry three floats after the time.
  /// </summary>
  private const int RotationKeyBytes = 4 * 5;
  private const int VectorKeyBytes = 4 * 4;

  /// <summary>Parses a sequence of clips from <paramref name="reader"/>.</summary>
  public static DomainModels.Assets.SkeletalClip[] Read(BinaryReader reader)
  {
    return ReadArray(reader, MinClipBytes, r =>
    {
      string name = r.ReadString();
      float duration = r.ReadSingle();
      DomainModels.Assets.BoneChannel[] channels = ReadArray(r, MinChannelBytes, ReadChannel);

      return new DomainModels.Assets.SkeletalClip { Name = name, Duration = duration, Channels = channels };
    });
  }

  private static T[] ReadArray<T>(BinaryReader reader, int minElementBytes, Func<BinaryReader, T> readElement)
  {
    uint count = reader.ReadUInt32();
    Stream stream = reader.BaseStream;

    // Without seeking the length is unknown, so elements are read one by one with no size check.
    if (!stream.CanSeek)
    {
      List<T> list = new List<T>();
      for (uint i = 0; i < count; i++)
      {
        list.Add(readElement(reader));
      }
      return list.ToArray();
    }

    // Clamped at zero so a position past the end gives no room rather than a negative value.
    long remaining = Math.Max(0L, stream.Length - stream.Position);
    // Example: 100 bytes left with 16-byte keys allows at most 6 elements, so a count of 7 throws
    // before the array is allocated.
    if (count > (ulong)remaining / (ulong)minElementBytes)
    {
      throw new InvalidDataException($"Element count {count} exceeds the remaining stream length.");
    }

    T[] items = new T[count];
    for (int i = 0; i < items.Length; i++)
    {
      items[i] = readElement(reader);
    }
    return items;
  }

  private static DomainModels.Assets.BoneChannel ReadChannel(BinaryReader reader)
  {
    string boneName = reader.ReadString();

    DomainModels.Assets.VectorKey[] positions = ReadVectorKeys(reader);

    DomainModels.Assets.RotationKey[] rotations = ReadArray(reader, RotationKeyBytes, r =>
    {
      float time = r.ReadSingle();
      float qx = r.ReadSingle(), qy = r.ReadSingle(), qz = r.ReadSingle(), qw = r.ReadSingle();
      return new DomainModels.Assets.RotationKey(time, new Quaternion(qx, qy, qz, qw));
    });

    DomainModels.Assets.VectorKey[] scales = ReadVectorKeys(reader);

    return new DomainModels.Assets.BoneChannel { BoneName = boneName, Positions = positions, Rotations = rotations, Scales = scales };
  }

  private static DomainModels.Assets.VectorKey[] ReadVectorKeys(BinaryReader reader)
  {
    return ReadArray(reader, VectorKeyBytes, r =>
    {
      float time = r.ReadSingle();
      float x = r.ReadSingle(), y = r.ReadSingle(), z = r.ReadSingle();
      return new DomainModels.Assets.VectorKey(time, new Vector3(x, y, z));
    });
  }
}
