using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Quadavel.Common.Numerics;
using Quadavel.Packages.Vibe.Diagnostics;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.CommandLine;
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.DomainModels.Systems;
using Quadavel.Packages.Vibe.Player.Extensions;
using Quadavel.Packages.Vibe.Player.Services;
using Silk.NET.Input;
using Silk.NET.OpenGL;

namespace Quadavel.Packages.Vibe.Player;

public class Demo : IDisposable, IListener<EndDemoRequestedMessage>
{
    private PlayerOptions? _options; // options

    private readonly List<ISystem> _systems;             // Main systems (utilities)
    private readonly ConcurrentQueue<Action> _glQueue;   // Thread-safe queue for background thread to dispatch GL calls on main thread
    private readonly Queue<IPrewarmable> _prewarmQueue;  // per shader-bearing step; one per frame runs on the main thread
    private readonly LoadingProgress _loadingProgress; // worker-written, main-thread-read via atomic Load
    private readonly StatsOverlay? _statsOverlay;      // F9 performance palette; null unless requested

    private FrameTimingRecorder? _timingRecorder; // prime-ready patch section timings (F5)
    private DomainModels.Patch _patch = null!;      // The core protocol patch
    private SilkNetRenderContext _renderContext = null!; // OpenGL interface
    private ITimeProvider _time = null!;          // clock + hotkey actions (seek / BPM)
    private IInputProvider _input = null!;        // keyboard state for CustomShaderOperator
    private PlayerTransportController? _transport; // script-requested play/pause/seek
    private volatile LoaderScreen? _loaderScreen; // optional progress screen; null → generic bar
    private ProjectConfig? _config;               // loaded on the loading task (HTTP); gl actions for aspect must be queued, not run from the task
    private Task? _loadingTask;

    private enum DemoState
    {
        Booting,
        LoadingAssets,
        Playing
    }

    private DemoState _state = DemoState.Booting;

    private long _loadStart;          // Stopwatch timestamp at Initialize — the load baseline
    private long _glActionsQueued;    // loading-task enqueues (≈ upload/convert actions)
    private long _glActionsRun;   // main-thread drains
    private int _warmupFramesRun;   // warm-up frames the main loop has completed
    private bool _warmupAnnounced;    // set by the main thread once the warm-up status is shown

    private static readonly TimeSpan LoadingDrainBudget = TimeSpan.FromMilliseconds(8);
    private int _lastWidth;
    private int _lastHeight;
    private float _displayScale;
    private int _viewX, _viewY, _viewW, _viewH; // the letterboxed content rectangle

    private bool _playbackStarted = true;
    private bool _playbackPrepared;
    private bool _stopped;
    private bool _endedNaturally;
    private long _endAt = long.MaxValue; // Stopwatch timestamp at which a requested end takes effect

    private Composition _composition;

    public Demo(PlayerOptions? options = null)
    {
        _options = options;
        _systems = new List<ISystem>();
        _glQueue = new ConcurrentQueue<Action>();
        _prewarmQueue = new Queue<IPrewarmable>();
        _loadingProgress = new LoadingProgress();
        _statsOverlay = _options?.Stats == true ? new StatsOverlay(new FrameStats()) : null;

        _displayScale = 1f;
        _composition = new Composition();
    }

    /// <summary>
    /// Joins the demo to the window's GL context, which must be current on the calling thread, and
    /// starts loading. GL work from the loading task is queued and runs here, in <see cref="Tick"/>.
    /// <paramref name="imGuiFrameRequested"/> opens the ImGui frame the stats overlay draws into.
    /// </summary>
    public void Initialize(GL gl, Action? imGuiFrameRequested = null)
    {
        _loadStart = Stopwatch.GetTimestamp();
        RegisterServices();
        // The patch reads the flag once, when the main patch is resolved below.
        _composition.Configuration.IsProfilingEnabled = IsProfilingEnabled || Environment.GetEnvironmentVariable("VIBE_PROFILE") == "1";
        if (IsProfilingEnabled || _statsOverlay != null)
        {
            OperatorDiagnostics.Install(new OperatorDiagnosticsService());
        }
        if (_statsOverlay != null)
        {
            _timingRecorder = new FrameTimingRecorder(_statsOverlay.Frames);
        }

        var glThread = Environment.CurrentManagedThreadId;
        _renderContext = new SilkNetRenderContext(gl,
            action => { if (Environment.CurrentManagedThreadId == glThread) action(); else EnqueueGlAction(action); },
            imGuiFrameRequested);
        _patch = _composition.MainPatch;
        _composition.Events.AddListener(this);
        _transport = new PlayerTransportController(_time, TimeImpl!, TimeImpl!, TimeImpl!, _composition.Audio);

        _state = DemoState.LoadingAssets;
        _loadingTask = Task.Run(LoadAssetsAsync);
    }

    private InputProvider? InputImpl => _input as InputProvider;
    private Services.TimeProvider? TimeImpl => _time as Services.TimeProvider;

    private bool IsProfilingEnabled => _options?.Profile == true;

    /// <summary>
    /// Returns false once the end-demo message has set _stopped or its Duration has passed, or
    /// while there is no render context. In every other case it returns true.
    /// </summary>
    public bool Tick()
    {
        if (_stopped || _renderContext == null || Stopwatch.GetTimestamp() >= _endAt)
        {
            return false;
        }

        _statsOverlay?.Frames.BeginFrame();

        // Background thread parsed files -> queued GL commands build GPU assets on this thread
        DrainGlQueue();
        TimeImpl?.SignalFrame();

        if (_state == DemoState.LoadingAssets)
        {
            // A failed load logs its base exception and leaves the loading state, so the loading
            // screen is no longer shown.
            if (_loadingTask?.IsFaulted == true)
            {
                Console.WriteLine($"[Demo] Loading error: {_loadingTask.Exception?.GetBaseException().Message}");
                _state = DemoState.Playing;
            }
            else if (IsLoadFinished() && AdvanceWarmup())
            {
                _state = DemoState.Playing;
                ProfileLog("ready", _loadStart);
                // automatic start play back
                if (_playbackStarted)
                {
                    StartClockAndAudio();
                }
            }
            else
            {
                // Still loading or warming up: show the loading screen
                ProfileLoadingFrame();
                RenderLoadingScreen();
                return true;
            }
        }

        // When playback has not started, the patch runs once at time 0 and then each tick only
        // clears the window to black.
        if (!_playbackStarted)
        {
            if (!_playbackPrepared)
            {
                _patch.RenderContext = _renderContext;
                _renderContext.Time = 0f;
                _patch.Execute(false);
                _patch.RenderContext = null;
                InputImpl?.EndFrame();
                _playbackPrepared = true;
            }

            _renderContext.SetScissor(null, null, null, null);
            _renderContext.SetViewport(0, 0, _lastWidth, _lastHeight);
            _renderContext.Clear(System.Numerics.Vector4.UnitW);
            return true;
        }

        // glClear ignores the viewport and only respects the scissor. So the whole window is first
        // cleared to black for the letterbox bars, and then the scissor limits the patch clear
        // color to the content rectangle.
        _renderContext.SetScissor(null, null, null, null);
        _renderContext.SetViewport(0, 0, _lastWidth, _lastHeight);
        _renderContext.Clear(System.Numerics.Vector4.UnitW);

        _renderContext.SetViewport(_viewX, _viewY, _viewW, _viewH);
        _renderContext.FrameResolution = new System.Numerics.Vector2(_viewW, _viewH);
        _renderContext.SetScissor(_viewX, _viewY, _viewW, _viewH);

        // Clear the background with the patch's clear color
        _renderContext.Clear(_patch.ClearColor);

        // The patch holds the render context only while it executes and is set back to null right
        // after. Time is the clock's elapsed seconds, or 0 when there is no clock.
        _patch.RenderContext = _renderContext;
        _renderContext.Time = (float)(_time?.Elapsed.TotalSeconds ?? 0.0);
        _timingRecorder?.BeginFrame();
        _patch.Execute(false);
        _timingRecorder?.EndFrame();
        _patch.RenderContext = null;
        InputImpl?.EndFrame();

        // Stats sit above everything — outside the viewport and the scissor
        _renderContext.SetScissor(null, null, null, null);
        DrawStats(_renderContext);

        return true;
    }

    private void DrawStats(IRenderContext ctx)
    {
        if (_statsOverlay == null)
        {
            return;
        }

        _statsOverlay.Frames.EndFrame(0f);
        using var _ = ctx.WithImGui();
        _statsOverlay.Draw(ImGui.GetForegroundDrawList(), Vec2.Zero, ImGui.GetIO().DisplaySize,
            _displayScale, ctx.GetStats(), new System.Numerics.Vector2(_viewW, _viewH));
    }

    private void EnqueueGlAction(Action action)
    {
        // The total is raised before the action is queued, so the drained count reported for
        // Upload never gets ahead of it.
        _loadingProgress.Phases.SetTotal(LoadingPhase.Upload, Interlocked.Increment(ref _glActionsQueued));
        _glQueue.Enqueue(action);
    }

    // Main-thread drain of the loader's pending GL work, time-boxed while
    // loading so the window keeps answering.
    private void DrainGlQueue()
    {
        var start = Stopwatch.GetTimestamp();
        int ran = 0;
        while (_glQueue.TryDequeue(out var action))
        {
            action();
            _loadingProgress.Phases.Report(LoadingPhase.Upload, ++_glActionsRun);
            ran++;
            // The budget is checked after an action has run, so each tick runs at least one action
            // even if it alone takes longer than 8 ms. Outside the loading state the whole queue
            // is drained in one go.
            if (IsLoadingDrainBudgetSpent(start))
            {
                break;
            }
        }

        if (ran > 0 && _state == DemoState.LoadingAssets)
        {
            ProfileLog($"GL queue drained {ran} action(s)", start);
        }
    }

    private bool IsLoadingDrainBudgetSpent(long start)
        => _state == DemoState.LoadingAssets && Stopwatch.GetElapsedTime(start) > LoadingDrainBudget;

    private bool IsLoadFinished()
    {
        // The task can finish while its queued uploads are still pending. Loading counts as done
        // only when the task succeeded and the GL queue is empty.
        if (_loadingTask?.IsCompletedSuccessfully != true || !_glQueue.IsEmpty)
        {
            return false;
        }

        _loadingProgress.Phases.Complete(LoadingPhase.Upload);
        return true;
    }

    /// <summary>
    /// Returns true only after every step has had its own tick. That is one tick to show the
    /// status, one per prewarm step, one per warm-up frame, then the finishing call. With 3 prewarm
    /// steps and WarmupFrameCount 2, that is 1 + 3 + 2 + 1 = 7 loading ticks. Without a config the
    /// frame count defaults to 1.
    /// </summary>
    private bool AdvanceWarmup()
    {
        var count = _config?.Settings.WarmupFrameCount ?? 1;
        _loadingProgress.Phases.SetTotal(LoadingPhase.Warmup, count);
        // The first call only sets the status and returns, so the loading screen draws "Compiling
        // shaders" before the first prewarm step blocks a frame.
        if (!_warmupAnnounced)
        {
            _loadingProgress.CurrentMessage = "Compiling shaders";
            _warmupAnnounced = true;
            return false;
        }

        // One shader step per frame, on the thread that owns the GL context
        if (RunNextPrewarm())
        {
            return false;
        }

        // Then the warm-up frames, one per call
        if (_warmupFramesRun >= count)
        {
            _loadingProgress.Phases.Complete(LoadingPhase.Shaders);
            _loadingProgress.Phases.Complete(LoadingPhase.Warmup);
            return true;
        }

        RunWarmupFrame(++_warmupFramesRun, count);
        _loadingProgress.Phases.Report(LoadingPhase.Warmup, _warmupFramesRun);
        return false;
    }

    private bool RunNextPrewarm()
    {
        // This is a plain Queue filled on the loading task. It is only read here, on the main
        // thread, after IsLoadFinished saw that task complete successfully.
        if (!_prewarmQueue.TryDequeue(out var step))
        {
            return false;
        }

        var start = Stopwatch.GetTimestamp();
        step.Prewarm(_renderContext);
        _loadingProgress.PrewarmStepDone();
        ProfileLog($"prewarm {step.GetType().Name}", start);
        return true;
    }

    /// <summary>
    /// Warm-up frames execute the patch at time 0, and InputImpl.EndFrame is not called for them.
    /// </summary>
    private void RunWarmupFrame(int number, int count)
    {
        var start = Stopwatch.GetTimestamp();
        _patch.RenderContext = _renderContext;
        _renderContext.Time = 0f;

        _patch.Execute(false);

        _patch.RenderContext = null;
        ProfileLog($"warmup frame {number}/{count}", start);
    }

    private void RenderLoadingScreen()
    {
        // Read the volatile field once so the null check and the render use the same instance. A
        // broken loader screen falls back to the generic bar.
        var screen = _loaderScreen;
        if (screen != null && !screen.IsBroken)
        {
            screen.Render(_renderContext, _time, _loadingProgress.Value,
                (_viewX, _viewY, _viewW, _viewH), (_lastWidth, _lastHeight));
            return;
        }

        LoadingScreenRenderer.Render(_renderContext, _loadingProgress, _lastWidth, _lastHeight);
    }

    private void ProfileLoadingFrame()
    {
        if (IsProfilingEnabled)
        {
            Console.WriteLine($"[Profile] loading frame: progress {_loadingProgress.Value:P1} " +
                              $"'{_loadingProgress.CurrentMessage}' " +
                              $"(+{Stopwatch.GetElapsedTime(_loadStart).TotalMilliseconds:F0} ms since start)");
        }
    }

    private void ProfileLog(string stage, long start)
    {
        if (IsProfilingEnabled)
        {
            Console.WriteLine($"[Profile] load: {stage} took {Stopwatch.GetElapsedTime(start).TotalMilliseconds:F0} ms " +
                              $"(+{Stopwatch.GetElapsedTime(_loadStart).TotalMilliseconds:F0} ms since start)");
        }
    }

    public void CanvasResized(int width, int height, float displayScale = 1f)
    {
        _lastWidth = width;
        _lastHeight = height;
        _displayScale = displayScale;
        // Size and scale are stored even without a render context, so the resize queued after the
        // config loads can letterbox with them.
        if (_renderContext == null)
        {
            return;
        }

        (_viewX, _viewY, _viewW, _viewH) = ViewportFit.Letterbox(width, height, _config?.Settings.AspectRatioValue);
        _renderContext.SetViewport(_viewX, _viewY, _viewW, _viewH);
        _renderContext.FrameResolution = new System.Numerics.Vector2(_viewW, _viewH);
    }

    public void TogglePlayPause() => _transport?.TogglePlayPause();
    public void Seek(TimeSpan delta) => _transport?.Seek(delta);
    public void SeekToStart() => _transport?.SeekToStart();
    public void StepFrame(int direction) => _transport?.StepFrame(direction);

    public void KeyDown(Key key)
    {
        if (key == Key.T)
        {
            _timingRecorder?.Request();
        }

        InputImpl?.KeyDown(key);
    }

    public void KeyUp(Key key) => InputImpl?.KeyUp(key);

    // Release the patch, the loader screen and every imported asset.
    public void Dispose()
    {
        _patch?.Dispose();
        _loaderScreen?.Dispose();
        // Assets are unloaded through a loading context built on the render context, so the render
        // context is disposed last. Without loaded assets there is nothing to unload, and a source
        // that failed to open is not opened again.
        if (_renderContext is { } rc && _composition.AssetLookup.GetLoadedKeys<Asset>().Count > 0)
        {
            _composition.AssetLookup.UnloadAll(new LoadingContext(rc, _composition.DataProvider));
        }

        _renderContext?.Dispose();
    }

    void IListener<EndDemoRequestedMessage>.OnDataReceived(in EndDemoRequestedMessage msg)
    {
        // Setting _stopped makes the next Tick return false; a Duration moves that Tick later. An
        // earlier request keeps its end.
        _endedNaturally = true;
        if (msg.Duration <= 0) _stopped = true;
        else _endAt = Math.Min(_endAt, Stopwatch.GetTimestamp() + (long)(msg.Duration * Stopwatch.Frequency));
    }

    private async Task LoadAssetsAsync()
    {
        var dataProvider = CreateDataProvider();

        _config = await AssetPreloadOrchestrator.LoadConfigAsync(dataProvider);

        // This runs on the loading task, so the resize that applies the config's aspect ratio is
        // queued for the main thread. The lambda reads the size fields when it runs, not when it
        // is queued.
        EnqueueGlAction(() =>
        {
            CanvasResized(_lastWidth, _lastHeight, _displayScale);
        });
        {
            var t = Stopwatch.GetTimestamp();
            await AssetPreloadOrchestrator.LoadManifestAsync(dataProvider, _renderContext!, _composition.AssetLookup,
                _loadingProgress, SetupLoaderAsync);
            ProfileLog("asset manifest", t);
        }

        _loadingProgress.CurrentMessage = "Preparing patch";
        {
            var t = Stopwatch.GetTimestamp();
            await SetupPatchAsync();
            _loadingProgress.Phases.Complete(LoadingPhase.Setup);
            // The queue is filled before BeginPrewarm, so it gets the final count. The main thread
            // starts dequeuing only after this task has completed.
            PrewarmCollector.Collect(_patch).Apply(_prewarmQueue.Enqueue);
            _loadingProgress.BeginPrewarm(_prewarmQueue.Count);
            _loadingProgress.ShaderTotalKnown();
            ProfileLog("patch setup", t);
        }
    }

    /// <summary>
    /// The clock restarts before audio starts, and AudioStartedMessage is sent only after Play has
    /// been called.
    /// </summary>
    private void StartClockAndAudio()
    {
        TimeImpl?.Restart();
        _composition.Audio.Play();
        _composition.Events.SendMessage(new AudioStartedMessage());
    }

    private async Task SetupLoaderAsync()
    {
        try
        {
            var loader = CreateLoaderPatch();
            if (loader == null)
            {
                return;
            }

            // Any failure here leaves _loaderScreen null, and the generic progress bar is used
            // instead.
            await PatchLoader.LoadAsync(loader, _composition, _composition.DataProvider, "assets/loader.json");
            _loaderScreen = new LoaderScreen(loader);
        }
        catch (Exception ex)
        {
            // default: progress bar
            Console.WriteLine("[Demo] Loader patch not loaded, using the progress bar: " + ex.Message);
        }
    }

    private IDataProvider CreateDataProvider()
    {
        // With profiling on, data reads go through a ProfilingDataProvider that wraps the same
        // provider.
        if (!IsProfilingEnabled)
        {
            return _composition.DataProvider;
        }

        return new ProfilingDataProvider(_composition.DataProvider);
    }

    private void RegisterServices()
    {
        // _time and _input are taken from this new Composition, so they are its singletons.
        _composition = new Composition();
        _time = _composition.Time;
        _input = _composition.Input;
    }

    private async Task SetupPatchAsync()
    {
        await PatchLoader.LoadAsync(_patch, _composition, _composition.DataProvider, "assets/patch.json");
    }

    private Patch CreateLoaderPatch() => _composition.LoaderPatch;
}
