/*
 * Profiles operator execution over 60 frames on request and prints a text report to the console.
 * Request snapshots the FrameStats summary and the gen0 collection count, then creates an
 * aggregate. While that aggregate exists, BeginFrame starts an OperatorDiagnostics capture and a
 * timestamp, and EndFrame adds the elapsed ticks and merges the captured tree. After the sixtieth
 * frame, EndFrame prints the report and clears the aggregate so that a later Request can start
 * again. When no recording is active, every frame call returns immediately.
 */
using Quadavel.Packages.Vibe.Player.Extensions;
using Quadavel.Packages.Vibe.Player.Services;
using System.Diagnostics;
using System.Globalization;

namespace Quadavel.Packages.Vibe.Diagnostics;

sealed class FrameTimingRecorder(FrameStats frames)
{
	private const int ProfileFrames = 60;

	private ExecutionTimingAggregate? _aggregate;
	private FrameSummary _before;
	private int _collectionsAtStart;
	private long _executeTicks;
	private long _frameStart;

	public void Request()
	{
		// A request made while recording is already running is ignored.
		if (_aggregate is not null) return;
		_before = frames.Summarize();
		_collectionsAtStart = GC.CollectionCount(0);
		_executeTicks = 0;
		_aggregate = new();
		Console.WriteLine($"[Timing] Recording {ProfileFrames} frames...");
	}

	public void BeginFrame()
	{
		if (_aggregate is null) return;
		OperatorDiagnostics.BeginCapture();
		_frameStart = Stopwatch.GetTimestamp();
	}

	public void EndFrame()
	{
		if (_aggregate is null) return;

		_executeTicks += Stopwatch.GetTimestamp() - _frameStart;
		// The tree is read before the capture is ended.
		_aggregate.Add(OperatorDiagnostics.GetExecutionTree());
		OperatorDiagnostics.EndCapture();
		// Frames before the sixtieth return here and keep accumulating.
		if (_aggregate.FrameCount < ProfileFrames) return;

		Console.WriteLine(Report(_aggregate));
		_aggregate = null;
	}

	private string Report(ExecutionTimingAggregate aggregate)
	{
		var text = new System.Text.StringBuilder().Append(Quadavel.Packages.Vibe.Player.CommandLine.PlayerCommandLine.VersionText()).Append('\n');
		AppendSummary(text, aggregate);
		text.Append("\nExecution tree, ms per frame including triggered operators:\n");
		ExecutionTracePrettyFormatter.Render(aggregate.AverageTree()).Apply(l => text.Append(l).Append('\n'));
		AppendSelfTimes(text, aggregate.SelfTimes());
		return text.ToString();
	}

	private void AppendSummary(System.Text.StringBuilder text, ExecutionTimingAggregate aggregate)
	{
		// Converts the summed ticks to milliseconds, then divides by the frame count. For example,
		// 120 ms over 60 frames prints 2.00.
		var executeMs = Stopwatch.GetElapsedTime(0, _executeTicks).TotalMilliseconds / aggregate.FrameCount;
		// Adds the averaged totals of the top-level nodes only, since each root's total already
		// covers its descendants.
		var treeMs = aggregate.AverageTree().Sum(root => root.TotalMs);
		var collections = GC.CollectionCount(0) - _collectionsAtStart;

		text.Append(Invariant($"[Timing] {aggregate.FrameCount} frames: patch {executeMs:F2} ms, operators {treeMs:F2} ms per frame\n"));
		text.Append(Invariant($"Before recording: cpu {_before.Average.CpuMs:F2} ms, alloc {_before.Average.AllocatedBytes / 1024f:F1} KB per frame\n"));
		text.Append(Invariant($"GC gen0 {GC.CollectionCount(0)} (+{collections} while recording) · timer resolution ~{aggregate.MinNonZeroMs:0.###} ms"));
	}

	private static void AppendSelfTimes(System.Text.StringBuilder text, IReadOnlyList<OperatorSelfTime> times)
	{
		text.Append("\nSelf time, ms per frame:\n  self ms  total ms  calls  operator\n");

		// SelfTimes is sorted by descending self time, so these are the 25 largest.
		foreach (var time in times.Take(25))
		{
			// Operators outside any patch boundary have no patch and get no suffix.
			var patch = time.Patch is null ? "" : "  in " + time.Patch;
			text.Append(Invariant($"  {time.SelfMs,7:F3}  {time.TotalMs,8:F3}  {time.CallsPerFrame,5:F1}  {time.Label} ({time.OperatorType}){patch}\n"));
		}
	}

	private static string Invariant(FormattableString text) => text.ToString(CultureInfo.InvariantCulture);
}
