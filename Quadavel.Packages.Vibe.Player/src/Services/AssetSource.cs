using System.IO;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// The assets, wherever they live:
/// an `assets` folder next to the executable, or `demo.dat`
/// beside it, or the archive embedded in the binary.
/// The embedded archive is played in place, without
/// inflating it anywhere.
/// </summary>
public static class AssetSource
{
    /// <summary>
    /// Reads the one source that is there, without a window:
    /// a console with nothing to draw on is no platform, and
    /// the work should not depend on one.
    /// </summary>
    public static IDataProvider Open()
    {
        return Open(FileSystemDataProvider.GetExecutableDirectory(), OpenEmbeddedArchive);
    }

    /// <summary>
    /// Chooses the source next to `baseDirectory`, falling
    /// back to `embeddedArchive`, lists what it has against
    /// `assets/assets.list` when it has one, and returns it
    /// once there is somewhere to read from.
    /// </summary>
    public static IDataProvider Open(string baseDirectory, Func<Stream> embeddedArchive)
    {
        // Choose runs outside the try: if it throws, no provider exists yet, so there is nothing
        // to close.
        var (provider, actual, name) = Choose(baseDirectory, embeddedArchive);
        try
        {
            Validate(provider, actual, name);
            Console.WriteLine($"[Assets] Reading from {name}");
            return provider;
        }
        catch
        {
            // The source is ours until it is returned, so a
            // bad one is closed here.
            (provider as IDisposable)?.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Copies every asset of the source that is there into
    /// `targetDirectory`, so that the archive welded into the
    /// executable can become an ordinary, readable folder.
    /// </summary>
    /// <param name="baseDirectory">
    /// The folder that is checked first, so that an `assets`
    /// folder beside the executable wins over an archive.
    /// </param>
    /// <param name="embeddedArchive">
    /// Opens the embedded archive, or returns <c>null</c>.
    /// </param>
    /// <param name="targetDirectory">
    /// The destination, and every asset within it must stay
    /// inside it.
    /// </param>
    /// <returns>
    /// The number of assets that were written.
    /// </returns>
    public static int Dump(string targetDirectory)
    {
        return Dump(FileSystemDataProvider.GetExecutableDirectory(), OpenEmbeddedArchive, targetDirectory);
    }

    /// <inheritdoc cref="Dump(string)"/>
    public static int Dump(string baseDirectory, Func<Stream> embeddedArchive, string targetDirectory)
    {
        // There is no validation here, so a copy proceeds even when files on the list are missing.
        var (provider, paths, _) = Choose(baseDirectory, embeddedArchive);
        var disposable = provider as IDisposable;
        try
        {
            // The list is taken in full before the first write. The returned count is what was
            // listed, and files written into a target under the source folder are not picked up
            // while copying.
            var copied = paths.ToArray();
            Array.ForEach(copied, path => WriteEntry(provider, path, targetDirectory));
            return copied.Length;
        }
        finally
        {
            disposable?.Dispose();
        }
    }

    private static void WriteEntry(IDataProvider provider, string path, string targetDirectory)
    {
        // The trailing separator is trimmed so the check below adds exactly one. A root of "/out"
        // then matches "/out/a.png" but not "/out2/a.png".
        var fullRoot = Path.TrimEndingDirectorySeparator(Path.GetFullPath(targetDirectory));
        var fullTarget = Path.GetFullPath(Path.Combine(fullRoot, path));
        // The full path has ".." already resolved. With root "/out", "../x" becomes "/x" and
        // fails, as does a path resolving to "/out" itself. The comparison ignores case.
        if (!fullTarget.StartsWith(fullRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidDataException($"The asset path '{path}' leaves the target folder.");
        }

        // The target lies strictly under the root, so it always has a parent folder.
        Directory.CreateDirectory(Path.GetDirectoryName(fullTarget)!);
        File.WriteAllBytes(fullTarget, provider.LoadBytes(path));
    }

    private static (IDataProvider Provider, IEnumerable<string> Paths, string Name) Choose(
        string baseDirectory,
        Func<Stream> embeddedArchive
    )
    {
        // The order is fixed: a folder wins over demo.dat, which wins over the embedded archive.
        var folder = Path.Combine(baseDirectory, "assets");
        if (Directory.Exists(folder))
        {
            // Paths are relative to baseDirectory, not the assets folder, so "base/assets/a/b.png"
            // becomes "assets/a/b.png". This matches the "assets/..." form the list is read under.
            return (new FileSystemDataProvider(baseDirectory), RelativeFiles(baseDirectory, folder), $"folder '{folder}'");
        }

        var file = Path.Combine(baseDirectory, "demo.dat");
        if (File.Exists(file))
        {
            var provider = ZipDataProvider.FromFile(file);
            return (provider, provider.Paths, $"'{file}'");
        }

        // This runs only when neither file source exists. A null stream means no archive.
        var stream = embeddedArchive()
            ?? throw new FileNotFoundException(
                "No assets found: expected an 'assets' folder or 'demo.dat' next to the executable, " +
                "or an embedded archive in it."
            );
        var embedded = new ZipDataProvider(stream, "the embedded archive");
        return (embedded, embedded.Paths, "the embedded archive");
    }

    private static IEnumerable<string> RelativeFiles(string baseDirectory, string folder)
    {
        return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
            .Select(file => Path.GetRelativePath(baseDirectory, file));
    }

    private static void Validate(IDataProvider provider, IEnumerable<string> actual, string name)
    {
        var expected = ReadExpectedPaths(provider);
        if (expected is null)
        {
            // Without a list there is nothing to count against.
            return;
        }

        // Extra files are only logged. Only missing ones stop the opening.
        var comparison = AssetList.Compare(expected, actual);
        // Files that nothing plays are a fact, not a failure.
        if (comparison.Extra.Length > 0)
        {
            Console.WriteLine($"[Assets] {name} has {comparison.Extra.Length} unlisted file(s): " +
                string.Join(", ", comparison.Extra));
        }

        if (comparison.Missing.Length > 0)
        {
            throw new InvalidDataException(
                $"The assets in {name} are incomplete, missing: " + string.Join(", ", comparison.Missing));
        }
    }

    /// <summary>
    /// The list next to the assets, when the source has one:
    /// a `demo.dat` made by a tool that never wrote it still
    /// opens, counted by what it carries.
    /// </summary>
    private static string[]? ReadExpectedPaths(IDataProvider provider)
    {
        try
        {
            // Any IOException, including a list file that is absent, counts as having no list.
            return AssetList.Parse(provider.LoadText("assets/assets.list"));
        }
        catch (IOException)
        {
            return null;
        }
    }

    private static Stream? OpenEmbeddedArchive()
    {
        // Null when there is no entry assembly or no "assets.zip" resource. Choose turns that into
        // FileNotFoundException.
        return System.Reflection.Assembly.GetEntryAssembly()
            ?.GetManifestResourceStream("assets.zip");
    }
}
