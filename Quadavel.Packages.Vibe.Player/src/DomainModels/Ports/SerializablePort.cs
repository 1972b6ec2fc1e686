using System;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

/// <summary>
/// Non-generic base that lets callers read and set a port's value as a boxed object without knowing
/// TValue.
/// </summary>
public abstract class SerializablePort(Operator owner, string name, Guid? id = null) : Port(owner, name, id)
{
    /// <summary>
    /// Reports the value type of the port.
    /// </summary>
    public abstract Type ValueType { get; }

    /// <summary>
    /// The value property as boxed object.
    /// </summary>
    public abstract object ValueObject { get; }

    /// <summary>
    /// Sets the value with runtime type chekc only
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public abstract bool TrySetValue(object value);

    /// <summary>
    /// Sets the default value without runtime type check.
    /// </summary>
    public abstract bool TrySetDefault(object value);

    /// <summary>
    /// Raised only after a value actually changes; a value equal to the current one after coercion
    /// raises nothing.
    /// </summary>
    public abstract event Action ValueChanged;
}
