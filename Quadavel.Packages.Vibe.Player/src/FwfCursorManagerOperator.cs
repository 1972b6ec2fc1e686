/*
 * Computes a Visible output from time elapsed since construction: 1 while Ready is true, otherwise
 * 1 for the first half of each period and 0 for the second half.
 */
using System;
using System.Diagnostics;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

// A simple blink operator: outputs Visible=1 while Ready; otherwise it
// blinks with the given period.
public sealed class FwfCursorManagerOperator
    : Quadavel.Packages.Vibe.Player.DomainModels.Operators.Operator
{
    private readonly Quadavel.Packages.Vibe.Player.DomainModels.Ports.ValuePort<float> _period;
    private readonly Quadavel.Packages.Vibe.Player.DomainModels.Ports.ValuePort<bool> _ready;
    private readonly Quadavel.Packages.Vibe.Player.DomainModels.Ports.ValuePort<float> _visible;

    private readonly long _start = Stopwatch.GetTimestamp();

    public FwfCursorManagerOperator()
    {
        _period = this.AddInValue("Period", 1.06f);
        _ready = this.AddInValue("Ready", false);
        _visible = this.AddOutValue("Visible", 1f);

        Execute = OnFrame;
    }

    private void OnFrame()
    {
        var elapsed = Stopwatch.GetElapsedTime(_start).TotalSeconds;
        // The 0.05-second floor keeps zero or negative input from dividing by zero.
        var period = Math.Max(_period.Value, 0.05f);
        // With elapsed 1.6 and period 1.06, 0.54 / 1.06 ≈ 0.51, so the output is hidden.
        var phase = elapsed % period / period;
        _visible.Value = _ready.Value || phase < 0.5 ? 1f : 0f;
    }
}
