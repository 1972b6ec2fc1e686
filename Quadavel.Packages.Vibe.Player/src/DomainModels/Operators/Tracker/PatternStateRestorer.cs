/*
 * Rebuilds a PatternOperator's arrangements from saved JSON, reattaching each column to an input
 * port on an operator taken from idToOp. Existing patterns are replaced only when the state holds
 * at least one pattern. Columns whose operator, port or kind no longer match are dropped, and
 * cells outside the row range are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Quadavel.Packages.Vibe.Player.DomainModels.Animation;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Extensions;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

internal static class PatternStateRestorer
{
	public static void Restore(PatternOperator op, JsonElement state, Dictionary<string, Operator> idToOp)
	{
		var dto = JsonSerializer.Deserialize(state, DemoSerializerContext.Default.PatternStateDto);
		// A null result, a missing list or an empty list leaves the current patterns as they are.
		if(dto?.Patterns is not { Count: > 0 }) return;
		op.Patterns.Clear();
		op.Patterns.AddRange(dto.Patterns.Select(pattern => Restore(pattern, idToOp)));
	}

	static Pattern Restore(PatternDto dto, Dictionary<string, Operator> idToOp)
	{
		var pattern = new Pattern(dto.Name ?? "", dto.RowCount, dto.RowsPerBeat)
		{
			BpmOverride = dto.BpmOverride,
			Columns = { Capacity = dto.Columns?.Count ?? 0 },
		};
		// Columns are sized from pattern.RowCount, which the constructor clamps to at least 1, so
		// a saved row count of 0 gives one-row columns.
		pattern.Columns.AddRange(dto.Columns?.Select(column => Restore(column, pattern.RowCount, idToOp)).Where(column => column is not null) ?? []);
		return pattern;
	}

	static PatternColumn Restore(PatternColumnDto dto, int rowCount, Dictionary<string, Operator> idToOp)
	{
		if (!idToOp.TryGetValue(dto.OperatorId, out var targetOp)) return null;
		var port = targetOp.ResolvePort(dto.PortName, dto.PortId, PortDirection.In);
		if (port is null) return null;
		// A missing or unrecognised kind is read as Numeric.
		var kind = dto.Kind is not null && Enum.TryParse<CellKind>(dto.Kind, out var k) ? k : CellKind.Numeric;
		// A column whose saved kind differs from what the port now carries, such as a Bool column
		// now pointing at a float port, is discarded.
		if (PatternColumn.KindOf(port) != kind) return null;

		var column = new PatternColumn(kind, rowCount)
		{
			Key = new (port, dto.Component),
			IsMuted = dto.Muted,
			IsSoloed = dto.Soloed,
		};
		RestoreCells(column, dto.Cells);
		return column;
	}

	/// <summary>
	/// Rows below 0 or at or past the row count are skipped; a repeated row keeps its last cell.
	/// </summary>
	static void RestoreCells(PatternColumn column, List<PatternCellDto> cells)
		=> cells.Where(cell => cell.Row >= 0 && cell.Row < column.Cells.Count).Apply(
			cell => column.SetCell(cell.Row, new PatternCell(cell.Value, ParseInterpolation(cell))));

	/// <summary>
	/// A missing or unknown interpolation name falls back to Step.
	/// </summary>
	static CellInterpolation ParseInterpolation(PatternCellDto cell)
		=> Enum.TryParse<CellInterpolation>(cell.Interpolation, out var v) ? v : CellInterpolation.Step;
}
