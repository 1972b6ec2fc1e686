/*
 * Wraps another IDataProvider and prints one console line per load, with the path and the elapsed
 * milliseconds. Async loads also append the result size; sync loads go through Measure and print
 * none.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Decorator that logs every fetch with its wall-clock time and resulting size.
/// </summary>
public sealed class ProfilingDataProvider(IDataProvider inner)
    : IDataProvider
{
    public byte[] LoadBytes(string relativePath) => Measure(relativePath, inner.LoadBytes);

    public async Task<byte[]> LoadBytesAsync(string relativePath)
    {
        var started = Stopwatch.GetTimestamp();
        var bytes = await inner.LoadBytesAsync(relativePath);
        // Integer division, so a 1500-byte result logs as 1 KiB and anything under 1024 bytes as 0
        // KiB.
        Log(relativePath, started, $"{bytes.Length / 1024} KiB");
        return bytes;
    }

    public string LoadText(string relativePath) => Measure(relativePath, inner.LoadText);

    public async Task<string> LoadTextAsync(string relativePath)
    {
        var started = Stopwatch.GetTimestamp();
        string text = await inner.LoadTextAsync(relativePath);
        Log(relativePath, started, $"{text.Length} chars");
        return text;
    }

    /// <summary>
    /// If load throws, nothing is logged and the exception propagates.
    /// </summary>
    private T Measure<T>(string relativePath, Func<string, T> load)
    {
        var started = Stopwatch.GetTimestamp();
        T result = load(relativePath);
        Log(relativePath, started, string.Empty);
        return result;
    }

    /// <summary>
    /// F0 rounds to whole milliseconds.
    /// </summary>
    private static void Log(string relativePath, long started, string size) =>
        Console.WriteLine($"[Profile] fetch '{relativePath}' {Stopwatch.GetElapsedTime(started).TotalMilliseconds:F0} ms {size}");
}
