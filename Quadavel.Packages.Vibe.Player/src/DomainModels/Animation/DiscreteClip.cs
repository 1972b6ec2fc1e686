using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>
/// A discrete (step) key track: each key holds its value until the next key, and the layer
/// writes its evaluated value to the port each frame.
/// IDiscreteClip (not DiscreteClip directly) is what timeline storage holds, so
/// consumers never close the generic; the writer downcasts and type-gates.
/// </summary>
public sealed class DiscreteClip<T> : IDiscreteClip, IKeyframeTimeCollection
{
    /// <summary>
    /// Inserts a key at <paramref name="time"/>, or replaces the key within
    /// tolerance of it.
    /// </summary>
    public void Set(float time, T value)
    {
        // Within 0.01 s the key is replaced, and its time moves to the new value. Setting 1.005
        // over a key at 1.0 leaves a single key at 1.005. The first key in list order that is in
        // range wins.
        var existingIndex = FindKeyIndexNear(time, 0.01f);
        if (existingIndex >= 0)
        {
            _keys[existingIndex] = (time, value);
            return;
        }
        // Sorted insertion keeps TryEvaluate's FindLastIndex correct when callers author
        // keys out of time order.
        var insertIndex = _keys.FindIndex(key => key.Time >= time);
        if (insertIndex < 0)
        {
            _keys.Add((time, value));
        }
        else
        {
            _keys.Insert(insertIndex, (time, value));
        }
    }

    public System.Collections.Generic.IEnumerable<float> EnumerateKeyTimes()
    {
        return _keys.Select(key => key.Time);
    }

    /// <summary>
    /// The value in effect at <paramref name="t"/>: the last key whose time is at
    /// or before <paramref name="t"/>; before the first key, the first key's value.
    /// Returns false for an empty layer.
    /// </summary>
    public bool TryEvaluate(float t, out T value)
    {
        if (_keys.Count == 0)
        {
            value = default!;
            return false;
        }
        // When t is before the first key, FindLastIndex returns -1 and the clamp selects key 0.
        var index = _keys.FindLastIndex(key => key.Time <= t);
        value = _keys[Math.Max(index, 0)].Value;
        return true;
    }

    void IDiscreteClip.ApplyTo(Port port, float t)
    {
        if (!TryEvaluate(t, out var value))
        {
            return;
        }
        // Only ValuePorts ARE animatable discrete channels — an incompatible generic
        // layer is ignored rather than force-cast.
        if (port is ValuePort<T> valuePort && IsValidForPort(valuePort, value))
        {
            valuePort.Value = value;
        }
    }

    private static bool IsValidForPort(ValuePort<T> port, T value)
    {
        // Ports without a selection accept any value, including null. Selection ports accept only
        // a non-null value they contain.
        return port is not ISelectionProvider selection
            || value is not null && selection.ContainsValue(value);
    }

    private readonly List<(float Time, T Value)> _keys = new();

    private int FindKeyIndexNear(
        float time,
        float tolerance) =>
        KeyframeTimeOperations.FindIndexNear(
            _keys,
            time,
            key => key.Time,
            tolerance);
}
