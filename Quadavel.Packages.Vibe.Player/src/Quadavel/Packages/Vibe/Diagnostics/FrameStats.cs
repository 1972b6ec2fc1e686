/*
 * Keeps a ring buffer of the last 240 frame samples and summarizes their averages, their
 * 95th-percentile interval and their maximum interval. Each sample records the time since the
 * previous BeginFrame, the time from BeginFrame to EndFrame less the finish time, and the bytes
 * allocated on the calling thread. BeginFrame and EndFrame must run on the same thread, because
 * the allocation counter is per thread.
 */
using System.Diagnostics;

namespace Quadavel.Packages.Vibe.Diagnostics;

using Time = float;

public sealed class FrameStats
{
	private const int Capacity = 240;
	private readonly FrameSample[] _samples = new FrameSample[Capacity];
	/// <summary>
	/// Scratch buffer reused by Summarize for sorting.
	/// </summary>
	private readonly float[] _sortedIntervals = new float[Capacity];
	private long _frameStart;
	private long _allocatedAtStart;
	private float _intervalMs;
	private int _next;

	public int Count { get; private set; }

	/// <summary>
	/// Index 0 is the oldest sample. For example, with Count 240 and _next 5, index 0 reads slot 5.
	/// </summary>
	public FrameSample this[int index] => _samples[(_next - Count + index + Capacity) % Capacity];

	public void BeginFrame()
	{
		var now = Stopwatch.GetTimestamp();
		// The very first frame has no previous start, so its interval is zero and EndFrame does
		// not record it.
		_intervalMs = _frameStart == 0 ? 0 : MillisecondsBetween(_frameStart, now);
		_frameStart = now;
		_allocatedAtStart = GC.GetAllocatedBytesForCurrentThread();
	}

	public void EndFrame(float finishMs = 0)
	{
		if (_intervalMs <= 0) return;

		var allocated = GC.GetAllocatedBytesForCurrentThread() - _allocatedAtStart;
		var cpu = MillisecondsBetween(_frameStart, Stopwatch.GetTimestamp());
		Record(new(_intervalMs, cpu - finishMs, allocated, finishMs));
	}

	public void Record(FrameSample sample)
	{
		_samples[_next] = sample;
		_next = (_next + 1) % Capacity;
		// Once the buffer is full, Count stays at 240 and the oldest slot is overwritten.
		Count = Math.Min(Count + 1, Capacity);
	}

	public FrameSummary Summarize()
	{
		// An empty buffer yields an all-zero summary, whose Fps is 0.
		if (Count == 0) return default;

		var intervalTotal = 0f;
		var cpuTotal = 0f;
		long allocatedTotal = 0;
		var finishTotal = 0f;

		for (var i = 0; i < Count; i++)
		{
			var sample = this[i];
			_sortedIntervals[i] = sample.IntervalMs;
			intervalTotal += sample.IntervalMs;
			cpuTotal += sample.CpuMs;
			allocatedTotal += sample.AllocatedBytes;
			finishTotal += sample.FinishMs;
		}

		Array.Sort(_sortedIntervals, 0, Count);
		// For example, Count 10 gives ceiling 9.5 = 10, minus 1, so index 9 is used.
		var percentile = (int) MathF.Ceiling(Count * 0.95f) - 1;

		return new(
			new(intervalTotal / Count, cpuTotal / Count, allocatedTotal / Count, finishTotal / Count),
			_sortedIntervals[percentile],
			_sortedIntervals[Count - 1]);
	}

	private static float MillisecondsBetween(long start, long end) => (Time) Stopwatch.GetElapsedTime(start, end).TotalMilliseconds;
}

public readonly record struct FrameSample(float IntervalMs, float CpuMs, long AllocatedBytes, float FinishMs = 0);
public readonly record struct FrameSummary(FrameSample Average, float Percentile95IntervalMs, float MaxIntervalMs)
{
	/// <summary>
	/// For example, a 20 ms average interval gives 50 fps.
	/// </summary>
	public float Fps => Average.IntervalMs > 0 ? 1000 / Average.IntervalMs : 0;
}
