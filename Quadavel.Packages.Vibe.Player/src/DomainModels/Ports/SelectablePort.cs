/*
 * A value port limited to a fixed list of labelled options, which also tracks the index of its
 * current value. The constructor splits the label/value pairs into parallel arrays and rejects a
 * starting value that is not among them. OnValueChanging rejects later values that are not among
 * them, OnValueChanged works out the index again, and SelectedIndex writes the chosen option back
 * through Value.
 */
using System;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

public partial class SelectablePort<TValue>
{
    public int SelectedIndex
    {
        set
        {
            // With no options, every index throws.
            if (value < 0 || value >= _values.Length)
                throw new ArgumentOutOfRangeException($"Selected index {value} is out of range for selectable port with {_values.Length} options");

            _selectedIdx = value;
            // The Value setter calls OnValueChanged, which sets SelectedIndex again with an equal
            // value, so that nested assignment returns early.
            Value = _values[_selectedIdx];
        }
    }
}

public partial class SelectablePort<TValue> : ValuePort<TValue>, ISelectionProvider
{
    private readonly string[] _labels;
    private readonly TValue[] _values;

    private int _selectedIdx;

    public System.Collections.Generic.IReadOnlyList<object> Values =>
        _values.Cast<object>().ToArray();

    public SelectablePort(Operator owner, string name, TValue value, ValueTuple<string, TValue>[] allValues) : base(owner, name, value)
    {
        _labels = [.. allValues.Select(tpl => tpl.Item1)];
        _values = [.. allValues.Select(tpl => tpl.Item2)];

        _selectedIdx = GetIndexOfValue(value); if (_selectedIdx < 0) throw new ArgumentOutOfRangeException($"The selectable port is initialized with an unexpected value " +
                                                                                                                  $"outside the allowed range: {value}");
    }

    protected override void OnValueChanging(in TValue oldValue, in TValue value, ref bool cancel)
    {
        // A value not among the options throws before it is stored, so the port keeps its value.
        if (GetIndexOfValue(value) < 0)
            throw new ArgumentOutOfRangeException($"The value {value} is not among the options of the selectable port");
        base.OnValueChanging(in oldValue, in value, ref cancel);
    }

    protected override void OnValueChanged()
    {
        // IndexOf finds the first match, so with duplicate option values such as 1 and 1,
        // selecting index 1 from a different value ends at index 0.
        SelectedIndex = GetIndexOfValue(Value);
        base.OnValueChanged();
    }

    private int GetIndexOfValue(in TValue value)
    {
        return System.Array.IndexOf(_values, value);
    }
}
