/*
 * Turns loader events into the Read and Shaders phases of a default weighted LoadingPhaseProgress,
 * whose Value it exposes. Its own counters and flags sit under one lock, and each method copies
 * what it needs out of that lock before calling Phases, which takes its own lock, so the two are
 * never held together. Read counts bytes or entries; Shaders counts either host prewarm steps or
 * finished compilations, and prewarm takes over once a positive total is announced.
 */
using System.Linq;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;

namespace Quadavel.Packages.Vibe.Player.Assets;

public class LoadingProgress
{
    public LoadingPhaseProgress Phases { get; } =
        LoadingPhaseProgress.CreateDefault();

    public float Value => Phases.Value;

    private readonly System.Threading.Lock _lock =
        new System.Threading.Lock();

    private string _currentMessage = string.Empty;
    /// <summary>
    /// Running sum in the same unit as the Read total: bytes when BeginReading found any known
    /// size, otherwise one per entry.
    /// </summary>
    private double _readUnits;

    //  Shader units accumulate across threads.
    private int _shadersQueued;
    private int _shadersFinished;

    //  Prewarm steps drive the shader phase once the host announced a
    //  total (BeginPrewarm); otherwise shader units do.
    private int    _prewarmTotal;
    private int    _prewarmDone;
    private bool   _shaderTotalKnown;
    private bool   _readByBytes;
    private bool   _isComplete;

    public string CurrentMessage
    {
        get { using var _ = _lock.EnterScope(); return _currentMessage; }
        set { using var _ = _lock.EnterScope(); _currentMessage = value ?? string.Empty; }
    }

    public bool IsComplete
    {
        set { using var _ = _lock.EnterScope(); _isComplete = value; }
    }

    /// <summary>
    /// With entries of 0, 200 and 300 known bytes the total is 500, and the empty entry adds
    /// nothing when read. With no known sizes at all, three entries give a total of 3.
    /// </summary>
    public void BeginReading(AssetEntry[] entries)
    {
        long totalBytes = entries.Sum(SizeOf);

        using (_lock.EnterScope())
        {
            _readByBytes = totalBytes > 0;
        }

        Phases.SetTotal(LoadingPhase.Read,
            totalBytes > 0 ? totalBytes : entries.Length);
    }

    public void AssetRead(AssetEntry entry)
    {
        double readUnits;

        using (_lock.EnterScope())
        {
            _currentMessage = entry.Key;
            _readUnits += _readByBytes ? SizeOf(entry) : 1;
            readUnits   = _readUnits;
        }

        Phases.Report(LoadingPhase.Read, readUnits);
    }

    /// <summary>
    /// Once the total is known and no prewarm runs, each late queue raises the total, so the shader
    /// fraction can dip; Value still never goes back.
    /// </summary>
    public void ShaderQueued()
    {
        int     queued;
        bool    report;

        using (_lock.EnterScope())
        {
            queued  = ++_shadersQueued;
            report  = _shaderTotalKnown && _prewarmTotal == 0;
            _currentMessage = "Compiling shaders";
        }

        if (report) Phases.SetTotal(LoadingPhase.Shaders, queued);
    }

    public void BeginPrewarm(int total)
    {
        using (_lock.EnterScope())
        {
            _prewarmTotal = total;
            _prewarmDone  = 0;
        }

        // A non-positive total leaves the Shaders phase as it was.
        if (total <= 0) return;

        Phases.SetTotal(LoadingPhase.Shaders, total);
        Phases.Report(LoadingPhase.Shaders, 0);
    }

    public void PrewarmStepDone()
    {
        int done;

        using (_lock.EnterScope())
        {
            done = ++_prewarmDone;
        }

        Phases.Report(LoadingPhase.Shaders, done);
    }

    public void ShaderTotalKnown()
    {
        int queued;
        bool report;

        using (_lock.EnterScope())
        {
            _shaderTotalKnown = true;
            queued            = _shadersQueued;
            report            = _prewarmTotal == 0;
        }

        if (report) Phases.SetTotal(LoadingPhase.Shaders, queued);
    }

    public void ShaderFinished()
    {
        int     done;
        bool    report;

        using (_lock.EnterScope())
        {
            done   = ++_shadersFinished;
            report = _prewarmTotal == 0;
        }

        // A report made before any total is set has no visible effect, because a phase with no
        // total counts as 0.
        if (report) Phases.Report(LoadingPhase.Shaders, done);
    }

    private static long SizeOf(AssetEntry entry) =>
        entry.Artifacts.Sum(a => a.Size ?? 0L);
}
