using System;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Anim;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Renders a show's own loader patch as its loading screen.
/// </summary>
internal sealed class LoaderScreen : IDisposable
{
    private readonly Patch   _patch;
    private readonly float   _duration;

    public LoaderScreen(Patch patch)
    {
        _patch    = patch;
        // Read once here, so timelines added to the patch afterwards do not change the mapping.
        _duration = DurationOf(_patch);
    }

    public bool IsBroken { get; private set; }

    /// <summary>
    /// A frame of the loader, pinned at the point of progress reached.
    /// The timeline is time-driven, so in live time the screen could only
    /// ever play through from its start — the hold is what makes it a
    /// progress bar.
    /// </summary>
    public void Render(IRenderContext ctx, ITimeProvider time, float progress,
        (int X, int Y, int W, int H) view,
        (int W, int H)               window)
    {
        // Eased by LoaderTimeline. With a 10 s loader, progress 0.5 holds the frame at 5 s.
        double loaderTime = LoaderTimeline.TimeAt(progress, _duration);

        // This must run before the patch gets the context, so the patch draws into an already
        // cleared, scissored view.
        BeginFrame(ctx, view, window);

        _patch.RenderContext = ctx;
        ctx.Time             = (float) loaderTime;

        try
        {
            using TimeScope _ = time.PushScoped(new HoldTimeTransform(loaderTime));

            _patch.Execute(false);
        }
        catch (Exception ex)
        {
            // Nothing in this class clears this flag, so a single failure marks the loader as
            // broken from then on.
            IsBroken = true;

            Console.WriteLine("[Demo] Loader patch failed, using the progress "
                + "bar: " + ex.Message);
        }
        finally
        {
            // This runs on failure too, so the fallback progress bar does not inherit the patch's
            // context or scissor.
            _patch.RenderContext = null;

            ctx.SetScissor(null, null, null, null);
        }
    }

    public void Dispose() => _patch.Dispose();

    private void BeginFrame(IRenderContext ctx,
        (int X, int Y, int W, int H) view,
        (int W, int H)               window)
    {
        // The scissor must be reset first, or the full-window clear would be limited to the
        // previous rectangle.
        ctx.SetScissor(null, null, null, null);
        ctx.SetViewport(0, 0, window.W, window.H);
        // Opaque black fills the whole window, including any area outside the view.
        ctx.Clear(System.Numerics.Vector4.UnitW);

        ctx.SetViewport(view.X, view.Y, view.W, view.H);

        ctx.FrameResolution = new System.Numerics.Vector2(view.W, view.H);

        // The scissor confines the patch's clear colour and drawing to the view.
        ctx.SetScissor(view.X, view.Y, view.W, view.H);
        ctx.Clear(_patch.ClearColor);
    }

    /// <summary>
    /// The duration of the first timeline of the loader patch that has one,
    /// or 10 when there is none: its end is the point where the loader is
    /// complete.
    /// </summary>
    private static float DurationOf(Patch loader) =>
        loader.Entities.OfType<TimelineOperator>()
            .Select(timeline => timeline.Timeline.Duration)
            .FirstOrDefault(duration => duration > 0, 10);
}
