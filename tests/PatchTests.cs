/*
 * Builds patches from JSON into a Composition's main patch and executes them frame by frame, with
 * the clock set to chosen times. The tests check operator wiring, shader ports, timeline repeat
 * modes and several helpers. The class captures console output and listens for end-of-demo
 * messages on the composition's event bus, and undoes both in Dispose. Rendering goes through
 * NoOpRenderContext, a proxy that records call names and returns defaults, so no GPU is needed. A
 * few tests call the shader, diagnostics and sequencer helpers directly, without a patch.
 */
using System.Reflection;
using System.Text.Json;
using Quadavel.Common.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;
using Xunit;

namespace Quadavel.Packages.Vibe.Player.Tests;

/// <summary>Patches loaded into the main patch of a Composition and run frame by frame, as the player does.</summary>
public sealed class PatchTests : IListener<EndDemoRequestedMessage>, IDisposable
{
    private readonly Composition _composition = new();
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new();
    /// <summary>
    /// These record how many EndDemoRequestedMessage arrived and the duration carried by the last
    /// one.
    /// </summary>
    private int _endMessages;
    private float _endDuration;

    public PatchTests()
    {
        // Output is captured from construction on, so a test can look for [ERR] lines.
        Console.SetOut(_output);
        _composition.Events.AddListener(this);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        _composition.Dispose();
    }

    void IListener<EndDemoRequestedMessage>.OnDataReceived(in EndDemoRequestedMessage msg)
    {
        _endMessages++;
        _endDuration = msg.Duration;
    }

    private Patch Load(string json)
    {
        var patch = _composition.MainPatch;
        // Always loads into the composition's main patch; the null-forgiving operator assumes the
        // JSON deserializes to a PatchDto.
        PatchLoader.ProcessDto(patch, _composition, JsonSerializer.Deserialize(json, DemoSerializerContext.Default.PatchDto)!);
        return patch;
    }

    /// <summary>Runs one frame with the clock at <paramref name="seconds"/>.</summary>
    private void Frame(Patch patch, double seconds)
    {
        // Each frame signals the clock, seeks it to the given time and then executes the patch, so
        // a test picks the exact time the operators see, such as 2.5 seconds in the timeline test.
        var time = (Services.TimeProvider)_composition.Time;
        time.SignalFrame();
        time.Seek(TimeSpan.FromSeconds(seconds));
        patch.Execute();
    }

    private static IEnumerable<Port> Ports(Operator op) => op.InPorts.Concat(op.OutPorts);

    /// <summary>
    /// Single throws unless exactly one operator has that class name and exactly one of its in or
    /// out ports has that name, so an ambiguous lookup fails at once.
    /// </summary>
    private static Port Port(Patch patch, string type, string name) =>
        Ports(patch.Entities.OfType<Operator>().Single(op => op.GetType().Name == type)).Single(p => p.Name == name);

    [Fact]
    public void Every_operator_runs_in_a_frame_through_its_trigger_and_value_links()
    {
        // The fragment shader declares u_time, an annotated tint uniform, a commented-out uniform
        // and a second output at location 1. The asserts below expect only tint to become a port,
        // with its default taken from the annotation, and the second output to add a Texture1
        // port.
        const string fragment = "precision mediump float;\nuniform float u_time;\nuniform vec3 tint; // @Color @Default(1, 0.5, 0)\n// uniform float hidden;\n" +
                                "out vec4 color;\nlayout(location = 1) out vec4 glow;\nvoid main() { color = vec4(tint, 1.0); glow = color; }";
        var patch = Load($$"""
            { "Name": "All", "Operators": [
                { "Id": "loop", "Type": "MainLoopOperator" }, { "Id": "cursor", "Type": "FwfCursorManagerOperator" },
                { "Id": "music", "Type": "AudioPlayerOperator" }, { "Id": "tl", "Type": "TimelineOperator" },
                { "Id": "tex", "Type": "TextureOperator" }, { "Id": "sh", "Type": "CustomShaderOperator", "Values": { "FragmentShader": {{JsonSerializer.Serialize(fragment)}} } },
                { "Id": "stt", "Type": "ShaderToTextureOperator" }, { "Id": "rect", "Type": "FullscreenRectangleOperator" },
                { "Id": "demo", "Type": "RasterMagicDemo" }, { "Id": "end", "Type": "EndDemoOperator", "Values": { "Duration": 2 } } ],
              "Links": [
                { "SourceId": "loop", "SourcePort": "Trigger", "TargetId": "tl", "TargetPort": "Render" },
                { "SourceId": "tl", "SourcePort": "Trigger", "TargetId": "tex", "TargetPort": "Render" },
                { "SourceId": "tex", "SourcePort": "Trigger", "TargetId": "sh", "TargetPort": "Render" },
                { "SourceId": "sh", "SourcePort": "Trigger", "TargetId": "stt", "TargetPort": "Render" },
                { "SourceId": "sh", "SourcePort": "Shader", "TargetId": "stt", "TargetPort": "Shader" },
                { "SourceId": "stt", "SourcePort": "Trigger", "TargetId": "rect", "TargetPort": "Render" },
                { "SourceId": "stt", "SourcePort": "Texture", "TargetId": "rect", "TargetPort": "Texture" },
                { "SourceId": "rect", "SourcePort": "Trigger", "TargetId": "demo", "TargetPort": "Render" },
                { "SourceId": "demo", "SourcePort": "Trigger", "TargetId": "end", "TargetPort": "Render" } ],
              "Systems": [ "OperatorProcessingSystem" ] }
            """);
        // The context is set after loading and before the first frame, so the rendering operators
        // have something to call.
        patch.RenderContext = NoOpRenderContext.Create();

        Frame(patch, 1);

        // The trigger chain reaches EndDemoOperator once, and it posts one message carrying its
        // Duration of 2.
        Assert.Equal(1, _endMessages);
        Assert.Equal(2, _endDuration);
        Assert.Equal(new Vec3(1, 0.5f, 0), ((ValuePort<Vec3>)Port(patch, "CustomShaderOperator", "tint")).Value);
        Assert.DoesNotContain(patch.Entities.OfType<Operator>().SelectMany(Ports), p => p.Name is "u_time" or "hidden");
        Assert.IsType<ValuePort<TextureRef?>>(Port(patch, "ShaderToTextureOperator", "Texture1"));
        Assert.NotNull(((ValuePort<TextureRef?>)Port(patch, "FullscreenRectangleOperator", "Texture")).Value);
        Assert.DoesNotContain("[ERR]", _output.ToString());
        Assert.Equal(new System.Numerics.Vector4(0, 0, 0, 1), patch.ClearColor);
    }

    [Fact]
    public void A_shader_is_compiled_again_when_the_render_context_changes()
    {
        var patch = Load("""
            { "Name": "S", "Operators": [ { "Id": "loop", "Type": "MainLoopOperator" }, { "Id": "sh", "Type": "CustomShaderOperator" } ],
              "Links": [ { "SourceId": "loop", "SourcePort": "Trigger", "TargetId": "sh", "TargetPort": "Render" } ],
              "Systems": [ "OperatorProcessingSystem" ] }
            """);
        patch.RenderContext = NoOpRenderContext.Create();
        Frame(patch, 1);
        var second = NoOpRenderContext.Create();
        // A fresh context between frames must lead the shader operator to compile and use its
        // shader again on the new context, which the recorded UseShader call shows.
        patch.RenderContext = second;
        Frame(patch, 2);

        Assert.Contains("UseShader", ((NoOpRenderContext)second).Calls);
    }

    [Fact]
    public void A_switch_port_keeps_its_value_when_the_patch_gives_one_outside_its_options()
    {
        // Filter is given the string 7, which lies outside its options, so the port keeps Linear.
        var patch = Load("""{ "Name": "V", "Operators": [ { "Id": "tex", "Type": "TextureOperator", "Values": { "Filter": "7" } } ], "Links": [], "Systems": [] }""");

        Assert.Equal(TextureFilter.Linear, ((ValuePort<TextureFilter>)Port(patch, "TextureOperator", "Filter")).Value);
    }

    [Fact]
    public void A_section_outside_any_operator_is_a_root_of_the_execution_tree()
    {
        var diagnostics = new Vibe.Diagnostics.OperatorDiagnosticsService();
        // Pushing a section with no operator pushed before it, then popping it, leaves one root
        // labelled draw call.
        diagnostics.PushOperator(OperatorExecutionDescriptorFactory.ForSection("draw call"));
        diagnostics.PopOperator(null, 0);

        Assert.Equal("draw call", Assert.Single(diagnostics.GetExecutionTree()).Label);
    }

    [Fact]
    public void A_sequencer_lane_keeps_clips_added_through_its_list_in_frame_order()
    {
        var lane = new DomainModels.Operators.Sequencer.SequencerLane();
        // Clips are added out of order, frame 3 then frame 1, and are read back sorted by frame.
        lane.Clips.Add(new(3));
        lane.Clips.Add(new(1));

        Assert.Equal([1, 3], lane.Clips.Select(clip => clip.Frame));
    }

    [Theory]
    [InlineData("Off", 1f, true)]
    [InlineData("Loop", 0.25f, false)]
    [InlineData("Mirror", 0.75f, true)]
    public void Timeline_maps_time_by_its_repeat_mode_for_its_clips(string mode, float red, bool ready)
    {
        // With Duration 2 and the clock at 2.5, Off holds at 2, giving R 1, and Ready is true
        // because time 1 has passed. Loop wraps to 0.5, giving R 0.25 with Ready still false.
        // Mirror reflects back to 1.5, giving R 0.75 with Ready true.
        var patch = Load($$"""
            { "Name": "T", "Operators": [
                { "Id": "loop", "Type": "MainLoopOperator" }, { "Id": "rect", "Type": "FullscreenRectangleOperator" },
                { "Id": "cursor", "Type": "FwfCursorManagerOperator" },
                { "Id": "tl", "Type": "TimelineOperator", "State": { "RepeatMode": "{{mode}}", "Duration": 2,
                  "Clips": [ { "OperatorId": "rect", "PortName": "R", "Keyframes": [
                    { "Time": 0, "Value": 0, "Kind": "Linear" }, { "Time": 2, "Value": 1, "Kind": "Linear" } ] } ],
                  "DiscreteClips": [ { "OperatorId": "cursor", "PortName": "Ready", "Keys": [
                    { "Time": 0, "ValueJson": "false" }, { "Time": 1, "ValueJson": "true" } ] } ] } } ],
              "Links": [ { "SourceId": "loop", "SourcePort": "Trigger", "TargetId": "tl", "TargetPort": "Render" } ],
              "Systems": [ "OperatorProcessingSystem" ] }
            """);

        Frame(patch, 2.5);

        Assert.Equal(red, ((ValuePort<float>)Port(patch, "FullscreenRectangleOperator", "R")).Value, 3);
        Assert.Equal(ready, ((ValuePort<bool>)Port(patch, "FwfCursorManagerOperator", "Ready")).Value);
    }

    [Fact]
    public void Shader_dialect_accepts_only_es300_and_drops_its_version_line()
    {
        // Accepted source gives null, and each rejection below names the offending token in
        // quotes; texture2D is caught even with a space before its parenthesis.
        Assert.Null(ShaderSourceDialect.FindViolation("#version 300 es\nout vec4 c; // no varying here\nvoid main() {}"));
        Assert.Contains("'#version 330 core'", ShaderSourceDialect.FindViolation("#version 330 core\nvoid main() {}"));
        Assert.Contains("'gl_FragColor'", ShaderSourceDialect.FindViolation("void main() { gl_FragColor = vec4(1.0); }"));
        Assert.Contains("'texture2D'", ShaderSourceDialect.FindViolation("vec4 c = texture2D (t, uv);"));
        // The version line is replaced by a 330 core line followed by a blank line, so the rest of
        // the source sits one line lower, which is why compile log positions need shifting back.
        Assert.Equal("#version 330 core\n\nvoid main() {}", ShaderCompiler.PrepareShaderSource("#version 300 es\nvoid main() {}").Source);
    }

    [Fact]
    public void Link_log_lines_are_shifted_back_by_the_one_injected_line() =>
        Assert.Equal("0:4(1): error: x", ShaderCompiler.NormalizeShaderInfoLog("0:5(1): error: x", true, true));
}

/// <summary>A render context that draws nothing: every call and out value is its type's default, and the uniforms are empty. It keeps the names of the calls.</summary>
public class NoOpRenderContext : DispatchProxy
{
    /// <summary>
    /// Grows with every call on the proxy, in order, and is never cleared, so a test reads the
    /// calls one context received.
    /// </summary>
    public readonly List<string> Calls = [];

    /// <summary>
    /// DispatchProxy.Create builds a type implementing IRenderContext, and every member of that
    /// type runs Invoke below.
    /// </summary>
    public static IRenderContext Create() => Create<IRenderContext, NoOpRenderContext>();

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        Calls.Add(method!.Name);
        // Out parameters arrive as by-reference types, so GetElementType gives the real type, and
        // each is filled with a new default instance.
        foreach (var p in method!.GetParameters().Where(p => p.IsOut))
            args![p.Position] = Activator.CreateInstance(p.ParameterType.GetElementType()!);
        // A member returning a string-keyed read-only dictionary gets an empty one, other value
        // types get their default, and void or reference returns get null.
        return method.ReturnType == typeof(IReadOnlyDictionary<string, object>) ? new Dictionary<string, object>()
            : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}
