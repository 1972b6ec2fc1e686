/*
 * An operator with one output trigger port; its Execute callback fires that trigger, which calls
 * the trigger ports linked to it.
 */
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

public sealed class MainLoopOperator : Operator
{
    private readonly TriggerPort _trigger;

    public MainLoopOperator()
    {
        _trigger = this.AddOutTrigger("Trigger");
        Execute = TriggerSuccessors;
    }

    private void TriggerSuccessors() => _trigger.Trigger();
}
