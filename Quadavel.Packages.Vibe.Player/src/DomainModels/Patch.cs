/*
 * Holds a patch's systems and entities, runs one frame by executing every system in insertion
 * order between the render context's BeginFrame and EndFrame, and releases everything on Dispose.
 * Adding an element sets its Owner to this patch and raises the matching added callback. Disposal
 * empties both lists from the back. For each element it clears Owner, raises the removal callback,
 * and disposes the element if it implements IDisposable. A ProfilerScope around Execute runs an
 * operator-diagnostics capture only for the outermost profiling patch, and that patch logs the
 * execution tree and an FPS figure about once per second.
 */
using System.Runtime.CompilerServices;

namespace Quadavel.Packages.Vibe.Player.DomainModels;

using System.Diagnostics;
using System.Numerics;

using Pure.DI;

using Rendering;
using Services;
using Systems;
using Diagnostics;

using Vibe.Diagnostics;

public class Patch : IDisposable
{
	private readonly List<ISystem> _systems = [];
	private readonly List<IPatchEntity> _entities = [];
	private readonly Stopwatch _fpsStopwatch = Stopwatch.StartNew();
	private Vector4 _clearColor = new(0, 0, 0, 1);
	private Guid id = Guid.NewGuid();
	private string description;
	/// <summary>
	/// Starts at -1 so that the first Execute call reports frame 0.
	/// </summary>
	private int lastExecutedFrame = -1;
	private int _fpsFrameCount;

	private Patch _parent;
	public string Name { get; set; } = "Patch";
	public Guid Id
	{
		set => id = value;
	}

	public string Description
	{
		set => description = value;
	}

	public IReadOnlyList<ISystem> Systems
	{
		get => _systems;
	}

	public IReadOnlyList<IPatchEntity> Entities
	{
		get => _entities;
	}

	public Vector4 ClearColor
	{
		get => _clearColor;
	}

	internal Patch Parent
	{
		get => _parent;
	}

	public int LastExecutedFrame
	{
		get => lastExecutedFrame;
	}

	internal bool SuppressRootOperatorsThisExecution { get; private set; }

	public IRenderContext RenderContext { get; set; }

	private readonly IEventAggregatorService events;

	private IConfigurationService configSvc;

	private Action<ISystem> SystemAdded;
	private Action<ISystem> SystemRemoved;

	public event Action<IPatchEntity> EntityAdded;
	public event Action<IPatchEntity> EntityRemoved;

	[Dependency]
	public required ILogService Log { get; init; }

	[Dependency]
	public required IEventAggregatorService Events
	{
		init => events = value;
	}

	[Dependency]
	public IConfigurationService ConfigSvc
	{
		init
		{
			configSvc = value;
			// The profiling flag is copied once at construction, so later changes in the
			// configuration service do not reach this patch.
			IsProfilingEnabled = value.IsProfilingEnabled;
		}
	}

	private bool IsProfilingEnabled { get; init; }

	/// <summary>
	/// Returns early if the same system is already listed, leaving its Owner unchanged and raising
	/// no callback.
	/// </summary>
	public void AddSystem(ISystem system)
	{
		if (_systems.Contains(system))
		{
			Log.LogInformation($"System of type {system.GetType()} is already part of the target patch.");
			return;
		}

		system.Owner = this;

		_systems.Add(system);

		SystemAdded?.Invoke(system);
	}

	/// <summary>
	/// Unlike AddSystem, this makes no duplicate check, so adding the same entity twice lists it
	/// twice and raises EntityAdded twice.
	/// </summary>
	public void AddEntity(IPatchEntity entity)
	{
		entity.Owner = this;

		_entities.Add(entity);

		EntityAdded?.Invoke(entity);
	}

	public void Dispose()
	{
		// Entities are released before systems, so systems are still attached while entity removal
		// handlers run.
		DisposeOwnedElements(_entities, EntityRemoved);

		DisposeOwnedElements(_systems, SystemRemoved);
	}

	public void Execute(bool suppressRootOperators = false)
	{
		using var _ = new ProfilerScope(this);

		// The clear colour is reset to opaque black every frame, so a value set during an earlier
		// frame does not carry over.
		_clearColor = new(0, 0, 0, 1);
		lastExecutedFrame++;
		SuppressRootOperatorsThisExecution = suppressRootOperators;
		RenderContext?.BeginFrame();
		try
		{
			foreach (var system in _systems)
				system.Execute();
		}
		finally
		{
			SuppressRootOperatorsThisExecution = false;
			RenderContext?.EndFrame();
		}
	}

	/// <summary>
	/// Each call counts a frame and ends the capture. Output is logged only once at least a second
	/// has passed, using the last frame's tree. For example, 90 frames over 1.5 s logs 60.00FPS,
	/// then the counter and stopwatch reset.
	/// </summary>
	private void LogCollectedTimings()
	{
		_fpsFrameCount++;

		var tree = OperatorDiagnostics.GetExecutionTree();
		OperatorDiagnostics.EndCapture();

		var elapsed = _fpsStopwatch.Elapsed.TotalSeconds;
		if (elapsed < 1)
			return;

		var fps = _fpsFrameCount / elapsed;
		Log.LogInformation($"[{DateTime.Now:HH:mm:ss}] {fps:F2}FPS");
		foreach (var line in ExecutionTracePrettyFormatter.Render(tree))
			Log.LogInformation(line);
		_fpsFrameCount = 0;
		_fpsStopwatch.Restart();
	}

	/// <summary>
	/// Walks from the end so that RemoveAt never shifts elements that have not been visited yet.
	/// The callback runs after removal, so the element is already gone from the list.
	/// </summary>
	private static void RemoveAllElementsFrom<TElement>(List<TElement> elements, Func<TElement, bool> predicate, Action<TElement> onRemoved = null)
	{
		for (var index = elements.Count - 1; index >= 0; index--)
		{
			var element = elements[index];
			if (!predicate(element))
				continue;

			elements.RemoveAt(index);

			onRemoved?.Invoke(element);
		}
	}

	private static void DisposeOwnedElements<TOwned>(List<TOwned> elements, Action<TOwned> onRemoved = null)
		where TOwned : IPatchOwned
	{
		RemoveAllElementsFrom<TOwned>(elements,
			_ => true,
			owned =>
			{
				owned.Owner = null;
				onRemoved?.Invoke(owned);
				(owned as IDisposable)?.Dispose();
			});
	}

	/// <summary>
	/// A ref struct, so it can only live on the stack as the using variable inside Execute.
	/// </summary>
	private readonly ref struct ProfilerScope
	{
		private readonly Patch _patch;
		private readonly bool _ownsCapture;

		public ProfilerScope(Patch patch)
		{
			_patch = patch;
			// Nested patches with a parent, and executions that start while a capture is already
			// running, do not start their own capture, so only the outermost patch logs timings.
			_ownsCapture = patch.Parent == null && patch.IsProfilingEnabled && !OperatorDiagnostics.IsCapturing;
			if (_ownsCapture)
				OperatorDiagnostics.BeginCapture();
		}

		public void Dispose()
		{
			if (_ownsCapture)
				_patch.LogCollectedTimings();
		}
	}
}
