using System.Text.Json;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

/// <summary>
/// Base for interactive/stateful "trigger" operators: each owns an input trigger port and an output
/// trigger port, and by default forwards an incoming trigger straight on.
/// </summary>
public abstract class TriggerableOperator : Operator
{
    /// <summary>
    /// The operator's entry trigger; firing it invokes <see cref="TriggerSuccessors"/>.
    /// </summary>
    protected readonly TriggerPort InTrigger;

    /// <summary>
    /// The operator's exit trigger, so any such operator can be chained into another's trigger
    /// without type-specific wiring.
    /// </summary>
    protected readonly TriggerPort OutTrigger;

    protected TriggerableOperator(string inTriggerName = "Render", string outTriggerName = "Trigger")
    {
        // The input trigger is added first, so it precedes any ports a subclass adds. The method
        // group binds virtually, so a subclass override runs when the trigger fires.
        InTrigger  = this.AddInTrigger(inTriggerName, TriggerSuccessors);
        OutTrigger = this.AddOutTrigger(outTriggerName);
    }

    /// <summary>
    /// Invoked when <see cref="InTrigger"/> fires. By default the trigger is forwarded straight on via
    /// <see cref="OutTrigger"/>; subclasses that consume the trigger override this.
    /// </summary>
    protected virtual void TriggerSuccessors()
    {
        // Overrides that still want downstream operators to run must call this base method.
        OutTrigger.Trigger();
    }
}
