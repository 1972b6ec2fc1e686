/*
 * Compiles a pair of GLSL sources, taken from inline string ports or from data assets named by the
 * file ports, and publishes the result as a ShaderRef output while the trigger passes through. On
 * trigger with a render context it compiles when needed, binds dynamic-port values as uniforms,
 * and runs successors inside a WithUniforms scope. Uniform declarations parsed from the sources
 * become dynamic input ports, rebuilt whenever a source port changes and after each compile. A
 * compiled shader id belongs to one context and is deleted there when the id changes or the
 * operator leaves its patch.
 */
using System.Text;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Attributes;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Shader;

// Renders a custom GLSL shader as a triggered effect.
public sealed class CustomShaderOperator : TriggerableOperator, IDynamicPortOwner, IPrewarmable
{
    public CustomShaderOperator() : base("Render", "Trigger")
    {
        // File ports start null, which makes the inline text ports the active sources.
        _vertexShaderFile   = this.AddInValue<string>("VertexShaderFile", null);
        _fragmentShaderFile = this.AddInValue<string>("FragmentShaderFile", null);
        _vertexShader       = this.AddInValue("VertexShader", s_defaultVertexShader);
        _fragmentShader     = this.AddInValue("FragmentShader", s_defaultFragmentShader);
        _shaderOut          = this.AddOutValue<ShaderRef>("Shader", null);

        // Any source edit rebuilds the uniform ports at once, without waiting for the next
        // compile.
        _vertexShader.ValueChanged += RefreshDynamicPorts;
        _vertexShaderFile.ValueChanged += RefreshDynamicPorts;
        _fragmentShader.ValueChanged += RefreshDynamicPorts;
        _fragmentShaderFile.ValueChanged += RefreshDynamicPorts;
    }

    /// <summary>
    /// Uniforms named here are skipped by UpdateDynamicPorts and never get a dynamic port.
    /// </summary>
    internal static readonly HashSet<string> SystemUniforms = new()
    {
        "u_time", "u_resolution",
        "u_modelMatrix", "u_viewMatrix", "u_projMatrix",
        "u_sceneBaseColor"
    };

    [Pure.DI.Dependency]
    public required ILogService Log { get; set; }

    /// <summary>Resolves external source files.</summary>
    [Pure.DI.Dependency]
    public IVibeAssetLookup? AssetLookup { get; set; }

    /// <summary>
    /// An unreadable file yields an empty string rather than the default shader, so callers check
    /// MissingFile before using the source.
    /// </summary>
    public string VertexSource
        => IsFileBacked(_vertexShaderFile) ? ReadFile(_vertexShaderFile, ref _vertexFileText) ?? "" : _vertexShader.Value ?? s_defaultVertexShader;

    public string FragmentSource
        => IsFileBacked(_fragmentShaderFile) ? ReadFile(_fragmentShaderFile, ref _fragmentFileText) ?? "" : _fragmentShader.Value ?? s_defaultFragmentShader;

    /// <summary>Names an unreadable source file; null when both resolve.</summary>
    public string? MissingFile
    {
        get
        {
            // The vertex file is checked first, so when both files fail only the vertex path is
            // returned.
            if (IsFileBacked(_vertexShaderFile) && ReadFile(_vertexShaderFile, ref _vertexFileText) is null)
                return _vertexShaderFile.Value;

            if (IsFileBacked(_fragmentShaderFile) && ReadFile(_fragmentShaderFile, ref _fragmentFileText) is null)
                return _fragmentShaderFile.Value;

            return null;
        }
    }

    protected override void TriggerSuccessors()
    {
        // Without a render context successors still run, but no compile, uniform binding or output
        // update happens.
        if (Owner?.RenderContext is not { } ctx)
        {
            base.TriggerSuccessors();
            return;
        }

        // An unreadable file skips compiling and binding but still triggers successors, which then
        // see the previous Shader output.
        if (MissingFile is not null)
        {
            base.TriggerSuccessors();
            return;
        }

        EnsureCompiled(ctx);
        var uniforms = CollectUniforms(ctx);

        using (ctx.WithUniforms(uniforms))
        {
            // EnsureCompiled normally sets the output; this only fills it in if it is null, using
            // the id just compiled.
            _shaderOut.Value ??= new ShaderRef(_currentShaderId!);
            base.TriggerSuccessors();
        }
    }

    public void Prewarm(IRenderContext ctx)
    {
        // Compiles ahead of any trigger; skipped while a source file cannot be read.
        if (MissingFile is null)
            EnsureCompiled(ctx);
    }

    /// <summary>
    /// Recompiles only when either source text or the render context differs from the last
    /// compile; unchanged text in the same context reuses the current id.
    /// </summary>
    private void EnsureCompiled(IRenderContext ctx)
    {
        var vertSrc = VertexSource;
        var fragSrc = FragmentSource;

        // Same id, same context and identical text for both stages means the compiled shader is
        // still valid.
        if (_currentShaderId is not null && ctx == _compiledInContext && vertSrc == _lastVertSrc && fragSrc == _lastFragSrc)
            return;

        // The id joins the per-instance key with a hex hash of both sources, e.g.
        // "custom_<key>_1a2b3c4d", so equal text in this instance maps to the same id.
        var newId = ComputeShaderId(vertSrc, fragSrc);
        var outputs = GlslFragmentOutputParser.ParseOutputs(fragSrc);

        // The old shader is deleted through the context that compiled it, and only when the id
        // changes.
        if (_currentShaderId is not null && _currentShaderId != newId)
            _compiledInContext!.DeleteShader(_currentShaderId);

        // Each compile takes a new generation number; the callback ignores results from earlier
        // compiles, so a late report cannot overwrite the newest error state.
        var generation = ++_compileGeneration;
        ctx.UseShader(newId, vertSrc, fragSrc, error =>
        {
            if (generation != _compileGeneration) return;
            _lastCompileError = error;
            _compileReported = true;
            if (error is not null)
                Log.LogError("[CustomShader] " + error);
        });

        // State is recorded whether or not compilation reports an error, so the same failing text
        // is not resubmitted every trigger.
        _currentShaderId = newId;
        _compiledInContext = ctx;
        _lastVertSrc = vertSrc;
        _lastFragSrc = fragSrc;
        // Extra outputs beyond two are only logged; the ShaderRef still lists all of them.
        if (outputs.Length > 2)
            Log.LogInformation("[CustomShader] MRT currently supports only locations 0 and 1. Additional outputs will be ignored by Shader To Texture.");
        // Runs after _lastVertSrc and _lastFragSrc are set, which the default-seeding check in
        // UpdateDynamicPorts depends on.
        UpdateDynamicPorts(vertSrc, fragSrc);
        _shaderOut.Value = new ShaderRef(_currentShaderId, outputs);
    }

    protected override void OnDetachedFromPatch(Patch patch)
    {
        // Frees the GPU shader in its own context and clears the cache so a reattach compiles
        // afresh.
        if (_currentShaderId is not null && _compiledInContext is not null)
        {
            _compiledInContext.DeleteShader(_currentShaderId);
            _currentShaderId = null;
            _compiledInContext = null;
        }
    }

    Port IDynamicPortOwner.AddDynamicValuePort(
        string name,
        PortDirection direction,
        Type valueType,
        int? displayOrder,
        Guid? id)
    {
        // Uniforms are only ever inputs, so any other direction is rejected.
        if (direction != PortDirection.In)
            throw new InvalidOperationException("CustomShader only supports input ports.");

        var port = this.AddInValue(name, valueType, false, id);

        if (displayOrder is { } order)
            port.DisplayOrder = order;

        // The name-keyed entry is how UpdateDynamicPorts later finds, reuses or removes the port.
        _dynamicPorts[name] = port;
        return port;
    }

    Port IDynamicPortOwner.AddDynamicValuePort<T>(
        string name,
        PortDirection direction,
        T defaultValue,
        int? displayOrder,
        Guid? id)
    {
        if (direction != PortDirection.In)
            throw new InvalidOperationException("CustomShader only supports input ports.");

        var port = this.AddInValue(name, defaultValue, false, id);

        if (displayOrder is { } order)
            port.DisplayOrder = order;

        _dynamicPorts[name] = port;
        return port;
    }

    Port IDynamicPortOwner.AddDynamicTriggerPort(
        string name,
        PortDirection direction,
        int? displayOrder,
        Guid? id)
        => throw new NotSupportedException("CustomShader does not support dynamic trigger ports.");

    /// <summary>
    /// Copies the parsed annotation data; the editor kind is always None here.
    /// </summary>
    private static DynamicPortMetadata MetadataFrom(GlslUniformParser.UniformInfo u)
        => new(
            Semantic: u.Semantic,
            DisplayName: u.DisplayName,
            Min: u.Min,
            Max: u.Max,
            Step: u.Step,
            Editor: PortEditorKind.None);

    private void RefreshDynamicPorts()
    {
        if (MissingFile is null)
            UpdateDynamicPorts(VertexSource, FragmentSource);
    }

    private void UpdateDynamicPorts(string vertSrc, string fragSrc)
    {
        var uniforms = DeclaredUniforms(vertSrc, fragSrc);

        // Remove stale dynamic ports for uniforms no longer in shader source.
        foreach (var name in _dynamicPorts.Keys.Where(name => uniforms.All(u => u.Name != name)).ToList())
        {
            var port = _dynamicPorts[name];
            RemovePort(port);
            _dynamicPorts.Remove(name);
            _portMetadata.Remove(port);
        }

        foreach (var uniform in uniforms)
        {
            // System uniforms are left to the render context and get no port.
            if (SystemUniforms.Contains(uniform.Name))
                continue;

            if (_dynamicPorts.TryGetValue(uniform.Name, out var existing))
            {
                // Reuse the port when the type is unchanged so links survive a recompile.
                if (existing is SerializablePort existingSerializable && existingSerializable.ValueType == uniform.ManagedType)
                {
                    _portMetadata[existing] = MetadataFrom(uniform);
                    SetDeclaredDefault(existingSerializable, uniform);
                    continue;
                }

                // A type change forces removal and a fresh port, which drops any links to the old
                // one.
                RemovePort(existing);
                _dynamicPorts.Remove(uniform.Name);
                _portMetadata.Remove(existing);
            }

            var isNewPort = !_dynamicPorts.ContainsKey(uniform.Name);
            var port = ((IDynamicPortOwner)this).AddDynamicValuePort(uniform.Name, PortDirection.In, uniform.ManagedType);
            _portMetadata[port] = MetadataFrom(uniform);
            if (port is SerializablePort serializablePort)
            {
                SetDeclaredDefault(serializablePort, uniform);

                // Declared @Default() seeds the value, unless a link drives the port.
                if (uniform.DefaultValue is not null
                    && (isNewPort || (_lastVertSrc is not null && _lastFragSrc is not null))
                    && serializablePort.ReadLinks.Count == 0)
                {
                    serializablePort.TrySetValue(uniform.DefaultValue);
                }
            }
        }
    }

    private static void SetDeclaredDefault(SerializablePort port, GlslUniformParser.UniformInfo uniform)
    {
        if (uniform.DefaultValue is { } value)
            port.TrySetDefault(value);
    }

    // Keep the fragment declaration when a uniform is declared in both stages.
    private static List<GlslUniformParser.UniformInfo> DeclaredUniforms(string vertSrc, string fragSrc)
        => GlslUniformParser.ParseUniforms(fragSrc)
            .Concat(GlslUniformParser.ParseUniforms(vertSrc))
            .DistinctBy(u => u.Name)
            .ToList();

    /// <summary>
    /// Texture values take consecutive units from 0 in dictionary order, and the uniform receives
    /// the unit index, e.g. two texture ports get 0 and 1; ports with null values are left out.
    /// </summary>
    private IReadOnlyDictionary<string, object> CollectUniforms(IRenderContext ctx)
    {
        var uniforms = new Dictionary<string, object>();
        var unit = 0;

        foreach (var (name, port) in _dynamicPorts)
        {
            if (port is not SerializablePort serializable || serializable.ValueObject is not { } value)
                continue;

            if (value is TextureRef texRef)
            {
                var slot = unit++;
                ctx.BindTextureUnit(texRef.BindingKey, slot);
                uniforms[name] = slot;
            }
            else uniforms[name] = value;
        }

        return uniforms;
    }

    /// <summary>
    /// A null or empty path means the inline text port is the source.
    /// </summary>
    private static bool IsFileBacked(ValuePort<string> filePort)
        => filePort.Value is { Length: > 0 } path;

    /// <summary>
    /// Pairs the asset instance with its decoded text; the cache is reused only while the lookup
    /// returns that same instance, so a replaced asset is decoded again.
    /// </summary>
    private sealed record FileText(DataAsset Asset, string Text);
    private FileText? _vertexFileText;
    private FileText? _fragmentFileText;

    private string? ReadFile(ValuePort<string> filePort, ref FileText? cache)
    {
        // With no AssetLookup the file counts as missing.
        var asset = AssetLookup?.TryGetAsset<DataAsset>(filePort.Value);
        if (asset is null)
            return null;

        if (cache is { } cached && ReferenceEquals(cached.Asset, asset))
            return cached.Text;

        cache = new FileText(asset, DecodeText(asset));
        return cache.Text;
    }

    /// <summary>
    /// Decodes as UTF-8 and drops leading byte-order-mark characters.
    /// </summary>
    private static string DecodeText(DataAsset asset)
        => Encoding.UTF8.GetString(asset.Bytes).TrimStart('\uFEFF');

    private string ComputeShaderId(string vertSrc, string fragSrc)
        => $"custom_{_instanceKey}_{HashCode.Combine(vertSrc, fragSrc):x8}";

    /// <summary>
    /// Default sources use CRLF line endings.
    /// </summary>
    private const string s_defaultVertexShader =
        "in vec2 a_position;\r\nvoid main() {\r\n    gl_Position = vec4(a_position, 0.0, 1.0);\r\n}";

    private const string s_defaultFragmentShader =
        "precision mediump float;\r\nout vec4 fragColor;\r\nuniform float u_time;\r\nuniform vec2 u_resolution;\r\n\r\n// <Metadata parsing below comes from GlslUniformParser>\r\nuniform float u_speed;      // @Default(2.0)\r\nuniform float u_frequency;  // @Default(6.28)\r\nuniform vec3  u_color;      // @Color @Default(0.2, 0.5, 1.0)\r\n\r\nvoid main() {\r\n    vec2 uv = gl_FragCoord.xy / u_resolution;\r\n    float wave = 0.5 + 0.5 * sin(u_time * u_speed + uv.x * u_frequency);\r\n    vec3 finalColor = mix(u_color, vec3(uv.x, wave, uv.y), 0.5);\r\n    fragColor = vec4(finalColor, 1.0);\r\n}";

    /// <summary>
    /// Editor metadata per dynamic port, removed together with its port.
    /// </summary>
    private readonly Dictionary<Port, DynamicPortMetadata> _portMetadata = new();
    /// <summary>Scopes shader ids to this instance.</summary>
    private readonly string _instanceKey = Guid.NewGuid().ToString("n");
    private readonly ValuePort<string> _vertexShader;
    private readonly ValuePort<string> _fragmentShader;
    private readonly ValuePort<string> _vertexShaderFile;
    private readonly ValuePort<string> _fragmentShaderFile;
    private readonly ValuePort<ShaderRef> _shaderOut;

    /// <summary>
    /// Null when nothing is compiled; with _compiledInContext it identifies what must be deleted.
    /// </summary>
    private string? _currentShaderId;
    private IRenderContext? _compiledInContext;
    private string? _lastVertSrc, _lastFragSrc;
    /// <summary>
    /// Written only by the compile callback for the current generation.
    /// </summary>
    private string? _lastCompileError;
    private bool _compileReported;
    private int _compileGeneration;

    /// <summary>
    /// Dynamic uniform ports by uniform name; CollectUniforms enumerates these to build the uniform
    /// values.
    /// </summary>
    private readonly Dictionary<string, Port> _dynamicPorts = new();
}
