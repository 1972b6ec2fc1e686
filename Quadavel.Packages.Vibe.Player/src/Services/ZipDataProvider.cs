using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Serves authored bundle assets out of an archive the host packed beside the patch.
/// </summary>
public sealed class ZipDataProvider : IDataProvider, IDisposable
{
    private readonly ZipArchive _zip;
    private readonly Dictionary<string, ZipArchiveEntry> _entries;
    private readonly string _source;

    /// <summary>
    /// Every path the archive holds, already normalized.
    /// </summary>
    public IReadOnlyCollection<string> Paths => _entries.Keys;

    public ZipDataProvider(Stream zip, string source)
    {
        _source = source;
        _zip = new(zip, ZipArchiveMode.Read);
        // Entries with an empty Name are directories and are skipped. Backslashes become slashes
        // so lookups match either separator. Two entries that normalize to the same path make
        // ToDictionary throw.
        _entries = _zip.Entries
            .Where(e => e.Name.Length > 0)
            .ToDictionary(e => e.FullName.Replace('\\', '/'), StringComparer.Ordinal);
    }

    /// <summary>
    /// ZipArchive is not safe to read concurrently, so entry reads are serialized.
    /// </summary>
    private readonly object _gate = new();

    public byte[] LoadBytes(string relativePath)
    {
        // The lookup runs outside the lock; only reading the stream is serialized.
        var entry = Find(relativePath);
        lock (_gate)
        {
            using var stream = entry.Open();
            // Length is the uncompressed size. ReadExactly throws if the stream ends short of it.
            var bytes = new byte[entry.Length];
            stream.ReadExactly(bytes);
            return bytes;
        }
    }

    public string LoadText(string relativePath)
    {
        // StreamReader honours a byte-order mark and otherwise decodes as UTF-8.
        using var reader = new StreamReader(new MemoryStream(LoadBytes(relativePath)));
        return reader.ReadToEnd();
    }

    /// <summary>
    /// The archive was opened without leaveOpen, so disposing it also closes the underlying stream.
    /// </summary>
    public void Dispose() => _zip.Dispose();

    private ZipArchiveEntry Find(string relativePath)
    {
        if (!_entries.TryGetValue(Normalize(relativePath), out var entry))
        {
            // The message shows the normalized path, while FileName keeps the caller's form.
            throw new FileNotFoundException($"Asset '{Normalize(relativePath)}' is not in {_source}.", relativePath);
        }
        return entry;
    }

    /// <summary>
    /// Opens the archive at <paramref name="path"/> for reading, sharing read access with other readers.
    /// </summary>
    public static ZipDataProvider FromFile(string path)
    {
        const int BufferSize = 4096;
        // The provider takes ownership of this stream, and it is closed here when the archive
        // cannot be read. RandomAccess suits entries being read in any order.
        var stream = new FileStream(
            path,
            FileMode.Open,
            FileAccess.Read,
            FileShare.Read,
            BufferSize,
            FileOptions.RandomAccess
        );
        try { return new(stream, path); }
        catch { stream.Dispose(); throw; }
    }

    private static string Normalize(string path) => path.Replace('\\', '/');
}
