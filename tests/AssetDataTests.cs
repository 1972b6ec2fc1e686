/*
 * Checks how the player finds and reads its data. A loose assets folder beside the executable is
 * preferred over a demo.dat zip, and an assets.list naming absent files makes opening fail. The
 * manifest is accepted in two JSON shapes, launcher choices persist until reset, and --assets-dump
 * copies the built assets out. Each test gets a fresh temporary directory, created per test-class
 * instance and deleted recursively in Dispose, so files written by one test never reach another.
 */
using System.IO.Compression;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.CommandLine;
using Quadavel.Packages.Vibe.Player.Services;
using Xunit;

namespace Quadavel.Packages.Vibe.Player.Tests;

public class AssetDataTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("vibe-assets-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Writes text to a path relative to the test directory, creating any missing parent folders
    /// first, and returns the full path.
    /// </summary>
    private string Write(string relativePath, string text)
    {
        var path = Path.Combine(_dir, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void A_folder_beside_the_executable_wins_over_demo_dat()
    {
        using (var zip = ZipFile.Open(Path.Combine(_dir, "demo.dat"), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("assets/patch.json").Open()))
                writer.Write("from the zip");

        // The zip alone is read first; adding the loose file afterwards and opening again shows
        // the folder is chosen when both exist.
        Assert.Equal("from the zip", AssetSource.Open(_dir, () => null).LoadText("assets/patch.json"));
        Write("assets/patch.json", "from the folder");
        Assert.Equal("from the folder", AssetSource.Open(_dir, () => null).LoadText("assets/patch.json"));
    }

    [Fact]
    public void A_listed_file_that_is_missing_stops_the_opening()
    {
        // The list mixes CRLF and LF endings and has a blank line, yet only the last entry is
        // expected in the error, so both endings are accepted and the empty line is skipped.
        Write("assets/assets.list", "assets/patch.json\r\n\r\nassets/missing.png\n");
        Write("assets/patch.json", "{}");
        var error = Assert.Throws<InvalidDataException>(() => AssetSource.Open(_dir, () => null));
        Assert.Contains("assets/missing.png", error.Message);
        // A directory holding neither a folder nor a zip fails in a different way, with
        // FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => AssetSource.Open(Path.Combine(_dir, "nothing"), () => null));
    }

    [Theory]
    [InlineData("""{"Assets":[{"Type":"Data","Key":"blob","Artifacts":[{"Role":"Main","Path":"assets/data/blob.bin"}]},{"Type":"Audio","Key":"song","Artifacts":[{"Role":"Main","Path":"assets/song.mp3"}]}]}""", "blob")]
    [InlineData("""{"Data":[{"Key":"","Path":"assets/data/blob.bin"}]}""", "blob.bin")]
    public async Task The_manifest_loads_in_either_schema(string manifest, string dataKey)
    {
        // The first schema gives each asset a type, key and artifact paths; in the second, a data
        // entry with an empty key is looked up by its file name, blob.bin.
        Write("assets/assets.json", manifest);
        Write("assets/data/blob.bin", "payload");
        Write("assets/song.mp3", "mp3 bytes");
        var lookup = new CachedVibeAssetLookup();

        await AssetPreloadOrchestrator.LoadManifestAsync(new FileSystemDataProvider(_dir), null!, lookup);

        Assert.Equal("payload"u8.ToArray(), lookup.TryGetAsset<DataAsset>(dataKey)!.Bytes);
        // Only the first schema declares the audio asset, and its stream extension is expected to
        // match its .mp3 path.
        if (manifest.Contains("Audio"))
            Assert.Equal(".mp3", lookup.TryGetAsset<AudioSampleAsset>("song")!.StreamExtension);
    }

    [Fact]
    public void The_settings_store_keeps_the_choices_until_reset()
    {
        var store = new LauncherSettingsStore(Path.Combine(_dir, "group", "demo"));
        // Reset runs before anything was saved, so clearing an empty store must not throw.
        store.Reset();
        Assert.Null(store.Load());

        // Stats is saved as true but the loaded options lack it, so Stats is not among the
        // persisted choices.
        store.Save(new PlayerOptions { Fullscreen = false, Resolution = (800, 600), Monitor = 1, Vsync = true, Msaa = 2, Stats = true });
        Assert.Equal(new PlayerOptions { Fullscreen = false, Resolution = (800, 600), Monitor = 1, Vsync = true, Msaa = 2 }, store.Load());

        store.Reset();
        Assert.Null(store.Load());
    }

    [Fact]
    public void Assets_dump_writes_the_assets_and_exits()
    {
        // Runs the built player as a separate process; the dumped patch.json must read back the
        // same as the one shipped beside the test binaries.
        var (code, output) = PlayerProcess.Run(["--assets-dump", _dir]);
        Assert.Equal(0, code);
        Assert.Contains("asset(s) to", output);
        Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "assets", "patch.json")), File.ReadAllText(Path.Combine(_dir, "assets", "patch.json")));
    }
}
