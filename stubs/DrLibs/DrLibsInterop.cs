// Stand-in for the native drlibs decoder shim (dr_mp3 / dr_wav), which is not served here: the
// members the player calls, decoding MP3 with the served NLayer and WAV by its own RIFF reader.
// Decoded buffers come from NativeMemory and go back through drlibs_free; a stream handle lives
// until drlibs_mp3_close.
using System.Buffers.Binary;
using System.Runtime.InteropServices;

using NLayer;

namespace Quadavel.Packages.Vibe.Player.Audio;

public static unsafe class DrLibsInterop
{
    /// <summary>Decodes a whole MP3 into interleaved float PCM; null if it cannot be read.</summary>
    public static float* drlibs_mp3_decode_all_f32(byte* data, nuint size, out uint channels, out uint sampleRate, out ulong frames)
    {
        channels = sampleRate = 0;
        frames = 0;
        var handle = drlibs_mp3_open(data, size, out var c, out var r);
        if (handle == null) return null;
        try
        {
            // Decodes into a growing managed list, then hands out one native copy.
            var pcm = new List<float>();
            var chunk = new float[4096 * c];
            fixed (float* p = chunk)
            {
                nuint got;
                while ((got = drlibs_mp3_read_f32(handle, 4096, p)) > 0)
                    pcm.AddRange(chunk.AsSpan(0, (int)got * (int)c));
            }
            (channels, sampleRate, frames) = (c, r, (ulong)pcm.Count / c);
            return Copy(CollectionsMarshal.AsSpan(pcm));
        }
        finally { drlibs_mp3_close(handle); }
    }

    /// <summary>Decodes a whole RIFF WAVE (integer PCM of 8 to 32 bits, or 32/64-bit float) into
    /// interleaved float PCM; null if it cannot be read.</summary>
    public static float* drlibs_wav_decode_all_f32(byte* data, nuint size, out uint channels, out uint sampleRate, out ulong frames)
    {
        channels = sampleRate = 0;
        frames = 0;
        var wav = new ReadOnlySpan<byte>(data, (int)size);
        if (wav.Length < 12 || !wav[..4].SequenceEqual("RIFF"u8) || !wav[8..12].SequenceEqual("WAVE"u8)) return null;

        int format = 0, bits = 0;
        for (int at = 12; at + 8 <= wav.Length;)
        {
            var id = wav.Slice(at, 4);
            int length = (int)Math.Min(BinaryPrimitives.ReadUInt32LittleEndian(wav[(at + 4)..]), (uint)(wav.Length - at - 8));
            var body = wav.Slice(at + 8, length);
            if (id.SequenceEqual("fmt "u8) && length >= 16)
            {
                format = BinaryPrimitives.ReadUInt16LittleEndian(body);
                channels = BinaryPrimitives.ReadUInt16LittleEndian(body[2..]);
                sampleRate = BinaryPrimitives.ReadUInt32LittleEndian(body[4..]);
                bits = BinaryPrimitives.ReadUInt16LittleEndian(body[14..]);
                // WAVE_FORMAT_EXTENSIBLE carries the real format in its sub-format GUID.
                if (format == 0xFFFE && length >= 26) format = BinaryPrimitives.ReadUInt16LittleEndian(body[24..]);
            }
            else if (id.SequenceEqual("data"u8) && channels > 0 && (format, bits) is (1, 8 or 16 or 24 or 32) or (3, 32 or 64))
            {
                int width = bits / 8;
                var samples = new float[length / width / (int)channels * channels];
                for (int i = 0; i < samples.Length; i++)
                    samples[i] = Sample(body.Slice(i * width, width), format, bits);
                frames = (ulong)samples.Length / channels;
                return Copy(samples);
            }
            at += 8 + length + (length & 1);
        }
        return null;
    }

    /// <summary>Releases a buffer handed out by a decode_all call.</summary>
    public static void drlibs_free(void* p) => NativeMemory.Free(p);

    /// <summary>Opens an MP3 for streaming over memory the caller keeps pinned until close;
    /// null if it cannot be read.</summary>
    public static void* drlibs_mp3_open(void* data, nuint size, out uint channels, out uint sampleRate)
    {
        channels = sampleRate = 0;
        try
        {
            var mp3 = new MpegFile(new UnmanagedMemoryStream((byte*)data, (long)size));
            if (mp3.Channels <= 0 || mp3.SampleRate <= 0) return null;
            (channels, sampleRate) = ((uint)mp3.Channels, (uint)mp3.SampleRate);
            return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(new Mp3Stream(mp3)));
        }
        catch (Exception) { return null; }
    }

    /// <summary>Moves the stream to the given PCM frame; past the end, reads give nothing.</summary>
    public static void drlibs_mp3_seek(void* handle, ulong frame)
    {
        var stream = Stream(handle);
        try
        {
            stream.File.Position = (long)frame * stream.File.Channels * sizeof(float);
            stream.Ended = false;
        }
        catch (ArgumentOutOfRangeException) { stream.Ended = true; }
    }

    /// <summary>Reads up to <paramref name="frames"/> interleaved float frames; returns the count read.</summary>
    public static nuint drlibs_mp3_read_f32(void* handle, ulong frames, float* output)
    {
        var stream = Stream(handle);
        if (stream.Ended) return 0;
        int channels = stream.File.Channels;
        var buffer = new Span<float>(output, (int)frames * channels);
        int read = 0, got;
        while (read < buffer.Length && (got = stream.File.ReadSamples(buffer[read..])) > 0) read += got;
        return (nuint)(read / channels);
    }

    /// <summary>Closes a handle from drlibs_mp3_open.</summary>
    public static void drlibs_mp3_close(void* handle)
    {
        var gc = GCHandle.FromIntPtr((nint)handle);
        ((Mp3Stream)gc.Target!).File.Dispose();
        gc.Free();
    }

    private sealed class Mp3Stream(MpegFile file)
    {
        public MpegFile File { get; } = file;
        public bool Ended { get; set; }
    }

    private static Mp3Stream Stream(void* handle) => (Mp3Stream)GCHandle.FromIntPtr((nint)handle).Target!;

    private static float* Copy(ReadOnlySpan<float> samples)
    {
        var p = (float*)NativeMemory.Alloc((nuint)Math.Max(samples.Length, 1), sizeof(float));
        samples.CopyTo(new Span<float>(p, samples.Length));
        return p;
    }

    /// <summary>One little-endian sample scaled to [-1, 1]: 8-bit is unsigned, format 3 is float.</summary>
    private static float Sample(ReadOnlySpan<byte> s, int format, int bits) => (format, bits) switch
    {
        (3, 32) => BinaryPrimitives.ReadSingleLittleEndian(s),
        (3, 64) => (float)BinaryPrimitives.ReadDoubleLittleEndian(s),
        (_, 8) => (s[0] - 128) / 128f,
        (_, 16) => BinaryPrimitives.ReadInt16LittleEndian(s) / 32768f,
        (_, 24) => ((s[2] << 24) | (s[1] << 16) | (s[0] << 8)) / 2147483648f,
        _ => BinaryPrimitives.ReadInt32LittleEndian(s) / 2147483648f,
    };
}
