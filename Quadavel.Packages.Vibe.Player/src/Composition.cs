/*
 * Builds the player's object graph with Pure.DI and exposes operator and system roots that callers
 * can look up by type-name string. Setup declares the bindings and roots, and Pure.DI generates a
 * property for each root. ResolveOperator and ResolveSystem map a name onto one of those generated
 * properties. Adding an operator or system means adding both a Root entry in Setup and a matching
 * arm in the resolver; otherwise lookup by name fails with an ArgumentException.
 */
using System;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Anim;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Audio;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Meshes;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Shader;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Trigger;
using Quadavel.Packages.Vibe.Player.DomainModels.Systems;
using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;
using Vibe.Scripts;

namespace Quadavel.Packages.Vibe.Player;

public partial class Composition
{
    /// <summary>
    /// Pure.DI generates the Composition members from this setup, and each Root becomes a property.
    /// Singleton bindings give one shared instance per Composition. The two Patch bindings are told
    /// apart only by their "Main" and "Loader" tags, so each tag has its own singleton. TimeProvider
    /// is one singleton behind five interfaces, so Time, seeking, BPM control and the audio clock
    /// source share one instance.
    /// </summary>
    private static void Setup() => DI.Setup(nameof(Composition))
        .Bind<IAudioService>().As(Lifetime.Singleton).To<IAudioService>(ctx =>
        {
            // The audio service is built by a factory rather than a constructor. So the event
            // aggregator and logger it needs are injected by hand here, and both come from this
            // composition's singletons.
            ctx.Inject(out IEventAggregatorService events);
            ctx.Inject(out ILogService log);
            // Because the binding is a singleton, this factory body runs once per Composition, and
            // later requests for IAudioService reuse that result.
            return AudioServiceFactory.CreateOpenAl(events, log);
        })
        .Bind<IDataProvider>().As(Lifetime.Singleton).To<IDataProvider>(_ => AssetSource.Open())
        .Bind<ILogService>().As(Lifetime.Singleton).To<ConsoleLogService>()
        .Bind<IEventAggregatorService>().As(Lifetime.Singleton).To<EventAggregatorService>()
        .Bind<IConfigurationService>().As(Lifetime.Singleton).To<ConfigurationService>()
        .Bind<ITimeProvider>().Bind<IBpmControl>().Bind<IPlaybackControl>().Bind<ISeekable>().Bind<IAudioClockSource>()
            .As(Lifetime.Singleton).To<Services.TimeProvider>()
        .Bind<IInputProvider>().As(Lifetime.Singleton).To<InputProvider>()
        .Bind<CachedVibeAssetLookup, IVibeAssetLookup>().As(Lifetime.Singleton).To<CachedVibeAssetLookup>()
        .Bind<Patch>("Main").As(Lifetime.Singleton).To<Patch>()
        .Bind<Patch>("Loader").As(Lifetime.Singleton).To<Patch>()

        .Root<IAudioService>("Audio")
        .Root<IDataProvider>("DataProvider")
        .Root<ILogService>("LogService")
        .Root<IEventAggregatorService>("Events")
        .Root<IConfigurationService>("Configuration")
        .Root<ITimeProvider>("Time")
        .Root<IInputProvider>("Input")
        .Root<Patch>("MainPatch", "Main")
        .Root<CachedVibeAssetLookup>("AssetLookup")
        .Root<OperatorProcessingSystem>("OperatorProcessingSystem")
        .Root<MainLoopOperator>("MainLoopOperator")
        .Root<TimelineOperator>("TimelineOperator")
        .Root<AudioPlayerOperator>("AudioPlayerOperator")
        .Root<RasterMagicDemo>("RasterMagicDemo")
        .Root<EndDemoOperator>("EndDemoOperator")
        .Root<FwfCursorManagerOperator>("FwfCursorManagerOperator")
        .Root<TextureOperator>("TextureOperator")
        .Root<CustomShaderOperator>("CustomShaderOperator")
        .Root<ShaderToTextureOperator>("ShaderToTextureOperator")
        .Root<FullscreenRectangleOperator>("FullscreenRectangleOperator")
        .Root<Patch>("LoaderPatch", "Loader");

    /// <summary>
    /// The keys are compared exactly and case-sensitively against the root names declared in Setup,
    /// so "TimelineOperator" resolves but "timelineOperator" does not. A null name falls to the
    /// discard arm and throws the same ArgumentException, with an empty name in the message. Each
    /// arm reads the generated root property, so the instance comes from whatever lifetime Pure.DI
    /// applies to that root.
    /// </summary>
    public Operator ResolveOperator(string typeName) => typeName switch
    {
        "MainLoopOperator" => MainLoopOperator,
        "TimelineOperator" => TimelineOperator,
        "AudioPlayerOperator" => AudioPlayerOperator,
        "RasterMagicDemo" => RasterMagicDemo,
        "EndDemoOperator" => EndDemoOperator,
        "FwfCursorManagerOperator" => FwfCursorManagerOperator,
        "TextureOperator" => TextureOperator,
        "CustomShaderOperator" => CustomShaderOperator,
        "ShaderToTextureOperator" => ShaderToTextureOperator,
        "FullscreenRectangleOperator" => FullscreenRectangleOperator,
        _ => throw new ArgumentException("Unknown operator type: " + typeName)
    };

    /// <summary>
    /// OperatorProcessingSystem is the only name accepted here. Any other string, including null,
    /// throws an ArgumentException naming the rejected type.
    /// </summary>
    public ISystem ResolveSystem(string typeName) =>
        typeName == "OperatorProcessingSystem"
            ? OperatorProcessingSystem
            : throw new ArgumentException("Unknown system type: " + typeName);
}
