using System.Collections.Generic;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Animation;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

/// <summary>One lane of a <see cref="Pattern"/>, bound to a single port component.</summary>
public sealed class PatternColumn
{
    public PatternColumn(CellKind kind, int rowCount)
    {
        _kind = kind;
        // There is one slot per row, fixed at this length. Every slot stays null, meaning no
        // authored value, until SetCell fills it.
        _cells = new PatternCell?[rowCount];
    }

    /// <summary>
    /// Restores the column's target component key from its saved form.
    /// </summary>
    public PortComponentKey? Key { set; private get; }

    /// <summary>
    /// 80 is the same width as ColumnView's default.
    /// </summary>
    private ColumnView _view = new(80f);

    /// <summary>Restores persisted solo state.</summary>
    public bool IsSoloed { private get; set; }

    /// <summary>Restores persisted mute state.</summary>
    public bool IsMuted { private get; set; }

    public IReadOnlyList<PatternCell?> Cells => _cells;

    /// <summary>Which kind a port's cells should carry, or null if it isn't routable.</summary>
    public static CellKind? KindOf(Port port) => port switch
    {
        TriggerPort => CellKind.Trigger,
        ValuePort<bool> => CellKind.Bool,
        _ => PortComponentWriter.ComponentCountOf(port) > 0 ? CellKind.Numeric : null,
    };

    /// <summary>
    /// Rows outside 0..rowCount-1 throw IndexOutOfRangeException, so callers must bounds-check
    /// first. KindOf tests trigger and bool ports before the component count.
    /// </summary>
    public void SetCell(int row, PatternCell? cell) => _cells[row] = cell;

    private readonly CellKind _kind;
    private PatternCell?[] _cells;
}
