using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Quadavel.PlatformSupport;

// Locate native libraries inside a runtimes/<rid>/native layout. Windows only.
public static class NativeLibraryLayout
{
    public static string CurrentRid { get; } =
        $"win-{RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant()}";

    public static string NativeDirectory(string baseDir) =>
        Path.Combine(baseDir, "runtimes", CurrentRid, "native");

    // Register a resolver for the given assembly that looks in runtimes/<rid>/native/
    // and then in the assembly's own directory for the named native library.
    public static void RegisterResolver(Assembly owner)
    {
        // The runtime allows one resolver per assembly; a second call for the same assembly
        // throws.
        NativeLibrary.SetDllImportResolver(owner, Resolve);
    }

    // Candidate paths for loaders that do not go through the DllImportResolver:
    // the app output's runtimes/<rid>/native directory, then the host's
    // NATIVE_DLL_SEARCH_DIRECTORIES. Rooted names yield no candidates.
    public static IEnumerable<string> SilkCandidates(string name)
    {
        if (Path.IsPathRooted(name)) return Array.Empty<string>();
        return SilkSearchDirectories().Select(dir => Path.Combine(dir, name));
    }

    private static IntPtr Resolve(string name, Assembly owner, DllImportSearchPath? searchPath)
    {
        var assemblyDir = OwnerDirectory(owner);
        var nativeSubdir = NativeDirectory(assemblyDir);

        // The runtimes subfolder is tried first, so its copy wins over one beside the assembly.
        foreach (var dir in new[] { nativeSubdir, assemblyDir })
        {
            if (NativeLibrary.TryLoad(Path.Combine(dir, FileNameFor(name)), out var handle))
                return handle;
        }
        // Returning zero hands the lookup back to the runtime's default probing instead of failing
        // the import.
        return IntPtr.Zero;
    }

    private static IEnumerable<string> SilkSearchDirectories()
    {
        yield return NativeDirectory(AppContext.BaseDirectory);
        var hostDirs = AppContext.GetData("NATIVE_DLL_SEARCH_DIRECTORIES") as string;
        // Empty entries are dropped; without the host setting only the app's native directory is
        // yielded.
        foreach (var dir in hostDirs?.Split(Path.PathSeparator,
            StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>())
            yield return dir;
    }

    private static string OwnerDirectory(Assembly owner)
    {
        var dir = Path.GetDirectoryName(owner.Location);
        // Location is empty for assemblies loaded from memory or bundled in a single file, so
        // those fall back to the app base directory.
        return string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir;
    }

    private static string FileNameFor(string name) => name + ".dll";
}
