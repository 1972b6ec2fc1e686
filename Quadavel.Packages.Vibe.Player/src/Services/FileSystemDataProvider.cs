namespace Quadavel.Packages.Vibe.Player.Services;

public class FileSystemDataProvider : IDataProvider
{
    private string _basePath;

    public FileSystemDataProvider(string basePath)
    {
        _basePath = basePath;
    }

    public byte[] LoadBytes(string relativePath)
    {
        // Paths are joined to the base, so callers pass "assets/...". A missing file throws
        // FileNotFoundException, an IOException.
        return File.ReadAllBytes(Path.Combine(_basePath, relativePath));
    }

    public string LoadText(string relativePath)
    {
        return File.ReadAllText(Path.Combine(_basePath, relativePath));
    }

    /// <summary>
    /// The folder of the executable, which makes an assets
    /// folder next to the binary the default source.
    /// </summary>
    internal static string GetExecutableDirectory()
    {
        var process = Environment.ProcessPath;
        // ProcessPath can be null, and GetDirectoryName is null for a root. Both fall back to
        // AppContext.BaseDirectory.
        return process is null
            ? AppContext.BaseDirectory
            : Path.GetDirectoryName(process) ?? AppContext.BaseDirectory;
    }
}
