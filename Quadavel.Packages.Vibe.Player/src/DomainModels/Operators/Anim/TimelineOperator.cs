using System;
using Quadavel.Packages.Vibe.Player.DomainModels.Animation;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Anim;

/// <summary>
/// Generic animation source: evaluates its inspector-authored timeline at the current scoped time and
/// exposes the timeline's duration as an output, firing Ended when the range is crossed. It re-evaluates
/// on every successor trigger.
/// </summary>
public sealed class TimelineOperator : TriggerableOperator, IPersistableState
{
    private readonly AnimationTimeline _timeline = new();
    private readonly TriggerPort _ended;

    // Exposes the timeline duration as a float output.
    private readonly ValuePort<float> _duration;

    [Dependency]
    public required ITimeProvider Time { get; init; }

    object IPersistableState.State { set { } }

    /// <summary>
    /// The authored timing this operator evaluates, exposed for editing; the next trigger re-evaluates it.
    /// </summary>
    public AnimationTimeline Timeline => _timeline;

    public TimelineOperator()
        : base(inTriggerName: "Render", outTriggerName: "Trigger")
    {
        _ended = this.AddOutTrigger("Ended");
        _duration = this.AddOutValue("Duration", 0f);
    }

    protected override void TriggerSuccessors()
    {
        // Elapsed already reflects any transform an enclosing timeline pushed, so nested timelines
        // see mapped time.
        var seconds = (float)Time.Elapsed.TotalSeconds;

        _timeline.EvaluateAt(seconds);
        _duration.Value = _timeline.Duration;

        // A zero duration fires no Ended, pushes no transform and avoids dividing by zero below.
        if (_timeline.Duration > 0f)
        {
            FireEndedForCrossedDurations(seconds);

            // Timing drives where time stands: every inner playhead (a child timeline in the stack) is
            // mapped by the same curve. The scope unwinds once the subtree has read it.
            TimeTransform? transform = _timeline.RepeatMode switch
            {
                RepeatMode.Loop => new LoopTimeTransform(0d, _timeline.Duration),
                RepeatMode.Mirror => new MirrorTimeTransform(0d, _timeline.Duration),
                _ => null
            };

            if (transform is not null)
            {
                // Disposing the scope restores the outer mapping, so later siblings see unmapped
                // time.
                using (Time.PushScoped(transform))
                {
                    base.TriggerSuccessors();
                }

                // Returning here keeps the successors from being triggered a second time.
                return;
            }
        }

        base.TriggerSuccessors();
    }

    /// <summary>
    /// Ended fires once per crossed duration instead of once per evaluation: Loop fires on every
    /// crossing, Mirror on every other one, and Off fires on its first crossing only.
    /// </summary>
    private void FireEndedForCrossedDurations(float absoluteSeconds)
    {
        // Example: duration 2, time 5.3 gives cycle 2; negative time floors downward, -0.5 gives
        // -1.
        var cycle = (int)MathF.Floor(absoluteSeconds / _timeline.Duration);

        if (cycle > _durationCycle)
        {
            // A jump across several durations handles each crossing; previous 0, now 3 visits c =
            // 1, 2, 3. Loop fires three times, Mirror at 1 and 3, Off at 1 only.
            for (var c = _durationCycle + 1; c <= cycle; c++)
            {
                var fires = _timeline.RepeatMode switch
                {
                    RepeatMode.Off => c == 1,
                    RepeatMode.Loop => true,
                    RepeatMode.Mirror => c % 2 != 0,
                    _ => false
                };

                if (fires)
                {
                    _ended.Trigger();
                }
            }
        }

        // Stored even when time moves backwards, so a rewind lets the same crossings fire again.
        _durationCycle = cycle;
    }

    /// <summary>
    /// Starts at 0, so the first Ended comes when time first reaches Duration.
    /// </summary>
    private int _durationCycle;
}
