using System.Collections.Generic;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

/// <summary>
/// One arrangement (bank) of a <see cref="PatternOperator"/>: a grid of <see cref="PatternColumn"/>s
/// sharing a row count and step rate.
/// </summary>
public sealed class Pattern
{
    public Pattern(string name, int rowCount = 64, int rowsPerBeat = 4)
    {
        Name = name;
        // Clamped to at least 1, so a saved 0 or negative count gives a one-row pattern, e.g. -5
        // -> 1.
        RowCount = int.Max(1, rowCount);
        // This goes through the setter, so the constructor argument is clamped as well.
        RowsPerBeat = rowsPerBeat;
    }

    /// <summary>
    /// Sets (renames) this arrangement's display name.
    /// </summary>
    public string Name { set; private get; }

    /// <summary>Rows per pattern; fixed at creation.</summary>
    public int RowCount { get; private set; }

    /// <summary>
    /// Steps per beat (4 = 16th-note rows); at least 1.
    /// </summary>
    public int RowsPerBeat
    {
        // A value of 0 or below becomes 1, e.g. 0 -> 1.
        set => _rowsPerBeat = int.Max(1, value);
    }

    /// <summary>The author's tempo intent, if any.</summary>
    public double? BpmOverride { private get; set; }

    /// <summary>The ordered column stack, left to right; one per routed port.</summary>
    public List<PatternColumn> Columns { get; } = new();

    int _rowsPerBeat;
}
