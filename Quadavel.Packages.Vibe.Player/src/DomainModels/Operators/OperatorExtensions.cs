/*
 * Builds ports and registers them on an operator, and finds ports by name, direction or id. Each
 * Add method builds the port with its owner and name, sets IsHidden, then calls AddInPort or
 * AddOutPort, which set the direction, owner and display order and throw InvalidOperationException
 * when the name is already taken in that list. Only the generic value adders then run
 * PortConstraintAutomation.TryApplyConstraint; the runtime-Type overloads and the switch adder
 * skip it. Every lookup searches AllPorts, inputs before outputs, and returns the first match or
 * null.
 */
using System;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

public static class OperatorExtensions
{
    public static TriggerPort AddInTrigger(this Operator op, string name, Action onTriggered, bool isHidden = false, Guid? id = null)
    {
        var port = new TriggerPort(op, name, onTriggered, id) { IsHidden = isHidden };
        op.AddInPort(port);
        return port;
    }

    public static TriggerPort AddOutTrigger(this Operator op, string name, bool isHidden = false, Guid? id = null)
    {
        // Passing null as the callback makes this trigger only a source of firings, with no
        // handler of its own.
        var port = new TriggerPort(op, name, null, id) { IsHidden = isHidden };
        op.AddOutPort(port);
        return port;
    }

    public static ValuePort<TValue> AddInValue<TValue>(this Operator op, string name, TValue value, bool isHidden = false, Guid? id = null)
    {
        var port = new ValuePort<TValue>(op, name, value, id) { IsHidden = isHidden };
        op.AddInPort(port);
        // Runs after registration, so the port already has its direction and owner when the
        // constraint is applied.
        PortConstraintAutomation.TryApplyConstraint(op, port);
        return port;
    }

    public static ValuePort<TValue> AddOutValue<TValue>(this Operator op, string name, TValue value = default, bool isHidden = false, Guid? id = null)
    {
        var port = new ValuePort<TValue>(op, name, value, id) { IsHidden = isHidden };
        op.AddOutPort(port);
        PortConstraintAutomation.TryApplyConstraint(op, port);
        return port;
    }

    /// <summary>
    /// Runtime-Type overload to the generic <see cref="AddInValue{TValue}"/>. Returns the port as its
    /// non-generic facade since the static type can't be known at the call site.
    /// </summary>
    public static SerializablePort AddInValue(this Operator op, string name, Type valueType, bool isHidden = false, Guid? id = null)
    {
        var closed = typeof(ValuePort<>).MakeGenericType(valueType);
        // Gives value types their zero value (float gives 0f, an enum its zero member) and
        // reference types null, mirroring default(TValue) in the generic overload.
        object defaultValue = valueType.IsValueType ? Activator.CreateInstance(valueType) : null;
        // The constructor gets the same four arguments the generic overload passes: owner, name,
        // initial value, optional id.
        var port = (SerializablePort)Activator.CreateInstance(closed, op, name, defaultValue, id);
        port.IsHidden = isHidden;
        op.AddInPort(port);
        return port;
    }

    /// <summary>
    /// Runtime-Type overload to the generic <see cref="AddOutValue{TValue}"/>. Returns the port as its
    /// non-generic facade since the static type can't be known at the call site.
    /// </summary>
    public static SerializablePort AddOutValue(this Operator op, string name, Type valueType, bool isHidden = false, Guid? id = null)
    {
        var closed = typeof(ValuePort<>).MakeGenericType(valueType);
        // Unlike the input overload, null is passed as the initial value whatever the value type.
        var port = (SerializablePort)Activator.CreateInstance(closed, op, name, null, id);
        port.IsHidden = isHidden;
        op.AddOutPort(port);
        return port;
    }

    public static SwitchPort<TValue> AddInSwitch<TValue>(this Operator op, string name, TValue value, bool isHidden = false) where TValue : struct, Enum
    {
        var port = new SwitchPort<TValue>(op, name, value) { IsHidden = isHidden };
        op.AddInPort(port);
        return port;
    }

    // --------------------------- Port lookup ---------------------------

    public static Port FindInPortNamed(this Operator op, string name)
    {
        return op.FindPortWith(name, PortDirection.In);
    }

    public static Port FindPortWith(this Operator op, string name, PortDirection direction)
    {
        // Names compare with ordinal, case-sensitive string equality.
        return op.FindFirstPortWith(port => port.Name == name && port.Direction == direction);
    }

    public static Port ResolvePort(this Operator op, string name, Guid? id, PortDirection direction)
    {
        // A known id wins and is matched in either direction; only when no port has that id does
        // the lookup fall back to name plus direction. With a saved id of a port that was since
        // recreated, the name still finds it.
        return id is { } key ? op.FindPortById(key) ?? op.FindPortWith(name, direction) : op.FindPortWith(name, direction);
    }

    public static Port FindPortById(this Operator op, Guid id)
    {
        return op.FindFirstPortWith(port => port.Id == id);
    }

    public static Port FindFirstPortWith(this Operator op, Func<Port, bool> predicate)
    {
        return op.AllPorts.FirstOrDefault(predicate);
    }
}
