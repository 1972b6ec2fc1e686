/*
 * Drives the launcher's ImGui interface with synthetic mouse clicks and checks that Start both
 * returns the edited options and saves them.
 */
using Quadavel.Packages.Vibe.Player.CommandLine;
using Xunit;

namespace Quadavel.Packages.Vibe.Player.Tests;

public class LauncherTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("vibe-launcher-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>Presses and releases the mouse over the labelled item, then lets the frames run.</summary>
    private static void Click(Launcher launcher, string label)
    {
        // The snapshot exists only because the launcher is built with uiSnapshots: true, and a
        // frame must already have run to fill it.
        var item = launcher.UiSnapshot!.Items.First(i => i.Label == label);
        var io = ImGui.GetIO();
        io.AddMousePosEvent(item.RectMin.X + 2, item.RectMin.Y + 2);
        io.AddMouseButtonEvent(0, true);
        io.AddMouseButtonEvent(0, false);
        // Up to four frames let ImGui handle the queued press and release; the loop stops early
        // once Frame returns false.
        for (var frame = 0; frame < 4 && launcher.Frame(); frame++)
        {
        }
    }

    [Fact]
    public void Start_saves_the_changed_choices_and_hands_them_on()
    {
        var store = new LauncherSettingsStore(_dir);
        var options = new PlayerOptions { Fullscreen = false, Resolution = (800, 600), Vsync = true, Msaa = 4, Stats = true };
        using var launcher = new Launcher(options, "Demo", store, uiSnapshots: true);
        launcher.Frame();

        Click(launcher, "VSync");
        Assert.Null(launcher.Chosen);
        Click(launcher, "Start");

        Assert.Equal(options with { Vsync = false }, launcher.Chosen);
        // The store holds Stats false while Chosen keeps it true, so Stats reaches the player but
        // is never saved.
        Assert.Equal(options with { Vsync = false, Stats = false }, store.Load());
    }
}
