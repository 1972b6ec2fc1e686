using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Quadavel.Packages.Vibe.Player.Extensions;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Single source of time for a running session. Tracks elapsed, delta, and pause state, and applies a chain of time transforms pushed by the app - useful for looping playback, speed changes, and scrubbing/reflecting time around.
/// </summary>
/// <remarks>
/// <para>
/// <b>Calling convention.</b>
/// At each frame start, call <see cref="SignalFrame"/> exactly once - the synchronization step
/// that reads the clock, computes the frame's real delta, refreshes the audio mixer position, and invalidates the cache.
/// The first read of <see cref="Elapsed"/> after that computes the transformed time; later reads within the frame reuse the cached result.
/// Mutations (<see cref="Seek(TimeSpan)"/>, <see cref="Push"/>, <see cref="Pop"/>) mark the cache dirty,
/// because the next read must re-translate through the new configuration.
/// </para>
/// <para>
/// <b>Real time and audio time.</b>
/// Real time comes from a <see cref="System.Diagnostics.Stopwatch"/>.
/// While paused, the stopwatch stays stopped and elapsed holds steady; on unpause, it resumes where it stopped.
/// Audio time is sourced from an <see cref="IAudioService"/> supplied by the app through <see cref="UseAudioClock"/>.
/// When an audio provider is active on the service, elapsed reads the mixer position instead of the wall clock, which keeps playback locked to what the host actually renders.
/// Without an active provider, the wall-clock stopwatch is the authoritative source.
/// </para>
/// <para>
/// <b>Transform stack.</b>
/// <see cref="Push"/>, <see cref="Pop"/>, and <see cref="PushScoped"/> append to the same
/// chain - loop ranges, mirror flips, speed changes, offset fixes.
/// Each transform implements both <see cref="TimeTransform.Apply"/> (point-in-time composition) and <see cref="TimeTransform.TransformDelta"/> (delta derivation across one frame's boundary) so loops and mirrors account for direction and wrap conventions consistently.
/// </para>
/// </remarks>
public class TimeProvider : ITimeProvider, IBpmControl, IPlaybackControl, ISeekable, IAudioClockSource
{
    /// <summary>
    /// The underlying stopwatch used for ticking.
    /// </summary>
    private readonly Stopwatch _sw;

    /// <summary>
    /// Frame tick for the player's real-time source.
    /// </summary>
    private long _frameTicks;

    /// <summary>
    /// Tracks real-time seconds as defined by the player's <see cref="System.Diagnostics.Stopwatch" />.
    /// Not the same as audio seconds, which are defined by the speed at which the audio driver triggers our player.
    /// </summary>
    private double _realSeconds;

    /// <summary>
    /// The delta calculated at the latest <see cref="SignalFrame" />.
    /// </summary>
    private double _realDelta;

    /// <summary>
    /// The difference in seconds determined by a seek.
    /// </summary>
    private double _manualOffset;

    /// <summary>
    /// Clock source for time. If this has an active provider, it will recalculate the current time based on the provider's position.
    /// </summary>
    private IAudioService? _audioClock;

    /// <summary>
    /// Snapshot of the audio clock's mixer position at the last <see cref="SignalFrame"/>.
    /// </summary>
    private double _lastAudioPos;
    /// <summary>
    /// These are mixer seconds advanced between the last two SignalFrame calls; the value is zero
    /// while no provider is active.
    /// </summary>
    private double _audioDelta;

    /// <summary>
    /// Whether <see cref="_cachedTime"/> and <see cref="_cachedDelta"/> are current; cleared by <see cref="SignalFrame"/> and every mutation.
    /// </summary>
    private bool _cacheValid;
    private double _cachedTime;
    private double _cachedDelta;

    private readonly List<TimeTransform> _stack = new();

    private readonly BeatClock _beats = new();

    /// <summary>
    /// The first read after SignalFrame or a mutation runs the transform chain; later reads in the
    /// same frame reuse the cache.
    /// </summary>
    public TimeSpan Elapsed => TimeSpan.FromSeconds(Transformed().Time);

    /// <summary>
    /// True if playback is halted (the player stopped a <see cref="Stopwatch" />).
    /// </summary>
    public bool IsPaused => !_sw.IsRunning;

    /// <summary>
    /// Stopwatch time at the last <see cref="SignalFrame" />, measured since construction or the last <see cref="Restart" />.
    /// </summary>
    public TimeSpan RealTime { get; private set; }

    /// <summary>
    /// Counts SignalFrame calls since construction or the last Restart.
    /// </summary>
    public int FrameIndex { get; private set; }

    /// <summary>
    /// Bumped by every Seek and Restart and never reset, so consumers can compare it with a stored
    /// value to detect jumps.
    /// </summary>
    public int SeekCount { get; private set; }

    public TimeProvider()
    {
        // The stopwatch starts at construction, so the provider is not paused until Pause is
        // called.
        _sw = Stopwatch.StartNew(); // wall time
    }

    /// <summary>
    /// Application code calls this at the top of each frame, before consumers read any time.
    /// Snapshots real and audio time.
    /// </summary>
    public void SignalFrame()
    {
        long prevTicks = _frameTicks;
        _frameTicks = _sw.ElapsedTicks;
        RealTime = TimeSpan.FromSeconds(_frameTicks / (double)Stopwatch.Frequency);
        // _manualOffset carries the last seek forward: a seek to 10 s at real time 4 s gives an
        // offset of 6, so real time 5 s reads 11 s.
        _realSeconds = RealTime.TotalSeconds + _manualOffset; // Conversion step to prepare for seeks and resets
        // On the first frame prevTicks is zero, so _realDelta keeps its prior value, which is zero
        // after construction or Restart.
        if (prevTicks > 0) // If this is not the first frame
        {
            _realDelta = (_frameTicks - prevTicks) / (double)Stopwatch.Frequency;
        }
        if (_audioClock is { HasActiveProvider: true })
        {
            var current = _audioClock.CurrentPosition.TotalSeconds;
            // The delta comes from the mixer's own position, so it follows what the device has
            // actually played.
            _audioDelta = current - _lastAudioPos;
            _lastAudioPos = current;
        }
        else
        {
            _audioDelta = 0.0;
        }
        _cacheValid = false;
        FrameIndex++;
    }

    public void Restart()
    {
        // Restart bumps SeekCount so that consumers treat it like a seek.
        _sw.Restart();
        _frameTicks = 0;
        _realSeconds = 0.0;
        _realDelta = 0.0;
        _manualOffset = 0.0;
        _lastAudioPos = _audioClock?.CurrentPosition.TotalSeconds ?? 0.0;
        _audioDelta = 0.0;
        RealTime = TimeSpan.Zero;
        FrameIndex = 0;
        SeekCount += 1;
        _cacheValid = false;
    }

    /// <summary>
    /// Pause keeps the manual offset, so Play resumes from the same elapsed time.
    /// </summary>
    public void Pause() => _sw.Stop();
    public void Play() => _sw.Start();

    public void Seek(TimeSpan to)
    {
        // The offset is measured against RealTime from the last SignalFrame, the same base that
        // SignalFrame adds it to.
        _manualOffset = to.TotalSeconds - RealTime.TotalSeconds;
        // This is set directly, so reads before the next SignalFrame already see the target.
        _realSeconds = to.TotalSeconds;
        // A zero delta keeps the jump from being reported as elapsed time.
        _realDelta = 0.0;
        SeekCount += 1;
        _cacheValid = false;
        ResetAudioClockBaseline();
    }

    public void UseAudioClock(IAudioService svc)
    {
        _audioClock = svc;
        // A null service is accepted. Taking a baseline snapshot keeps the first frame's delta
        // from including everything played so far.
        _lastAudioPos = svc?.CurrentPosition.TotalSeconds ?? 0.0;
        _audioDelta = 0.0;
        _cacheValid = false;
    }

    /// <summary>
    /// Re-snapshot the audio clock after any explicit time-domain change so the next frame does not see a before/after jump as real elapsed time.
    /// </summary>
    private void ResetAudioClockBaseline()
    {
        if (_audioClock is not { } svc)
        {
            return;
        }
        _lastAudioPos = svc.CurrentPosition.TotalSeconds;
        _audioDelta = 0.0;
        _cacheValid = false;
    }

    /// <inheritdoc cref="Push(TimeTransform)" />
    public TimeScope PushScoped(TimeTransform transform)
    {
        Push(transform);
        return new(this);
    }

    public void Push(TimeTransform transform)
    {
        _stack.Add(transform);
        _cacheValid = false;
    }
    public void Pop()
    {
        // Popping an empty stack throws, because RemoveAt gets index -1.
        _stack.RemoveAt(_stack.Count - 1);
        _cacheValid = false;
    }

    private (double Time, double Delta) Transformed()
    {
        if (_cacheValid)
        {
            return (_cachedTime, _cachedDelta);
        }

        bool useAudio = _audioClock is { HasActiveProvider: true };
        // Audio time is read live at the first read after invalidation, and the cache then holds
        // it for the rest of the frame.
        double time = useAudio ? _audioClock!.CurrentPosition.TotalSeconds : _realSeconds;
        double delta = useAudio ? _audioDelta : _realDelta;

        // Transforms apply in push order, so the first pushed sees the untransformed time.
        foreach (TimeTransform t in _stack)
        {
            // The delta is taken before Apply because TransformDelta expects this step's input
            // time.
            delta = t.TransformDelta(time, delta);
            time = t.Apply(time);
        }

        _cachedTime = time;
        _cachedDelta = delta;
        _cacheValid = true;
        return (time, delta);
    }
}

/// <summary>
/// RAII guard returned by <see cref="TimeProvider.PushScoped"/>. Disposing pops the transform.
/// </summary>
public readonly ref struct TimeScope(ITimeProvider provider)
{
    /// <summary>
    /// This pops whatever is on top of the stack, so scopes must be disposed in the reverse order
    /// of their pushes.
    /// </summary>
    public void Dispose() => provider.Pop();
}

/// <summary>
/// One step in the transform chain. <see cref="Apply"/> maps a time to a time. <see cref="TransformDelta"/> computes the transformed delta between two real-time samples; the default impl re-applies, concrete transforms override for the loop/mirror wrap that plain differentiation misreads as a full-period jump.
/// </summary>
public abstract class TimeTransform
{
    /// <param name="seconds"> The input time to transform. Real-time frame seconds. </param>
    public abstract double Apply(double seconds);

    /// <param name="seconds"> The time to see the difference from. Transformed stream time. </param>
    /// <param name="realDelta"> The difference in real-time frame seconds since last frame. </param>
    public virtual double TransformDelta(double seconds, double realDelta) => Apply(seconds) - Apply(seconds - realDelta);
}
