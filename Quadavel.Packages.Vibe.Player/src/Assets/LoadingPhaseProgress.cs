using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Weighted overall progress of a loading process: the weighted sum of
/// the phase fractions, so shaders dominating the load don't make a bar
/// that sits at zero and then snaps to 45%. A phase without a known
/// total counts as 0 until it is declared complete.
/// </summary>
public sealed class LoadingPhaseProgress
{
    private readonly float _totalWeight;
    /// <summary>
    /// A single lock guards both the phase states and _value, because reports arrive from several
    /// threads.
    /// </summary>
    private readonly System.Threading.Lock _lock =
        new System.Threading.Lock();
    private readonly Dictionary<LoadingPhase, PhaseState> _phases = new();
    private string _message = string.Empty;
    private float _value;

    public LoadingPhaseProgress(
        params (LoadingPhase Phase, float Weight)[] weights)
    {
        foreach ((LoadingPhase phase, float weight) in weights)
            _phases[phase] = new PhaseState(weight);

        // The default weights sum to 1.00 (0.30+0.03+0.12+0.45+0.10).
        _totalWeight = weights.Sum(w => w.Weight);
    }

    public float Value
    {
        get
        {
            using var _ = _lock.EnterScope();

            //  No backwards movement.
            return _value = Math.Max(_value, Weighted());
        }
    }

    public void SetTotal(LoadingPhase phase, double total) =>
        Update(phase, s => s.Total = total);

    public void Report(LoadingPhase phase, double done) =>
        Update(phase, s => s.Done = done);

    public void Complete(LoadingPhase phase) =>
        Update(phase, s => s.Completed = true);

    private void Update(LoadingPhase phase, Action<PhaseState> change)
    {
        using (_lock.EnterScope())
        {
            // Calls for a phase that was not registered are ignored.
            if (_phases.TryGetValue(phase, out PhaseState? state))
                change(state);
        }
    }

    private float Weighted()
    {
        // With no weight at all, for example no phases, the value stays 0.
        if (_totalWeight <= 0) return 0;

        return Math.Clamp(
            _phases.Values.Sum(s => s.Weight * s.Fraction)
                / _totalWeight,
            0f, 1f);
    }

    /// <summary>
    /// Example: Read complete and Shaders half done gives (0.30 + 0.45·0.5) / 1.00 = 0.525.
    /// </summary>
    public static LoadingPhaseProgress CreateDefault() => new(
        (LoadingPhase.Read,    0.30f),
        (LoadingPhase.Upload,  0.03f),
        (LoadingPhase.Setup,   0.12f),
        (LoadingPhase.Shaders, 0.45f),
        (LoadingPhase.Warmup,  0.10f));

    private sealed class PhaseState(float weight)
    {
        public readonly float Weight         = weight;
        public          double Total;
        public          double Done;
        public          bool   Completed;

        /// <summary>
        /// Completed overrides the counts. Otherwise Done/Total is capped at 1, so over-reporting
        /// cannot exceed the phase's weight.
        /// </summary>
        public float Fraction =>
            Completed ? 1f
                      : Total > 0 ? (float) Math.Min(Done / Total, 1d)
                                  : 0f;
    }
}
