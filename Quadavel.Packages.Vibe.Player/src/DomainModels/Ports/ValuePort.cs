using System;
using System.Collections.Generic;
using System.Globalization;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports.Constraints;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

public partial class ValuePort<TValue>
{
    /// <summary>
    /// The current value of the port, un-boxed.
    /// </summary>
    public TValue Value
    {
        get => _value;
        set
        {
            var coerced = value;
            foreach (var constraint in _constraints)
                coerced = constraint.Coerce(coerced);
            if (System.Collections.Generic.EqualityComparer<TValue>.Default.Equals(_value, coerced))
                return;


            var cancel = false;
            OnValueChanging(in _value, in coerced, ref cancel);
            if (cancel)
                return;

            _value = coerced;
#if DEBUG
            WasChangedThisFrame = true;
#endif
            OnValueChanged();

            // Out port -> propagate into successor channel
            if (Direction == PortDirection.Out)
                foreach (var link in Links)
                    link.Propagate();
        }
    }
}

public partial class ValuePort<TValue> : SerializablePort
{
    protected virtual void OnValueChanging(in TValue oldValue, in TValue value, ref bool cancel)
    {
        ValueChanging?.Invoke(oldValue, value, ref cancel);
    }

    /// <summary>
    /// Computed once per compile instantiation:
    /// </summary>
    private static readonly bool IsUpstreamOnlyType = typeof(IUpstreamOnlyRef).IsAssignableFrom(typeof(TValue));
    private static readonly bool IsObjectSink = typeof(TValue) == typeof(object);

    private readonly List<IValueConstraint<TValue>> _constraints = [];

    public override Type ValueType => typeof(TValue);
    public override object ValueObject => Value;

    internal override string DisplayText => base.DisplayText + $"= {Value}";

    private TValue _value;
    private TValue _defaultValue;

    public ValuePort(Operator owner, string name, TValue value = default, Guid? id = null)
        : base(owner, name, id)
    {
        _value = _defaultValue = value != null ? value : default;
    }

    public override bool CanLinkTo(Port other)
    {
        return base.CanLinkTo(other)
               && (other is ValuePort<TValue> || IsWideningCompatible(other));
    }

    public override bool TrySetDefault(object value)
    {
        if (value is TValue typed)
        {
            _defaultValue = typed;
            return true;
        }

        return false;
    }

    public override bool TrySetValue(object value)
    {
        if (value == null)
        {
            if (default(TValue) == null)
            {
                Value = default;
                return true;
            }

            return false;
        }

        if (value is TValue typed)
        {
            Value = typed;
            return true;
        }

        var targetType = typeof(TValue);
        var underlying = Nullable.GetUnderlyingType(targetType);
        if (underlying != null)
        {
            targetType = underlying;
        }

        try
        {
            if (value is string text)
            {
                if (targetType.IsEnum)
                {
                    Value = (TValue)Enum.Parse(targetType, text, ignoreCase: true);
                    return true;
                }

                if (targetType == typeof(float))
                {
                    Value = (TValue)(object)float.Parse(text, CultureInfo.InvariantCulture);
                    return true;
                }

                if (targetType == typeof(double))
                {
                    Value = (TValue)(object)double.Parse(text, CultureInfo.InvariantCulture);
                    return true;
                }

                if (targetType == typeof(int))
                {
                    Value = (TValue)(object)int.Parse(text, CultureInfo.InvariantCulture);
                    return true;
                }

                if (targetType == typeof(long))
                {
                    Value = (TValue)(object)long.Parse(text, CultureInfo.InvariantCulture);
                    return true;
                }

                if (targetType == typeof(bool))
                {
                    Value = (TValue)(object)bool.Parse(text);
                    return true;
                }

                if (targetType == typeof(Guid))
                {
                    Value = (TValue)(object)Guid.Parse(text);
                    return true;
                }
            }

            Value = (TValue)Convert.ChangeType(value, targetType);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Called when an data is pushed to this port from an output port.
    /// </summary>
    protected override void AcceptIncomingDataFrom(in Port outPort)
    {
        if (outPort is ValuePort<TValue> from)
        {
            Value = from.Value;
            return;
        }

        // Object-typed sink branch:
        if (IsObjectSink && outPort is SerializablePort s)
        {
            Value = (TValue)s.ValueObject;
            return;
        }

        if (outPort is SerializablePort serializable)
        {
            var source = serializable.ValueObject;
            if (source != null && this.TryConvertWidening(source, out var converted))
            {
                Value = converted;
            }
        }
    }

    private bool TryConvertWidening(object source, out TValue result)
    {
        switch (source)
        {
            case int sInt:
            {
                if (typeof(TValue) == typeof(float)) { result = (TValue)(object)(float)sInt; return true; }
                if (typeof(TValue) == typeof(double)) { result = (TValue)(object)(double)sInt; return true; }

                break;
            }

            case float sFloat when typeof(TValue) == typeof(double):
                result = (TValue)(object)(double)sFloat;
                return true;
        }


        result = default;
        return false;
    }

    private bool IsWideningCompatible(Port other)
    {
        if (other is not SerializablePort ser) return false;
        var fromType = Direction == PortDirection.Out ? typeof(TValue) : ser.ValueType;
        var toType = Direction == PortDirection.In ? typeof(TValue) : ser.ValueType;
        return PortWidening.IsAllowed(fromType, toType);
    }

    protected override void OnLinkAdded(Link link)
    {
        if (Direction == PortDirection.In)
        {
            AcceptDataFrom(link.OutPort);
        }
    }

    protected override void OnLinkRemoved(Link link)
    {
        if (Direction != PortDirection.In) return;
        if (ReadLinks.Count != 0) return;

        if (IsUpstreamOnlyType || IsObjectSink)
            Value = default;
    }
}

public partial class ValuePort<TValue>
{
    public override event Action ValueChanged;
    public event ValueChangingDelegate<TValue> ValueChanging;

    protected virtual void OnValueChanged() => ValueChanged?.Invoke();
}
