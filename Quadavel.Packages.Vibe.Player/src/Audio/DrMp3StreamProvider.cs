using System.Buffers;
using System.Runtime.InteropServices;

using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Audio;

/// <summary>
/// A <see cref="IAudioProvider"/> that decodes an MP3 stream incrementally through
/// drlibs' streaming API. Unlike <see cref="PcmBufferProvider"/>, this holds only the encoded MP3
/// assets (in memory,
/// just like whole-file decoding) and never materializes the decoded PCM.
///
/// drlibs has no native loop point, so <see cref="Seek"/> (remote thread) is satisfied
/// by queueing the target frame; the audio thread applies the seek before its next fill
/// and then refills.
/// </summary>
public sealed class DrMp3StreamProvider : IAudioProvider
{
    /// <summary>
    /// Keeps the managed bytes at a fixed address, because the native decoder reads from that
    /// pointer for the handle's whole life. It is freed in Dispose, or here if the open fails.
    /// </summary>
    private GCHandle _pin;
    private unsafe void* _handle;
    private readonly int _channels;

    /// <summary>Source frames per output frame. 1 when the mixer rate equals the stream rate.</summary>
    private readonly double _ratio;

    // Source decode chunk: WHOLE source frames, each stored as a (left,right) pair — for mono
    // streams both slots hold the same sample.
    private readonly float[] _chunk = new float[ChunkFrames * 2];
    /// <summary>
    /// _chunkPos is the next frame to hand out. Reaching _chunkCount triggers a refill.
    /// </summary>
    private int _chunkPos, _chunkCount;

    // Two consecutive resampled source frames: the segment still to be interpolated between.
    private float _aL, _aR, _bL, _bR;
    /// <summary>Position of the output sample within the <c>_a</c>..<c>_b</c> segment.</summary>
    private double _frac;
    /// <summary>True once both segment endpoints hold decoded source frames.</summary>
    private bool _primed;
    /// <summary>Frame requested by <see cref="Seek"/>, or -1. Applied by the audio thread.</summary>
    private long _pendingSeek = -1;

    public unsafe DrMp3StreamProvider(byte[] streamBytes, int outputRate = 0)
    {
        // Must be pinned before open, since drlibs keeps the pointer rather than copying the
        // bytes.
        _pin = GCHandle.Alloc(streamBytes, GCHandleType.Pinned);
        void* data = (void*)_pin.AddrOfPinnedObject();

        _handle = DrLibsInterop.drlibs_mp3_open(data, (nuint)streamBytes.Length,
            out uint c, out uint r);
        // The constructor throws, so no Dispose will ever run. The pin is released here instead.
        if ((nint)_handle == 0)
        {
            _pin.Free();
            throw new InvalidOperationException("drlibs failed to open MP3 stream.");
        }

        _channels = (int)c;
        // A 44100 Hz stream into a 48000 Hz mixer gives 0.91875 source frames per output frame.
        _ratio = ResampleRatio.Between(sourceRate: (int)r, outputRate);
    }

    // -- Pump (background audio thread) ----------------------------------

    /// <summary>Buffer length in whole SOURCE frames (2048 float slots).</summary>
    private const int ChunkFrames = 1024;

    /// <summary>Stereo float32 directly into the mixer buffer, resampling when the stream
    /// rate differs from the mixer rate.</summary>
    public unsafe void FillStereoF32(Span<float> buffer)
    {
        // After Dispose the handle is null and the mixer gets silence.
        if ((nint)_handle == 0) { buffer.Clear(); return; }
        ApplyPendingSeek();

        // When the rates match, decoding goes straight into the mixer buffer and the chunk and
        // segment state are left untouched.
        if (_ratio == 1.0) ReadSourceFrames(buffer);
        else Resample(buffer);
    }

    /// <summary>Applies a queued seek on the audio thread so the pull stays ordered.</summary>
    private unsafe void ApplyPendingSeek()
    {
        // Exchange reads and clears in one step, so each queued seek is applied once. Only the
        // latest Seek before this fill takes effect.
        long target = Interlocked.Exchange(ref _pendingSeek, -1);
        if (target < 0) return;

        // The queued position is scaled by the ratio; at 0.91875, position 48000 becomes stream
        // frame 44100.
        DrLibsInterop.drlibs_mp3_seek(_handle, (ulong)(target * _ratio));
        // Drops frames decoded at the old position.
        _chunkPos = _chunkCount = 0;
        _primed = false;                       // refetch both segment endpoints at new position
    }
    
    /// <summary>Advances exactly one output period over the (left,right) chunk stream
    /// (native MP3 frames), interpolating linearly between the resampled source frames
    /// (stream rate, sinc-free).</summary>
    private void Resample(Span<float> buffer)
    {
        // First period: step through two source frames so the segment is real audio rather
        // than sitting on the initial zeros for several hops.
        if (!_primed) Prime();

        for (int i = 0; i < buffer.Length / 2; i++)
        {
            // Blends the segment endpoints at _frac, which stays in [0, 1).
            buffer[i * 2] = _aL + (_bL - _aL) * (float)_frac;
            buffer[i * 2 + 1] = _aR + (_bR - _aR) * (float)_frac;

            AdvanceSource();
        }
    }
    
    /// <summary>
    /// Pulls the first two resampled source frames into the <c>_a</c>/<c>_b</c> segment
    /// endpoints so the first output period is real audio rather than silent padding.
    /// </summary>
    private void Prime()
    {
        // The first shift loads source frame 0 into _b. The second moves it to _a and loads frame
        // 1 into _b.
        ShiftSourceFrame();
        ShiftSourceFrame();
        _frac = 0;
        _primed = true;
    }

    /// <summary>Steps the segment position by the resample ratio, shifting in a new
    /// source frame each time a whole frame has been passed.</summary>
    private void AdvanceSource()
    {
        // At ratio 1.088 most output frames shift one source frame and some shift two. Below 1,
        // some output frames shift none.
        _frac += _ratio;
        while (_frac >= 1.0)
        {
            _frac--;
            ShiftSourceFrame();
        }
    }

    /// <summary>Advances the resampled-frame cursor by one source frame, refilling the
    /// decode chunk as needed. Updates <c>_a</c> to the previous <c>_b</c> and <c>_b</c>
    /// to the newly decoded source frame.</summary>
    private void ShiftSourceFrame()
    {
        if (_chunkPos >= _chunkCount) RefillChunk();

        (_aL, _aR) = (_bL, _bR);
        (_bL, _bR) = (_chunk[_chunkPos * 2], _chunk[_chunkPos * 2 + 1]);
        _chunkPos++;
    }

    /// <summary>Decodes the next chunk of source frames into the internal buffer
    /// and resets the read cursor.</summary>
    private void RefillChunk()
    {
        ReadSourceFrames(_chunk);
        _chunkPos = 0;
        // Short reads are zero-filled, so a full chunk is always counted as available.
        _chunkCount = ChunkFrames;
    }

    // -- Source decode ---------------------------------------------------

    private void ReadSourceFrames(Span<float> buffer)
    {
        // The buffer holds interleaved (left, right) pairs, so half its length is the frame count.
        int stereoFrames = buffer.Length / 2;
        if (_channels == 2)
        {
            FillStereo(buffer, stereoFrames);
            return;
        }
        // Mono streams still enter the (left, right) stream unchanged.
        FillMonoUpmixed(buffer, stereoFrames);
    }

    /// <summary>Reads up to <paramref name="stereoFrames"/> stereo MP3 frames directly,
    /// zero-filling the remainder on short read.</summary>
    private unsafe void FillStereo(Span<float> buffer, int stereoFrames)
    {
        fixed (float* p = &buffer.GetPinnableReference())
        {
            nuint got = DrLibsInterop.drlibs_mp3_read_f32(_handle, (ulong)stereoFrames, p);
            // Only the tail past the frames actually decoded is cleared.
            if (got < (nuint)stereoFrames) buffer.Slice((int)got * 2).Clear();
        }
    }

    /// <summary>Decodes mono MP3 frames into a rented scratch buffer and duplicates
    /// each to both stereo channels, zero-filling on short read.
    /// Returns the scratch buffer to the pool on every exit path.</summary>
    private unsafe void FillMonoUpmixed(Span<float> buffer, int stereoFrames)
    {
        // Mono needs one float per frame. Rent may return a longer array, and only the first
        // stereoFrames slots are used.
        float[] scratch = ArrayPool<float>.Shared.Rent(stereoFrames);
        try
        {
            fixed (float* p = scratch)
            {
                nuint got = DrLibsInterop.drlibs_mp3_read_f32(_handle, (ulong)stereoFrames, p);
                for (int i = 0; i < (int)got; i++)
                {
                    buffer[i * 2] = scratch[i];
                    buffer[i * 2 + 1] = scratch[i];
                }
                if (got < (nuint)stereoFrames) buffer.Slice((int)got * 2).Clear();
            }
        }
        finally
        {
            ArrayPool<float>.Shared.Return(scratch);
        }
    }

    /// <summary>Queues a seek to the given MP3 frame position (applied on the background audio thread).</summary>
    public unsafe void Seek(int framePosition)
    {
        if ((nint)_handle == 0) return;
        // Publishes the target to the audio thread; a newer Seek replaces one not yet applied.
        Interlocked.Exchange(ref _pendingSeek, framePosition);
    }

    /// <summary>Closes the drlibs streaming handle and frees the source buffer.</summary>
    public unsafe void Dispose()
    {
        // Makes repeated Dispose calls return early, so the pin is freed only once.
        if ((nint)_handle == 0) return;
        DrLibsInterop.drlibs_mp3_close(_handle);
        // A null handle makes FillStereoF32 output silence and Seek ignore requests.
        _handle = null;
        _pin.Free();
    }
}
