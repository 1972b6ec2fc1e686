using Quadavel.Common.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>
/// Holds continuous clips per (port, component) and discrete layers per port. EvaluateAt maps
/// playhead time to CurrentTime through RepeatMode and then writes every animated port.
/// </summary>
public sealed class AnimationTimeline
{
    private readonly Dictionary<PortComponentKey, AnimationClip> _clips = new();

    /// <summary>
    /// Discrete-interpolation layers per port.
    /// </summary>
    private readonly Dictionary<Port, IDiscreteClip> _discreteClips = new();

    private readonly HashSet<Port> _evaluatedPorts = new();
    private bool _isInspectorPreviewActive;
    private bool _isScrubLocked;

    /// <summary>
    /// Authored duration in seconds, used together with <see cref="RepeatMode"/>.
    /// </summary>
    public float Duration { get; set; } = 20f;

    public float CurrentTime { get; private set; }

    /// <summary>
    /// While scrubbing the timeline cursor with the mouse, the timeline must not
    /// propagate to any port, so EvaluateAt is a no-op and previewed values cannot
    /// leak into the ports.
    /// </summary>
    public bool IsScrubLocked { get => _isScrubLocked; }

    /// <summary>
    /// True while a port's Inspector preview is active; timeline evaluation is
    /// skipped so it cannot overwrite that value.
    /// </summary>
    public bool IsInspectorPreviewActive => _isInspectorPreviewActive;

    /// <summary>
    /// End-of-timeline policy applied by <see cref="EvaluateAt"/>.
    /// </summary>
    public RepeatMode RepeatMode { get; set; }

    public void EvaluateAt(float absoluteTime)
    {
        if (IsScrubLocked || IsInspectorPreviewActive)
        {
            return;
        }

        var duration = Duration;
        // With no positive duration the time passes through unwrapped. Loop and Mirror would
        // otherwise take a float modulo by zero, which yields NaN.
        if (duration <= 0f)
        {
            CurrentTime = absoluteTime;
            EvaluateAll();
            return;
        }
        switch (RepeatMode)
        {
            case RepeatMode.Off:
                // Clamps to [0, Duration]: with Duration 20, an input of 25 gives 20 and an input
                // of -3 gives 0.
                CurrentTime = absoluteTime >= duration ? duration : MathF.Max(absoluteTime, 0f);
                break;
            case RepeatMode.Loop:
                // With Duration 20, an input of 45 gives 5 and an input of -3 gives 17.
                CurrentTime = (absoluteTime % duration + duration) % duration;
                break;
            case RepeatMode.Mirror:
                // One forward pass plus one backward pass. With Duration 20 and input 30: phase 30
                // > 20, so CurrentTime = 40 - 30 = 10.
                var period = duration * 2f;
                var phase = (absoluteTime % period + period) % period;
                CurrentTime = phase > duration ? period - phase : phase;
                break;
        }

        EvaluateAll();
    }

    /// <summary>
    /// Registers a clip as the active layer for its (port, component); overwrites
    /// any existing layer on the key.
    /// </summary>
    public void AddClip(Port port, int component, AnimationClip clip)
    {
        _clips[new PortComponentKey(port, component)] = clip;
    }

    public AnimationClip? TryGetClip(Port port, int component)
    {
        return _clips.TryGetValue(new PortComponentKey(port, component), out var clip) ? clip : null;
    }

    public void AddDiscreteClip(Port port, IDiscreteClip clip)
    {
        _discreteClips[port] = clip;
    }

    /// <summary>
    /// Evaluates every animated port once. Each animated port is written in exactly one
    /// call with every animated component, so a non-animated component cannot be
    /// clobbered by a second evaluation pass. Components with no active layer are left
    /// untouched by Write.
    /// </summary>
    public void EvaluateAll()
    {
        // _clips holds one entry per component, so a Vec3 port can appear three times. The set
        // makes each port evaluate only once.
        _evaluatedPorts.Clear();
        var t = CurrentTime;
        foreach (var key in _clips.Keys)
        {
            if (_evaluatedPorts.Add(key.Port))
            {
                EvaluatePort(key.Port, t);
            }
        }
        // Discrete layers are written after continuous ones, so if a port has both, the discrete
        // value is the one left on it.
        foreach (var (port, clip) in _discreteClips)
        {
            clip.ApplyTo(port, t);
        }
    }

    /// <summary>
    /// Collected first, then written with one call that receives every component in
    /// component order, so composite writers apply a partial drive without mangling
    /// the components no clip touches.
    /// </summary>
    private void EvaluatePort(Port port, float t)
    {
        // Port types the writer does not know give an empty span. Write matches no case for them,
        // so nothing is written.
        Span<float?> components = stackalloc float?[PortComponentWriter.ComponentCountOf(port)];
        for (var index = 0; index < components.Length; index++)
        {
            // Clips registered at a component index at or above the port's count are never read.
            components[index] = TryGetClip(port, index) is { } clip ? clip.Evaluate(t) : null;
        }
        PortComponentWriter.Write(port, components);
    }
}
