using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Trigger;

/// <summary>
/// A trigger operator that requests that the demo end, Duration seconds after it is triggered,
/// then forwards the trigger on. Useful for automated captures of a specific final frame.
/// </summary>
/// <remarks>
/// The request is sent as an <see cref="EndDemoRequestedMessage"/> through the event aggregator rather
/// than touching the render backend directly.
/// </remarks>
public sealed class EndDemoOperator : TriggerableOperator
{
    private readonly ValuePort<float> _duration;

    /// <summary>
    /// Event aggregator the <see cref="EndDemoRequestedMessage"/> is sent through; injected.
    /// </summary>
    [Dependency]public required IEventAggregatorService Events { get; init; }

    /// <summary>
    /// base() keeps the default names "Render" in and "Trigger" out. Duration is added afterwards,
    /// so it follows Render in the input list.
    /// </summary>
    public EndDemoOperator() : base() // Render/Trigger
    {
        _duration = this.AddInValue("Duration", 0f);
    }

    /// <summary>
    /// Requests the demo end (see the class comment).
    /// </summary>
    protected override void TriggerSuccessors()
    {
        // The end request goes out before forwarding, so downstream operators still run on this
        // same trigger.
        Events.SendMessage(new EndDemoRequestedMessage(_duration.Value));
        base.TriggerSuccessors();
    }
}
