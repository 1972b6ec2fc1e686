using Quadavel.PlatformSupport;

using Silk.NET.Core.Loader;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Registers the player's native-library layout once, via a module initializer, so native libraries such as OpenAL
/// resolve through <see cref="NativeLibraryLayout"/>.
/// </summary>
internal static class NativeLibrarySetup
{
    /// <summary>
    /// Runs when the module loads, before any of its code is used, so the resolver is in place
    /// before the first OpenAL call.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Run()
    {
        NativeLibraryLayout.RegisterResolver(typeof(NativeLibrarySetup).Assembly);

        /* Let Silk's own loader probe the same candidate paths, first, so a bundled library
           (OpenAL Soft) wins over an older system one. */
        if (Silk.NET.Core.Loader.PathResolver.Default is DefaultPathResolver @default)
        {
            @default.Resolvers.Insert(0, NativeLibraryLayout.SilkCandidates);
        }
    }
}
