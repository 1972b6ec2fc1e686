namespace Quadavel.Packages.Vibe.Player.Audio;

/// <summary>
/// A provider that owns a fully decoded interleaved float32 PCM array — the result of
/// a one-shot <c>DecodeAllF32</c> with no streaming reader in sight. Named clips use this variant;
/// streamed Audio tracks use DrMp3StreamProvider.
///
/// Unlike the streaming providers this one has no drlibs handle of its own to close,
/// so <see cref="Dispose"/> is a no-op and leaves the float[] for the GC.
/// </summary>
public sealed class PcmBufferProvider : IAudioProvider
{
    /// <summary>Interleaved float32 PCM buffer owned by this provider.</summary>
    private float[] _pcmBuffer;

    /// <summary>Number of channels in the decoded PCM data (1 = mono, 2 = stereo).</summary>
    private int _channels;

    // Resample cursor over the SOURCE timeline — decoded once at asset load, so the ratio
    // applied here is the only place the two rates ever meet (one lerp between taps).
    private readonly int _sourceFrames;
    /// <summary>
    /// Source frames consumed per output frame.
    /// </summary>
    private readonly double _ratio;
    /// <summary>
    /// The double read head is kept as raw bits so that Interlocked can read and write it
    /// atomically across the Seek and fill threads.
    /// </summary>
    private long _readHeadBits;

    public PcmBufferProvider(float[] pcmBuffer, int channels, int sampleRate = 0,
        int outputRate = 0)
    {
        _pcmBuffer = pcmBuffer;
        _channels = channels;
        // Channels must be nonzero. A mono array's length equals its frame count, while stereo is
        // half the length.
        _sourceFrames = _pcmBuffer.Length / _channels;
        // Rates default to 0, which ResampleRatio turns into 1:1 playback.
        _ratio = ResampleRatio.Between(sampleRate, outputRate);
    }

    /// <summary>No-op — this provider owns a managed float[] with no unmanaged resources to free.</summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// Points the resample cursor at the source frame matching the given output-timeline
    /// frame position.
    /// </summary>
    public void Seek(int framePosition)
        => StoreReadHead(_sourceFrames > 0 ? framePosition * _ratio % _sourceFrames : 0);

    /// <summary>Fills the given span with linearly interpolated stereo samples advanced
    /// by the source/device rate ratio over the source timeline (wrapping automatically
    /// across loop boundaries).</summary>
    public void FillStereoF32(Span<float> buffer)
    {
        // Empty PCM plays silence and keeps the modulo and indexing off an empty array.
        if (_sourceFrames == 0) { buffer.Clear(); return; }

        // The fill works on a local copy and stores it back once at the end, unless a Seek has
        // moved the read head meanwhile.
        double start = LoadReadHead();
        double readHead = start;

        for (int i = 0; i < buffer.Length / 2; i++)
        {
            WriteInterpolatedFrame(buffer, i, readHead);
            readHead += _ratio;
            // Wraps for a seamless loop: with 100 frames, 99.5 + 0.91875 becomes 0.41875.
            if (readHead >= _sourceFrames) readHead %= _sourceFrames;
        }

        Interlocked.CompareExchange(ref _readHeadBits, BitConverter.DoubleToInt64Bits(readHead), BitConverter.DoubleToInt64Bits(start));
    }

    /// <summary>
    /// Writes a single linearly interpolated stereo frame by blending the current source
    /// frame with its wrapped neighbour at the fractional <paramref name="readHead"/> position.
    /// Handles both mono (single-value) and stereo source data.
    /// </summary>
    private void WriteInterpolatedFrame(Span<float> buffer, int frameIndex, double readHead)
    {
        int frame = (int)readHead;
        // The last frame blends toward frame 0, so the loop join stays continuous.
        int next = frame + 1 == _sourceFrames ? 0 : frame + 1;
        float t = (float)(readHead - frame);
        int i = frameIndex * 2;

        // Any channel count other than 1 is read as interleaved stereo.
        if (_channels == 1)
        {
            float v = Lerp(_pcmBuffer[frame], _pcmBuffer[next], t);   // mono: tap once, fan out
            buffer[i] = buffer[i + 1] = v;
            return;
        }

        buffer[i] = Lerp(_pcmBuffer[frame * 2], _pcmBuffer[next * 2], t);
        buffer[i + 1] = Lerp(_pcmBuffer[frame * 2 + 1], _pcmBuffer[next * 2 + 1], t);
    }

    /// <summary>
    /// Atomically reads the resample cursor from the shared int64 field and reinterprets
    /// it as a double, so the audio thread sees a torn-read-free fractional frame position.
    /// </summary>
    private double LoadReadHead()
        => BitConverter.Int64BitsToDouble(Interlocked.Read(ref _readHeadBits));

    /// <summary>
    /// Atomically stores the given fractional frame position back into the shared int64 field
    /// after reinterpreting the double's bit pattern.
    /// </summary>
    private void StoreReadHead(double readHead)
        => Interlocked.Exchange(ref _readHeadBits, BitConverter.DoubleToInt64Bits(readHead));

    /// <summary>Linear interpolation between <paramref name="a"/> and
    /// <paramref name="b"/> by blend factor <paramref name="t"/> in [0, 1].</summary>
    private static float Lerp(float a, float b, float t) => a + (b - a) * t;
}
