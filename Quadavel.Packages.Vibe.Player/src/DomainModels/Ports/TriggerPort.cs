using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

/// <summary>
/// This port does not hold a value like a ValuePort, but rather a trigger action.
/// Each trigger port has an assigned trigger action.
/// </summary>
public sealed class TriggerPort : Port
{
    /// <summary>
    /// While a trigger propagates, stores all trigger ports currently in its call chain
    /// (the trigger event path is still active). A port re-entered while already in there
    /// closes a cycle (A -> B -> A), and trigger links have no validation against closing
    /// such a cycle on their own.
    /// Static and thread local because propagation goes through other operators'
    /// trigger actions and can jump threads through continuation dispatch.
    /// </summary>
    [ThreadStatic]
    private static HashSet<TriggerPort> _activeChain;

    public TriggerPort(
        Operator owner,
        string name,
        Action onTriggered = null,
        Guid? id = null)
        : base(owner, name, id)
    {
        OnTriggered = onTriggered;
    }

    /// <summary>
    /// The trigger action bound to this port.
    /// </summary>
    public Action OnTriggered { get; }

    /// <summary>
    /// Determines whether this trigger port can be linked
    /// to the given port.
    /// </summary>
    public override bool CanLinkTo(Port other)
    {
        return base.CanLinkTo(other) && other is TriggerPort;
    }

    /// <summary>
    /// Executes the bound trigger action.
    /// The trigger propagates into any linked trigger ports that are new
    /// to the current call chain. Because trigger links have no validation,
    /// this guards against trigger loops that would otherwise cause
    /// infinite recursion.
    /// </summary>
    public void Trigger()
    {
        _activeChain ??= [];

        if (!_activeChain.Add(this))
        {
            Owner.Owner?.Log.LogError(
                "Trigger cycle detected at '" + Owner.TechnicalName + "." + Name + "': " +
                "a trigger loop would cause infinite recursion. Remove the cyclic connection in the patch.");
            return;
        }

        try
        {
#if DEBUG
            WasChangedThisFrame = true;
#endif
            try
            {
                OnTriggered?.Invoke();
            }
            catch (Exception ex)
            {
                Owner.Owner?.Log.LogError($"Error executing trigger action on '{Owner.TechnicalName}.{Name}': {ex.Message}");
            }

            if (Direction == PortDirection.Out)
                foreach (var link in Links)
                    if (link.InPort is TriggerPort inPort)
                        inPort.AcceptIncomingDataFrom(this);
        }
        finally
        {
            _activeChain.Remove(this);
        }
    }


    /// <summary>
    /// Called when an incoming trigger port is linked to this port.
    /// </summary>
    protected override void AcceptIncomingDataFrom(in Port outPort)
    {
        // Fire the trigger action
        Exception faulted = null;
        OperatorDiagnostics.PushOperator(Owner);
        var start = Stopwatch.GetTimestamp();
        try
        {
            OnTriggered?.Invoke();
        }
        catch (Exception ex)
        {
            faulted = ex;
            Owner.Owner?.Log.LogError($"Error executing trigger on '{Owner.TechnicalName}.{Name}': {ex.Message}");
        }
        finally
        {
            OperatorDiagnostics.PopOperator(start, faulted);
        }


#if DEBUG
        WasChangedThisFrame = true;
#endif
    }

    protected override void OnLinkAdded(Link link)
    {
        //<<don't do anything
    }
}
