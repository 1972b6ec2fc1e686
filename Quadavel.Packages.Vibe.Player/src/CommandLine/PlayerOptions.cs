namespace Quadavel.Packages.Vibe.Player.CommandLine;

/// <summary>
/// Parsed command-line overrides. Unset properties fall back to <c>settings.json</c>.
/// </summary>
public sealed record PlayerOptions
{
    /// <summary>Enables profiling at process startup.</summary>
    public bool Profile { get; init; }

    /// <summary><c>--stats</c>: show the runtime statistics displays.</summary>
    public bool Stats { get; init; }

    /// <summary>File name for the writer log, relative to the app data directory.</summary>
    public string LogFile { get; init; }

    /// <summary>Directory to dump the game's assets into.</summary>
    public string DumpAssetsDir { get; init; }
    
    /// <summary>True when <c>--help</c>/<c>-h</c>/<c>/?</c> was given; <c>Program</c> prints usage and exits.</summary>
    public bool ShowHelp { get; init; }

    /// <summary>True when <c>--version</c>/<c>-v</c> was given; <c>Program</c> prints the version and exits.</summary>
    public bool ShowVersion { get; init; }
    
    // -- Null = not specified (fall back to stored settings) ---------------

    public bool? Fullscreen { get; init; }
    /// <summary>
    /// Null means the stored setting is used; FallBackTo fills it from there.
    /// </summary>
    public (int Width, int Height)? Resolution { get; init; }
    public int? Msaa { get; init; }
    public bool? Vsync { get; init; }
    /// <summary>
    /// Not nullable, so FallBackTo always keeps the command-line value and stored settings never
    /// set it.
    /// </summary>
    public bool SkipLauncher { get; init; }
    /// <summary>
    /// Like SkipLauncher, this is taken only from the command line and is not merged with stored
    /// settings.
    /// </summary>
    public bool ResetSettings { get; init; }
    
    /// <summary>
    /// Display index to open on when <see cref="Resolution"/> (or fullscreen) is forced and no
    /// explicit <c>--monitor</c> was given. Captured by the launcher's resolution picker from the
    /// monitor its UI sat on; <see langword="null"/> = open on the primary display (index 0).
    /// </summary>
    public int? Monitor { get; init; }
    /// <summary>Per-property fall-back: only unset properties are taken from <paramref name="stored"/>.</summary>
    public PlayerOptions FallBackTo(PlayerOptions stored) => this with
    {
        Fullscreen = Fullscreen ?? stored.Fullscreen,
        Resolution = Resolution ?? stored.Resolution,
        Monitor = Monitor ?? stored.Monitor,
        Vsync = Vsync ?? stored.Vsync,
        Msaa = Msaa ?? stored.Msaa,
    };
}
