namespace Quadavel.Packages.Vibe.Player.Audio;

/// <summary>
/// Decodes audio through the drlibs interop: WAV and MP3.
/// Named Clips use this one-shot whole-file PCM path; Audio streams use DrMp3StreamProvider for long MP3 assets.
/// </summary>
public static class AudioDecoder
{
    /// <summary>Decodes all <paramref name="data"/> into interleaved float32 PCM (mono/stereo).</summary>
    public static unsafe float[] DecodeAllF32(byte[] data, string extension,
        out int channels, out int sampleRate)
    {
        // Pinned only for the decode call; drlibs hands back its own storage, so nothing keeps
        // this pointer afterwards.
        fixed (byte* input = data)
        {
            // Only ".mp3" (any case) goes to the MP3 decoder; every other extension is decoded as
            // WAV.
            float* decoded = extension.Equals(".mp3", StringComparison.OrdinalIgnoreCase)
                ? DrLibsInterop.drlibs_mp3_decode_all_f32(input, (nuint)data.Length,
                    out var c, out var r, out var frames)
                : DrLibsInterop.drlibs_wav_decode_all_f32(input, (nuint)data.Length,
                    out c, out r, out frames);

            // A null result means drlibs could not decode the data.
            if ((nuint)decoded == 0)
                throw new InvalidOperationException($"drlibs failed to decode audio '{extension}'.");

            channels = (int)c;
            sampleRate = (int)r;
            try
            {
                // drlibs owns the returned storage: copy the float elements out before
                // releasing it through drlibs_free.
                long sampleCount = (long)frames * c;
                // A float[] cannot hold more than int.MaxValue elements; 48 kHz stereo reaches
                // that after about 6.2 hours.
                if (sampleCount > int.MaxValue)
                    throw new InvalidOperationException("Audio file too large to decode into memory.");

                var pcm = new float[(int)sampleCount];
                new Span<float>(decoded, (int)sampleCount).CopyTo(pcm);
                return pcm;
            }
            finally
            {
                // Runs on the too-large path as well, so the native buffer is always released.
                DrLibsInterop.drlibs_free(decoded);
            }
        }
    }
}
