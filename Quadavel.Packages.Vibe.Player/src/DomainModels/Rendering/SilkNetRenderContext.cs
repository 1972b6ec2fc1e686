/*
 * Turns draw, texture, framebuffer and shader requests into OpenGL calls through Silk.NET, keeping
 * each GL object in a dictionary under a caller-chosen string id. Nearly all GL work is wrapped in
 * closures handed to an enqueue delegate. That delegate either runs them at once or defers them to
 * wherever GL calls are valid, so several lookups only see results after the queued work has run.
 * Push/pop stacks hold transforms, uniforms, blend, depth and render-target state. BeginFrame and
 * EndFrame bracket a frame: the outermost BeginFrame clears per-frame stacks and counters, and the
 * outermost EndFrame draws the queued overlays.
 */
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.Extensions;
using Quadavel.Packages.Vibe.Player.Services;
using Silk.NET.OpenGL;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

public sealed class SilkNetRenderContext : IRenderContext, IDisposable
{
    private static readonly IReadOnlyDictionary<string, object> EmptyUniforms = new Dictionary<string, object>();
    /// <summary>
    /// Pairs each vertex attribute flag with a shader attribute location and float component count.
    /// Tangent sits at location 6, matching the a_tangent binding made in UseShader.
    /// </summary>
    private static readonly (VertexAttributes Attr, uint Location, int N)[] AttribDefs =
    [
        (VertexAttributes.Position,     0, 3),
        (VertexAttributes.Normal,       1, 3),
        (VertexAttributes.TexCoord0,    2, 2),
        (VertexAttributes.Tangent,      6, 3),
        (VertexAttributes.Color0,       3, 4),
        (VertexAttributes.BoneIndices,  4, 4),
        (VertexAttributes.BoneWeights,  5, 4)
    ];

    /// <summary>
    /// Maps a vertex stride in floats to its interleaved attributes as (location, component count).
    /// For stride 8, position takes 3 floats at location 0, normal 3 at location 1 and texcoord 2
    /// at location 2. A stride with no entry here gets a buffer but no enabled attributes.
    /// </summary>
    private static readonly Dictionary<int, (uint Location, int N)[]> StrideLayouts = new()
    {
        [2] = [(0, 2)],
        [4] = [(0, 2), (2, 2)],
        [6] = [(0, 3), (1, 3)],
        [8] = [(0, 3), (1, 3), (2, 2)]
    };

    private readonly GL _gl;
    /// <summary>
    /// Every GL call that must happen in order is passed through this delegate. The dictionaries
    /// below are mostly written inside those closures, so with a deferred queue they lag behind the
    /// calls that requested the work.
    /// </summary>
    private readonly Action<Action> _enqueueAction;
    private readonly Action _countCulledDraw;
    private readonly Action? _onImGuiRequested;
    private Action<string>? _diagnosticLog;
    private readonly Dictionary<string, MeshEntry> _meshes = new();
    private readonly Dictionary<string, ShaderProgram> _programs = new();
    /// <summary>
    /// Shader ids whose last compile or link failed, mapped to the trimmed error text that
    /// UseShader hands back on later requests.
    /// </summary>
    private readonly Dictionary<string, string> _failedShaders = new();
    /// <summary>
    /// Sources of each successfully linked program, kept only to detect a later request that reuses
    /// the id with different source.
    /// </summary>
    private readonly Dictionary<string, (string Vert, string Frag)> _programSources = new();
    private readonly HashSet<string> _warnedStaleShaderIds = new();
    private readonly Dictionary<string, TextureEntry> _textures = new();
    private readonly Dictionary<string, FboEntry> _fbos = new();
    private readonly Dictionary<string, RenderbufferEntry> _renderbuffers = new();
    private readonly Dictionary<string, MsFboEntry> _msFbos = new();
    /// <summary>
    /// Saved GL state for each nested render-target bind. PopRenderTarget restores from it, so
    /// binds and unbinds must pair up.
    /// </summary>
    private readonly Stack<FboState> _fboStack = new();
    private readonly Stack<Matrix4x4> _modelStack = new();
    private readonly Stack<Matrix4x4> _transform2DStack = new();
    private readonly Stack<Matrix4x4> _viewStack = new();
    private readonly Stack<Matrix4x4> _projectionStack = new();
    private readonly Stack<string> _shaderStack = new();
    private readonly Stack<string> _skinnedShaderStack = new();
    private readonly Stack<int> _depthMaskStack = new();
    private readonly Stack<BlendMode> _blendStack = new();
    private readonly Stack<bool> _depthTestScopeStack = new();
    private readonly Stack<bool> _colorMaskStack = new();
    private readonly Stack<IReadOnlyDictionary<string, object>> _uniformStack = new();
    private readonly List<QueuedOverlayDraw> _overlayQueue = new();
    private readonly List<GCHandle> _pinnedFontData = new();
    /// <summary>
    /// Tie-breaker for overlays on the same layer. It is reset with the queue in FlushOverlayQueue,
    /// BeginFrame and Reset.
    /// </summary>
    private int _overlayEnqueueCounter;

    /// <summary>
    /// Depth of nested BeginFrame calls. Only the transition from 0 resets frame state, and only
    /// the return to 0 flushes overlays.
    /// </summary>
    private int _nestingCount;
    private int _imguiNestingCount;

    public event Action? ShaderCompileQueued;
    public event Action? ShaderCompileFinished;
    private bool _hasLoggedEs3Baseline;
    private bool _hasLoggedFloatFallback;
    private int _drawCalls;
    private int _triangles;
    private int _uniformUploads;
    private int _culledDraws;

    /// <summary>
    /// Viewport as last set through this class. It is tracked here rather than read from GL so
    /// PushRenderTarget can save it.
    /// </summary>
    private int _curX;
    private int _curY;
    private int _curW;
    private int _curH;

    /// <summary>
    /// Scissor rectangle and enable flag as last set through SetScissor or restored by
    /// PopRenderTarget.
    /// </summary>
    private int _scissorX;
    private int _scissorY;
    private int _scissorW;
    private int _scissorH;
    private bool _scissorEnabled;

    private bool _disposed;

    /// <summary>
    /// Without an enqueue delegate, every action runs immediately on the calling thread. The
    /// initial depth state (test on, Lequal) is queued like any other GL work, and the tracked
    /// viewport starts at 800x600 to match the default resolutions.
    /// </summary>
    public SilkNetRenderContext(GL gl, Action<Action>? enqueueAction = null, Action? onImGuiRequested = null)
    {
        _gl = gl;
        _enqueueAction = enqueueAction ?? (a => a());
        _countCulledDraw = () => _culledDraws++;
        _onImGuiRequested = onImGuiRequested;
        _curX = 0; _curY = 0; _curW = 800; _curH = 600;
        _enqueueAction(() =>
        {
            _gl.Enable(EnableCap.DepthTest);
            _gl.DepthFunc(DepthFunction.Lequal);
        });
    }
    public Vector2 FrameResolution { get; set; } = new(800, 600);

    public IReadOnlyDictionary<string, object> CurrentUniforms =>
        _uniformStack.Count > 0 ? _uniformStack.Peek() : EmptyUniforms;

    public Matrix4x4 CurrentModelMatrix =>
        _modelStack.Count > 0 ? _modelStack.Peek() : Matrix4x4.Identity;

    public Matrix4x4 CurrentView =>
        _viewStack.Count > 0 ? _viewStack.Peek() : Matrix4x4.Identity;

    public Matrix4x4 CurrentProjection =>
        _projectionStack.Count > 0 ? _projectionStack.Peek() : Matrix4x4.Identity;
    private Matrix4x4 LastView { set; get; } = Matrix4x4.Identity;
    private Matrix4x4 LastProjection { set; get; } = Matrix4x4.Identity;
    public Vector2 Resolution { set; get; } = new(800, 600);
    public float Time { set; get; } = 0f;
    public int RequestedMsaaSamples { set; get; } = 4;



    /// <summary>
    /// An id already present in the mesh dictionary is left as it is. The buffer, vertex layout and
    /// entry are created inside the queued action. Vertex count is whole vertices: 24 floats at
    /// stride 8 give 3, and any remainder floats are dropped by integer division.
    /// </summary>
    public void UploadMesh(string id, float[] vertices, int stride)
    {
        if (_meshes.ContainsKey(id)) return;
        _enqueueAction(() =>
        {
            uint vao = _gl.GenVertexArray();
            _gl.BindVertexArray(vao);

            uint vbo = _gl.GenBuffer();
            _gl.BindBuffer(BufferTargetARB.ArrayBuffer, vbo);
            _gl.BufferData<float>(BufferTargetARB.ArrayBuffer, vertices, BufferUsageARB.StaticDraw);

            // Floats are 4 bytes, so stride 8 becomes a 32-byte stride.
            var byteStride = (uint)(stride * 4);
            if (StrideLayouts.TryGetValue(stride, out var layout))
                EnableAttribs(layout, byteStride);

            // Unbinding the VAO before the array buffer keeps the attribute pointers recorded
            // against this VBO.
            _gl.BindVertexArray(0);
            _gl.BindBuffer(BufferTargetARB.ArrayBuffer, 0);

            _meshes[id] = new MeshEntry(vao, vbo, vertices.Length / stride, stride);
        });
    }

    /// <summary>
    /// Replaces the whole vertex buffer with DynamicDraw usage and recomputes the vertex count with
    /// the stride fixed at upload. An unknown id is skipped when the action runs.
    /// </summary>
    public void UpdateMesh(string id, float[] vertices)
    {
        _enqueueAction(() =>
        {
            if (!_meshes.TryGetValue(id, out var mesh)) return;

            _gl.BindBuffer(BufferTargetARB.ArrayBuffer, mesh.Vbo);
            _gl.BufferData<float>(BufferTargetARB.ArrayBuffer, vertices, BufferUsageARB.DynamicDraw);
            _gl.BindBuffer(BufferTargetARB.ArrayBuffer, 0);
            _meshes[id] = mesh with { VertexCount = vertices.Length / mesh.Stride };
        });
    }
    
    /// <summary>
    /// Offsets advance by each attribute's byte size. For stride 8 the offsets are 0, 12 and 24
    /// bytes inside a 32-byte vertex.
    /// </summary>
    private unsafe void EnableAttribs((uint Location, int N)[] layout, uint byteStride)
    {
        int offset = 0;
        foreach (var (location, n) in layout)
        {
            _gl.VertexAttribPointer(location, n, VertexAttribPointerType.Float, false, byteStride, (void*)offset);
            _gl.EnableVertexAttribArray(location);
            offset += n * 4;
        }
    }

    /// <summary>
    /// An id that already has a program is not recompiled; at most a one-time warning is logged if
    /// the source differs. A successful result is signalled as null both to the callback and as the
    /// return value.
    /// </summary>
    public string? UseShader(string id, string vertSrc, string fragSrc, Action<string?>? onCompiled = null)
    {
        if (_programs.ContainsKey(id))
        {
            WarnOnceIfSourceChanged(id, vertSrc, fragSrc);
            onCompiled?.Invoke(null);
            return null;
        }
        // A failed id is neither compiled nor logged again until DeleteShader clears it; the
        // callback gets the first failure's message.
        if (_failedShaders.TryGetValue(id, out var failure))
        {
            onCompiled?.Invoke(failure);
            return failure;
        }
        // Compile errors collect in this builder. With the immediate default queue the compile has
        // already run by the final return, so any errors come back directly. With a deferred queue
        // the builder is still empty there and null is returned, so the callback is the only
        // reliable result.
        var errors = new StringBuilder();
        ShaderCompileQueued?.Invoke();
        var userCallback = onCompiled;
        // Wraps the caller's callback so every path that finishes a queued compile, success or
        // failure, raises ShaderCompileFinished once before the caller hears the result.
        onCompiled = error =>
        {
            ShaderCompileFinished?.Invoke();
            userCallback?.Invoke(error);
        };
        _enqueueAction(() =>
        {
            if (ShaderCompiler.AppendDialectViolations(errors, vertSrc, fragSrc))
            {
                ReportShaderFailure(id, errors, onCompiled);
                return;
            }
            var vertexShader = ShaderCompiler.PrepareShaderSource(vertSrc);
            var fragmentShader = ShaderCompiler.PrepareShaderSource(fragSrc);

            uint program = _gl.CreateProgram();
            uint vs = ShaderCompiler.CompileShader(_gl, ShaderType.VertexShader, vertexShader, errors);
            uint fs = ShaderCompiler.CompileShader(_gl, ShaderType.FragmentShader, fragmentShader, errors);

            // Both stages are compiled before checking, so one message can carry the errors of the
            // vertex and the fragment shader together.
            if (errors.Length > 0)
            {
                ShaderCompiler.DeleteShaderObjects(_gl, program, vs, fs);
                ReportShaderFailure(id, errors, onCompiled);
                return;
            }

            _gl.AttachShader(program, vs);
            _gl.AttachShader(program, fs);
            // Locations are bound before linking so they match the stride layouts: position 0,
            // normal 1, texcoord 2. a_normal and a_glyph are both bound to location 1.
            _gl.BindAttribLocation(program, 0, "a_position");
            _gl.BindAttribLocation(program, 1, "a_normal");
            _gl.BindAttribLocation(program, 1, "a_glyph");
            _gl.BindAttribLocation(program, 2, "a_texCoord");
            _gl.BindAttribLocation(program, 4, "a_boneIndices");
            _gl.BindAttribLocation(program, 5, "a_boneWeights");
            _gl.BindAttribLocation(program, 6, "a_tangent");
            _gl.LinkProgram(program);

            _gl.GetProgram(program, GLEnum.LinkStatus, out var linked);
            if (linked == 0)
            {
                var log = ShaderCompiler.GetProgramInfoLog(_gl, program);
                // The link log is normalised with the version lines injected into each stage, so
                // that error positions can be related to the caller's source.
                errors.AppendLine(ShaderCompiler.NormalizeShaderInfoLog(
                    log,
                    vertexShader.InjectedVersionLine,
                    fragmentShader.InjectedVersionLine));
                ShaderCompiler.DeleteShaderObjects(_gl, program, vs, fs);
                ReportShaderFailure(id, errors, onCompiled);
                return;
            }

            _gl.DeleteShader(vs);
            _gl.DeleteShader(fs);
            _programs[id] = new ShaderProgram(_gl, program);
            // A success clears any earlier failure recorded for the id.
            _failedShaders.Remove(id);
            _programSources[id] = (vertSrc, fragSrc);
            onCompiled?.Invoke(null);
        });
        return errors.Length > 0 ? errors.ToString().TrimEnd() : null;
    }
    
    /// <summary>
    /// Stores the failure so later UseShader calls for the id return it without recompiling, logs
    /// it to the diagnostic sink (or the console before one is set), then reports it to the
    /// callback.
    /// </summary>
    private void ReportShaderFailure(string id, StringBuilder errors, Action<string?>? onCompiled)
    {
        var message = errors.ToString().TrimEnd();
        _failedShaders[id] = message;
        (_diagnosticLog ?? Console.WriteLine)($"[Vibe.GL] Shader '{id}' failed to compile:\r\n{message}");
        onCompiled?.Invoke(message);
    }

    /// <summary>
    /// Warns at most once per id until DeleteShader or Reset clears the record. Identical source,
    /// or an id with no recorded source, produces no message.
    /// </summary>
    private void WarnOnceIfSourceChanged(string id, string vertSrc, string fragSrc)
    {
        if (!_programSources.TryGetValue(id, out var previous)) return;
        if (previous.Vert == vertSrc && previous.Frag == fragSrc) return;
        if (!_warnedStaleShaderIds.Add(id)) return;
        (_diagnosticLog ?? Console.WriteLine)(
            $"[Vibe.GL] Shader '{id}' was requested with different source but already exists; the new source is ignored. Call DeleteShader(id) first or use a new id (e.g. include a source hash).");
    }

    public void DrawMesh(string meshId, string shaderId, IReadOnlyDictionary<string, object> uniforms)
        => DrawMeshRange(meshId, shaderId, uniforms, 0, null, PrimitiveType.Triangles);

    /// <summary>
    /// Sorts by layer, then by enqueue order within a layer. Each overlay is drawn with its own
    /// blend mode and depth testing off, and both are popped again so state from before the flush
    /// is restored.
    /// </summary>
    private void FlushOverlayQueue()
    {
        if (_overlayQueue.Count == 0) return;

        _overlayQueue.Sort((a, b) =>
        {
            if (a.Layer != b.Layer) return a.Layer.CompareTo(b.Layer);
            return a.Order.CompareTo(b.Order);
        });

        foreach (var overlay in _overlayQueue)
        {
            if (overlay.TextureId != null) BindTextureUnit(overlay.TextureId, 0);
            PushBlendMode(overlay.BlendMode);
            PushDepthTest(false);
            DrawMesh(overlay.MeshId, overlay.ShaderId, overlay.Uniforms);
            PopDepthTest();
            PopBlendMode();
        }
        _overlayQueue.Clear();
        _overlayEnqueueCounter = 0;
    }

    private void DrawMeshRange(string meshId, string shaderId,
        IReadOnlyDictionary<string, object> uniforms, int indexOffset, int? indexCount, PrimitiveType primitiveType)
    {
        // The uniforms and the three matrices are copied now, so later pushes, pops or changes to
        // the caller's dictionary do not alter a draw that runs later from the queue.
        IReadOnlyDictionary<string, object> capturedUniforms = uniforms.ToDictionary(kv => kv.Key, kv => kv.Value);
        var model = CurrentModelMatrix;
        var view  = CurrentView;
        var proj  = CurrentProjection;
        _enqueueAction(() =>
        {
            // A mesh or program that does not exist yet, or failed to compile, makes the draw do
            // nothing, and it is not counted.
            if (!_meshes.TryGetValue(meshId, out var mesh)) return;
            if (!_programs.TryGetValue(shaderId, out var program)) return;

            using (OperatorDiagnostics.Section("uniforms"))
                BindProgramUniforms(program, capturedUniforms, model, view, proj);
            // Non-indexed meshes always draw all their vertices. Indexed meshes use the requested
            // count, or all indices when none is given.
            var count = mesh.Ebo == 0 ? mesh.VertexCount : (indexCount ?? mesh.IndexCount);
            using (OperatorDiagnostics.Section("draw call"))
                IssueDrawCall(mesh, indexOffset, count, primitiveType);
            _drawCalls++;
            // Triangle statistics assume a triangle list: 36 vertices count as 12 triangles. Other
            // primitive types add nothing.
            if (primitiveType == PrimitiveType.Triangles) _triangles += count / 3;
        });
    }

    /// <summary>
    /// The current model, view and projection matrices are only uploaded when the caller's uniforms
    /// do not name them, so an explicit u_viewMatrix, for example, wins over the view stack.
    /// </summary>
    private void BindProgramUniforms(ShaderProgram program, IReadOnlyDictionary<string, object> uniforms,
        Matrix4x4 model, Matrix4x4 view, Matrix4x4 proj)
    {
        _gl.UseProgram(program.Id);

        if (!uniforms.ContainsKey("u_modelMatrix")) SetUniform(program, "u_modelMatrix", model);
        if (!uniforms.ContainsKey("u_viewMatrix")) SetUniform(program, "u_viewMatrix", view);
        if (!uniforms.ContainsKey("u_projMatrix")) SetUniform(program, "u_projMatrix", proj);

        foreach (var (name, value) in uniforms)
            SetUniform(program, name, value);
    }

    private void SetUniform(ShaderProgram program, string name, object value)
    {
        // Only uploads that the program reports as made are counted in the statistics.
        if (program.SetUniform(name, value)) _uniformUploads++;
    }

    private unsafe void IssueDrawCall(MeshEntry mesh, int indexOffset, int elementCount, PrimitiveType primitiveType)
    {
        _gl.BindVertexArray(mesh.Vao);
        if (mesh.Ebo != 0)
            _gl.DrawElements(primitiveType, (uint)elementCount, DrawElementsType.UnsignedInt, (void*)(indexOffset * 4));
        else
            _gl.DrawArrays(primitiveType, 0, (uint)elementCount);
        // The VAO and the program are unbound after each draw, so the next draw binds its own
        // state from scratch.
        _gl.BindVertexArray(0);
        _gl.UseProgram(0);
    }

    /// <summary>
    /// Each Pop method below ignores a pop on an empty stack, and the current value then falls back
    /// to identity or the empty set.
    /// </summary>
    public void PopTransform()
    {
        if (_modelStack.Count <= 0) return;
        _modelStack.Pop();
    }

    public void PopTransform2D()
    {
        if (_transform2DStack.Count <= 0) return;
        _transform2DStack.Pop();
    }

    public void PopProjection()
    {
        if (_projectionStack.Count <= 0) return;
        _projectionStack.Pop();
    }

    public void PopView()
    {
        if (_viewStack.Count <= 0) return;
        _viewStack.Pop();
    }

    /// <summary>
    /// The plain and skinned shader stacks are popped together, one entry from each that has any.
    /// </summary>
    public void PopShader()
    {
        if (_shaderStack.Count > 0) _shaderStack.Pop();
        if (_skinnedShaderStack.Count > 0) _skinnedShaderStack.Pop();
    }

    /// <summary>
    /// Each pushed level holds the full merged set: it copies the current level and overlays the
    /// new values. Pushing {b:3} over {a:1,b:2} stores {a:1,b:3}, and popping restores {a:1,b:2}.
    /// </summary>
    public void PushUniforms(IReadOnlyDictionary<string, object> uniforms)
    {
        var merged = CurrentUniforms.ToDictionary(kv => kv.Key, kv => kv.Value);
        foreach (var (name, value) in uniforms) merged[name] = value;
        _uniformStack.Push(merged);
    }

    public void PopUniforms()
    {
        if (_uniformStack.Count > 0) _uniformStack.Pop();
    }

    /// <summary>
    /// Only the outermost call clears the transform, shader, uniform and blend stacks, the overlay
    /// queue, the ImGui nesting count and the per-frame statistics.
    /// </summary>
    public void BeginFrame()
    {
        if (_nestingCount++ == 0)
        {
            _modelStack.Clear();
            _transform2DStack.Clear();
            _viewStack.Clear();
            _projectionStack.Clear();
            _shaderStack.Clear();
            _skinnedShaderStack.Clear();
            _uniformStack.Clear();
            _blendStack.Clear();
            _overlayQueue.Clear();
            _overlayEnqueueCounter = 0;
            _imguiNestingCount = 0;
            _drawCalls = 0;
            _triangles = 0;
            _uniformUploads = 0;
            _culledDraws = 0;
            LastView = Matrix4x4.Identity;
            LastProjection = Matrix4x4.Identity;
        }
    }

    /// <summary>
    /// Overlays are drawn only when the outermost frame ends, after everything drawn inside the
    /// nested frames.
    /// </summary>
    public void EndFrame()
    {
        if (--_nestingCount == 0) FlushOverlayQueue();
    }
    /// <summary>
    /// A texture with the same size and requested format is kept as it is. Otherwise the old
    /// texture and every framebuffer that uses it as a colour attachment are deleted before new
    /// storage is made. New render targets start as Linear and ClampToEdge, with depth formats
    /// forced to Nearest at creation.
    /// </summary>
    public void CreateTexture(string id, int width, int height,
        RenderTargetFormat format = RenderTargetFormat.Rgba8)
    {
        _enqueueAction(() =>
        {
            if (_textures.TryGetValue(id, out var existing))
            {
                if (existing.Width == width && existing.Height == height &&
                    existing.RequestedFormat == format)
                    return;

                _gl.DeleteTexture(existing.Id);
                _textures.Remove(id);
                foreach (var fboId in _fbos.Where(kv => kv.Value.TextureIds.Contains(id)).Select(kv => kv.Key).ToArray())
                {
                    _gl.DeleteFramebuffer(_fbos[fboId].Id);
                    _fbos.Remove(fboId);
                }
            }

            var storageFormat = ResolveTextureStorageFormat(format);
            var texture = CreateRenderTargetTextureCore(width, height, storageFormat);
            _textures[id] = new TextureEntry(texture, width, height,
                TextureFilter.Linear, TextureWrap.ClampToEdge,
                format, storageFormat);
        });
    }

    public void DeleteTexture(string id)
    {
        // The entry is removed at once, so later lookups miss it before the queued GL deletion
        // runs. Framebuffers that use the texture as a colour or depth attachment are deleted with
        // it.
        if (!_textures.Remove(id, out var entry)) return;
        _enqueueAction(() =>
        {
            _gl.DeleteTexture(entry.Id);
            foreach (var fboId in
                     _fbos.Where(kv => kv.Value.TextureIds.Contains(id) || kv.Value.DepthTextureId == id)
                         .Select(kv => kv.Key).ToArray())
            {
                _gl.DeleteFramebuffer(_fbos[fboId].Id);
                _fbos.Remove(fboId);
            }
        });
    }

    public void BindFramebuffer(string fboId, string textureId, DepthMode depthMode)
        => BindFramebuffer(fboId, [textureId], depthMode);

    /// <summary>
    /// The render target state is pushed before the framebuffer is built, so a failure can pop it
    /// and leave GL state as it was. A missing texture, or textures of differing sizes, make the
    /// call do nothing and push nothing; the caller's UnbindFramebuffer then pops whatever lies
    /// beneath.
    /// </summary>
    public void BindFramebuffer(string fboId, IReadOnlyList<string> textureIds, DepthMode depthMode)
    {
        _enqueueAction(() =>
        {
            var textures = ResolveFramebufferAttachments(textureIds);
            if (textures.Length == 0) return;

            var width = textures[0].Width;
            var height = textures[0].Height;

            PushRenderTarget(depthMode);

            // A cached framebuffer is reused only when its attachment list matches in order:
            // ["a","b"] against ["b","a"] rebuilds it.
            if (!_fbos.TryGetValue(fboId, out var existing) ||
                !existing.TextureIds.SequenceEqual(textureIds))
            {
                if (_fbos.TryGetValue(fboId, out existing))
                {
                    _gl.DeleteFramebuffer(existing.Id);
                    _fbos.Remove(fboId);
                }

                var fbo = _gl.GenFramebuffer();
                _gl.BindFramebuffer(FramebufferTarget.Framebuffer, fbo);
                AttachColorTargets(textures);
                // fbo is passed by reference because the float fallback may replace it with a new
                // framebuffer.
                if (!EnsureFramebufferCompleteCore(textureIds, textures, ref fbo))
                {
                    PopRenderTarget();
                    _gl.DeleteFramebuffer(fbo);
                    return;
                }

                _fbos[fboId] = new FboEntry(fbo, textureIds.ToArray());
            }
            else
            {
                _gl.BindFramebuffer(FramebufferTarget.Framebuffer, existing.Id);
            }

            EnterRenderTarget(width, height);
        });
    }

    public void UnbindFramebuffer() => _enqueueAction(PopRenderTarget);

    /// <summary>
    /// The bound draw framebuffer and the depth write and depth test flags are read from GL.
    /// Viewport and scissor come from the fields this class tracks. Only DepthMode.Off changes
    /// depth state here; other modes inherit what was already set.
    /// </summary>
    private void PushRenderTarget(DepthMode depthMode)
    {
        _gl.GetInteger(GetPName.DrawFramebufferBinding, out var fboId);
        _gl.GetInteger(GetPName.DepthWritemask, out var depthMask);
        _gl.GetBoolean(GetPName.DepthTest, out var depthTest);
        _fboStack.Push(new FboState((uint)fboId,
            _curX, _curY, _curW, _curH,
            _scissorEnabled, _scissorX, _scissorY, _scissorW, _scissorH,
            depthMask, depthTest));
        if (depthMode == DepthMode.Off)
        {
            _gl.Disable(EnableCap.DepthTest);
            _gl.DepthMask(false);
        }
    }

    /// <summary>
    /// The viewport covers the whole target, scissoring is switched off, and Resolution follows the
    /// target size until PopRenderTarget restores it.
    /// </summary>
    private void EnterRenderTarget(int width, int height)
    {
        _curX = 0; _curY = 0; _curW = width; _curH = height;
        _gl.Viewport(0, 0, (uint)width, (uint)height);
        _gl.Disable(EnableCap.ScissorTest);
        _scissorEnabled = false;
        Resolution = new Vector2(width, height);
    }

    /// <summary>
    /// Restores everything PushRenderTarget saved. An empty stack makes it do nothing. The saved
    /// framebuffer is rebound to both read and draw targets.
    /// </summary>
    private void PopRenderTarget()
    {
        if (!_fboStack.TryPop(out var state)) return;
        _gl.BindFramebuffer(FramebufferTarget.Framebuffer, state.FboId);
        _curX = state.X; _curY = state.Y; _curW = state.W; _curH = state.H;
        _gl.Viewport(_curX, _curY, (uint)_curW, (uint)_curH);
        Resolution = new Vector2(_curW, _curH);
        _scissorEnabled = state.ScissorEnabled;
        _scissorX = state.ScissorX;
        _scissorY = state.ScissorY;
        _scissorW = state.ScissorW;
        _scissorH = state.ScissorH;
        if (_scissorEnabled)
        {
            _gl.Scissor(_scissorX, _scissorY, (uint)_scissorW, (uint)_scissorH);
            _gl.Enable(EnableCap.ScissorTest);
        }
        else
        {
            _gl.Disable(EnableCap.ScissorTest);
        }

        _gl.DepthMask(state.DepthMask != 0);
        if (state.DepthTest)
        {
            _gl.Enable(EnableCap.DepthTest);
        }
        else
        {
            _gl.Disable(EnableCap.DepthTest);
        }
    }

    /// <summary>
    /// Filter and wrap are applied from the stored entry on every bind, which is how
    /// SetTextureParameters takes effect. Unbinding any sampler object from the unit keeps those
    /// texture parameters in force. Depth textures are always sampled with Nearest.
    /// </summary>
    public unsafe void BindTextureUnit(string textureId, int unit)
    {
        _enqueueAction(() =>
        {
            if (!_textures.TryGetValue(textureId, out var tex)) return;
            _gl.ActiveTexture(TextureUnit.Texture0 + unit);
            _gl.BindTexture(TextureTarget.Texture2D, tex.Id);
            _gl.BindSampler((uint)unit, 0);
            int filter = ToGlFilter(ResolveFilter(tex.ActualFormat, tex.Filter));
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
            int wrap = tex.Wrap switch
            {
                TextureWrap.Repeat => (int)TextureWrapMode.Repeat,
                TextureWrap.MirroredRepeat => (int)TextureWrapMode.MirroredRepeat,
                TextureWrap.ClampToEdge => (int)TextureWrapMode.ClampToEdge,
                TextureWrap.ClampToBorder => (int)TextureWrapMode.ClampToBorder,
                TextureWrap.MirroredClampToEdge => (int)GLEnum.MirrorClampToEdge,
                _ => (int)TextureWrapMode.ClampToEdge
            };
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, wrap);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, wrap);
            if (tex.Wrap == TextureWrap.ClampToBorder)
            {
                float* borderColor = stackalloc float[4];
                _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureBorderColor, borderColor);
            }
        });
    }

    public void UploadTexture(string id, byte[] rgbaPixels, int width, int height, Action<uint>? onUploaded = null)
    {
        _enqueueAction(() =>
        {
            // Storage is reused with TexSubImage2D only for an RGBA8 texture of the same size.
            // Otherwise the texture is recreated and TexImage2D allocates new storage.
            var reuseTexture = _textures.TryGetValue(id, out var existing) &&
                               existing.ActualFormat == RenderTargetFormat.Rgba8 &&
                               existing.Width == width && existing.Height == height;
            var texture = reuseTexture ? existing.Id : RecreateUploadedTexture(id);

            _gl.BindTexture(TextureTarget.Texture2D, texture);
            UploadRgbaPixels(rgbaPixels, width, height, reuseTexture);
            _gl.GenerateMipmap(TextureTarget.Texture2D);
            _gl.BindTexture(TextureTarget.Texture2D, 0);
            // The stored entry always returns to Linear and ClampToEdge, replacing any earlier
            // SetTextureParameters values for this id.
            _textures[id] = new TextureEntry(texture, width, height, TextureFilter.Linear, TextureWrap.ClampToEdge,
                RenderTargetFormat.Rgba8, RenderTargetFormat.Rgba8);
            onUploaded?.Invoke(texture);
        });
    }

    /// <summary>
    /// Deletes any texture already stored under the id and leaves a fresh texture bound, which the
    /// caller relies on for the upload that follows.
    /// </summary>
    private uint RecreateUploadedTexture(string id)
    {
        if (_textures.Remove(id, out var existing))
            _gl.DeleteTexture(existing.Id);

        uint texture = _gl.GenTexture();
        _gl.BindTexture(TextureTarget.Texture2D, texture);
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

        return texture;
    }

    /// <summary>
    /// The array is pinned for the GL call and must hold width * height * 4 bytes: a 2x2 image
    /// needs 16.
    /// </summary>
    private unsafe void UploadRgbaPixels(byte[] rgbaPixels, int width, int height, bool replaceExisting)
    {
        fixed (byte* ptr = rgbaPixels)
        {
            if (replaceExisting)
                _gl.TexSubImage2D(TextureTarget.Texture2D, 0, 0, 0, (uint)width, (uint)height,
                    PixelFormat.Rgba, PixelType.UnsignedByte, ptr);
            else
                _gl.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat.Rgba, (uint)width, (uint)height,
                    0, PixelFormat.Rgba, PixelType.UnsignedByte, ptr);
        }
    }

    /// <summary>
    /// Reads the dictionary directly, so with a deferred queue a texture whose creation has not run
    /// yet reports false and 0x0.
    /// </summary>
    public bool TryGetTextureSize(string id, out int width, out int height)
    {
        if (_textures.TryGetValue(id, out var tex)) { width = tex.Width; height = tex.Height; return true; }
        width = 0; height = 0; return false;
    }

    /// <summary>
    /// Only the stored entry changes. GL sees the new filter and wrap on the next BindTextureUnit
    /// for this texture.
    /// </summary>
    public void SetTextureParameters(string id, TextureFilter filter, TextureWrap wrap)
    {
        _enqueueAction(() => {
            if (_textures.TryGetValue(id, out var tex))
                _textures[id] = tex with { Filter = filter, Wrap = wrap };
        });
    }

    public void PushBlendMode(BlendMode mode)
    {
        _blendStack.Push(mode);
        ApplyBlendMode(mode);
    }
    /// <summary>
    /// After popping, the mode now on top is reapplied, or blending is switched off when the stack
    /// is empty.
    /// </summary>
    public void PopBlendMode()
    {
        if (_blendStack.Count > 0) _blendStack.Pop();
        ApplyBlendMode(_blendStack.Count > 0 ? _blendStack.Peek() : BlendMode.None);
    }

    public void SetViewport(int x, int y, int width, int height)
    {
        // The tracked viewport is updated inside the queued action, so it stays in step with GL
        // order for PushRenderTarget.
        _enqueueAction(() => { _curX = x; _curY = y; _curW = width; _curH = height; _gl.Viewport(x, y, (uint)width, (uint)height); Resolution = new Vector2(width, height); });
    }
    public void SetViewport(int width, int height) => SetViewport(0, 0, width, height);

    /// <summary>
    /// Scissoring is enabled only when all four values are given; any null switches it off and
    /// leaves the stored rectangle unchanged.
    /// </summary>
    public void SetScissor(int? x, int? y, int? width, int? height)
    {
        _enqueueAction(() =>
        {
            if (x != null && y != null && width != null && height != null)
            {
                _scissorEnabled = true;
                _scissorX = x.Value;
                _scissorY = y.Value;
                _scissorW = width.Value;
                _scissorH = height.Value;
                _gl.Enable(EnableCap.ScissorTest);
                _gl.Scissor(x.Value, y.Value, (uint)width.Value, (uint)height.Value);
            }
            else
            {
                _scissorEnabled = false;
                _gl.Disable(EnableCap.ScissorTest);
            }
        });
    }

    /// <summary>
    /// Only the first call does anything. It also installs the log as the sink for later shader and
    /// fallback messages, replacing the console.
    /// </summary>
    public void LogEs3Baseline(Action<string> log)
    {
        if (_hasLoggedEs3Baseline) return;
        _hasLoggedEs3Baseline = true;
        _diagnosticLog = log;
        _enqueueAction(() =>
        {
            var probes = new GlCapabilityProbes(_gl);
            var capabilities = probes.CaptureCapabilitiesCore();
            var es3Probe = probes.RunEs3ShaderProbeCore();
            log($"[Vibe.GL] GL_VERSION={capabilities.GlVersion}; GLSL={capabilities.GlslVersion}; MAX_DRAW_BUFFERS={capabilities.MaxDrawBuffers}; " +
                $"MAX_COLOR_ATTACHMENTS={capabilities.MaxColorAttachments}; MAX_TEXTURE_IMAGE_UNITS={capabilities.MaxTextureImageUnits}; " +
                $"MAX_COMBINED_TEXTURE_IMAGE_UNITS={capabilities.MaxCombinedTextureImageUnits}; " +
                $"MAX_VERTEX_UNIFORM_VECTORS={capabilities.MaxVertexUniformVectors} " +
                $"(skinning palette needs 320)");
            log($"[Vibe.GL] ES3 shader floor probe: {(es3Probe.Success ? "OK" : "FAIL")} " +
                $"(dialect={es3Probe.ShaderVersion}; strategy: ES 3.00 sources under #version 330 core). {es3Probe.Message}");
            var floatProbe = probes.RunFloatRenderTargetProbeCore(ResolveTextureStorageFormat(RenderTargetFormat.Rgba16F));
            log($"[Vibe.GL] Float render target probe: {(floatProbe.Supported ? "OK" : "FAIL")} " +
                $"(requested={floatProbe.RequestedFormat}; actual={floatProbe.ActualFormat}; fallback={(floatProbe.UsedFallback ? "YES" : "NO")}). {floatProbe.Message}");
        });
    }
    
    /// <summary>
    /// A recorded failure is always cleared, so the id can be compiled again. For a linked program,
    /// the stored source and stale-source warning are dropped at once and the GL program is deleted
    /// through the queue.
    /// </summary>
    public void DeleteShader(string id)
    {
        _failedShaders.Remove(id);
        if (!_programs.Remove(id, out var program)) return;
        _programSources.Remove(id);
        _warnedStaleShaderIds.Remove(id);
        _enqueueAction(() => _gl.DeleteProgram(program.Id));
    }

    /// <summary>
    /// The depth mask stack holds ints where nonzero means writes on. An empty stack restores
    /// writes on.
    /// </summary>
    public void PopDepthMask()
    {
        if (_depthMaskStack.Count > 0) _depthMaskStack.Pop();
        ApplyDepthMask(_depthMaskStack.Count <= 0 || _depthMaskStack.Peek() != 0);
    }

    /// <summary>
    /// An empty stack restores writing to all four colour channels.
    /// </summary>
    public void PopColorMask()
    {
        if (_colorMaskStack.Count > 0) _colorMaskStack.Pop();
        ApplyColorMask(_colorMaskStack.Count <= 0 || _colorMaskStack.Peek());
    }
    public void PushDepthTest(bool enabled)
    {
        _depthTestScopeStack.Push(enabled);
        ApplyDepthTest(enabled);
    }

    /// <summary>
    /// An empty stack restores depth testing on, matching the state set in the constructor.
    /// </summary>
    public void PopDepthTest()
    {
        if (_depthTestScopeStack.Count > 0) _depthTestScopeStack.Pop();
        ApplyDepthTest(_depthTestScopeStack.Count <= 0 || _depthTestScopeStack.Peek());
    }

    private void ApplyBlendMode(BlendMode mode)
    {
        _enqueueAction(() =>
        {
            // Opaque writes the source as it is, which is blending switched off.
            if (mode is BlendMode.None or BlendMode.Opaque)
                _gl.Disable(EnableCap.Blend);
            else
            {
                _gl.Enable(EnableCap.Blend);
                // Max uses the Max equation, for which GL ignores the blend factors. Every other
                // blending mode adds the weighted source and destination.
                _gl.BlendEquation(mode == BlendMode.Max ? BlendEquationModeEXT.Max : BlendEquationModeEXT.FuncAdd);
                switch (mode)
                {
                    case BlendMode.Max:
                        _gl.BlendFunc(BlendingFactor.One, BlendingFactor.One);
                        break;
                    case BlendMode.Normal:
                        // Colour is blended by source alpha, while alpha accumulates as src +
                        // dst*(1-srcAlpha): a 0.5-alpha source over a 0.5-alpha destination gives
                        // 0.75.
                        _gl.BlendFuncSeparate(
                            BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha,
                            BlendingFactor.One, BlendingFactor.OneMinusSrcAlpha);
                        break;
                    case BlendMode.Additive:
                        _gl.BlendFunc(BlendingFactor.SrcAlpha, BlendingFactor.One);
                        break;
                    case BlendMode.Multiply:
                        _gl.BlendFunc(BlendingFactor.DstColor, BlendingFactor.Zero);
                        break;
                    case BlendMode.Subtractive:
                        _gl.BlendFunc(BlendingFactor.Zero, BlendingFactor.OneMinusSrcColor);
                        break;
                }
            }
        });
    }

    private void ApplyDepthMask(bool enabled)
        => _enqueueAction(() => _gl.DepthMask(enabled));

    private void ApplyColorMask(bool enabled)
        => _enqueueAction(() => _gl.ColorMask(enabled, enabled, enabled, enabled));

    /// <summary>
    /// Enabling also resets the comparison to Lequal, the same function the constructor sets.
    /// </summary>
    private void ApplyDepthTest(bool enabled)
        => _enqueueAction(() =>
        {
            if (enabled)
            {
                _gl.Enable(EnableCap.DepthTest);
                _gl.DepthFunc(DepthFunction.Lequal);
            }
            else
            {
                _gl.Disable(EnableCap.DepthTest);
            }
        });
    /// <summary>
    /// Only render targets that asked for and hold Rgba16F trigger the fallback. They are recreated
    /// as Rgba8 under the same ids, attached to a new framebuffer, and checked again.
    /// </summary>
    private bool EnsureFramebufferCompleteCore(IReadOnlyList<string> textureIds, TextureEntry[] textures, ref uint fbo)
    {
        var fboStatus = _gl.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
        if (fboStatus == GLEnum.FramebufferComplete) return true;

        var floatTargetIds = textureIds.Zip(textures)
            .Where(pair => pair.Second.RequestedFormat == RenderTargetFormat.Rgba16F &&
                           pair.Second.ActualFormat == RenderTargetFormat.Rgba16F)
            .Select(pair => pair.First)
            .ToArray();

        if (floatTargetIds.Length > 0)
        {
            // Logged at most once for the lifetime of this context, however many framebuffers fall
            // back.
            LogFloatFallback($"[Vibe.GL] Float render target(s) '{string.Join(", ", floatTargetIds)}' produced an incomplete framebuffer. Falling back to RGBA8.");
            _gl.DeleteFramebuffer(fbo);
            for (int i = 0; i < textures.Length; i++)
            {
                var existing = textures[i];
                if (existing.RequestedFormat == RenderTargetFormat.Rgba16F &&
                    existing.ActualFormat == RenderTargetFormat.Rgba16F)
                {
                    textures[i] = RecreateTextureCore(textureIds[i], existing, RenderTargetFormat.Rgba8);
                }
            }

            fbo = _gl.GenFramebuffer();
            _gl.BindFramebuffer(FramebufferTarget.Framebuffer, fbo);
            AttachColorTargets(textures);
        }

        // No other cause of an incomplete framebuffer is retried. On false, the caller pops the
        // render target it pushed and deletes the framebuffer.
        return _gl.CheckFramebufferStatus(FramebufferTarget.Framebuffer) == GLEnum.FramebufferComplete;
    }

    private unsafe uint CreateRenderTargetTextureCore(int width, int height, RenderTargetFormat format)
    {
        uint texture = _gl.GenTexture();
        _gl.BindTexture(TextureTarget.Texture2D, texture);

        var (internalFormat, pixelFormat, pixelType) = GetTextureStorageParameters(format);
        // Passing null allocates storage without initial contents.
        _gl.TexImage2D(TextureTarget.Texture2D, 0, internalFormat,
            (uint)width, (uint)height, 0, pixelFormat, pixelType, null);

        var textureFilter = ResolveFilter(format, TextureFilter.Linear);
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, ToGlFilter(textureFilter));
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, ToGlFilter(textureFilter));
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
        _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

        _gl.BindTexture(TextureTarget.Texture2D, 0);
        return texture;
    }

    /// <summary>
    /// The requested format is kept while the actual format records what storage now holds, so
    /// later checks can see the fallback. The dictionary entry is replaced too.
    /// </summary>
    private TextureEntry RecreateTextureCore(string id, TextureEntry existing, RenderTargetFormat actualFormat)
    {
        _gl.DeleteTexture(existing.Id);
        uint texture = CreateRenderTargetTextureCore(existing.Width, existing.Height, actualFormat);
        var recreated = existing with
        {
            Id = texture,
            ActualFormat = actualFormat
        };
        _textures[id] = recreated;
        return recreated;
    }

    private RenderTargetFormat ResolveTextureStorageFormat(RenderTargetFormat requestedFormat)
    {
        if (requestedFormat != RenderTargetFormat.Rgba16F) return requestedFormat;

        return RenderTargetFormat.Rgba16F;
    }

    /// <summary>
    /// Returns an empty array for an empty list, a missing id, or any texture whose size differs
    /// from the first; callers treat empty as "do nothing".
    /// </summary>
    private TextureEntry[] ResolveFramebufferAttachments(IReadOnlyList<string> textureIds)
    {
        if (textureIds.Count == 0) return Array.Empty<TextureEntry>();

        var textures = new TextureEntry[textureIds.Count];
        for (int i = 0; i < textureIds.Count; i++)
        {
            if (!_textures.TryGetValue(textureIds[i], out var texture))
                return Array.Empty<TextureEntry>();

            if (i > 0 && (texture.Width != textures[0].Width || texture.Height != textures[0].Height))
                return Array.Empty<TextureEntry>();

            textures[i] = texture;
        }

        return textures;
    }

    /// <summary>
    /// The texture at index i goes to colour attachment i, and all attachments are listed as draw
    /// buffers so a fragment shader can write each one.
    /// </summary>
    private void AttachColorTargets(IReadOnlyList<TextureEntry> textures)
    {
        var drawBuffers = new DrawBufferMode[textures.Count];
        for (int i = 0; i < textures.Count; i++)
        {
            _gl.FramebufferTexture2D(FramebufferTarget.Framebuffer,
                FramebufferAttachment.ColorAttachment0 + i, TextureTarget.Texture2D, textures[i].Id, 0);
            drawBuffers[i] = DrawBufferMode.ColorAttachment0 + i;
        }

        _gl.DrawBuffers(drawBuffers);
    }

    private void LogFloatFallback(string message)
    {
        if (_hasLoggedFloatFallback) return;
        _hasLoggedFloatFallback = true;
        (_diagnosticLog ?? Console.WriteLine)(message);
    }

    /// <summary>
    /// Rgba16F uses half floats and DepthF32 a 32-bit float depth component. Every other format
    /// falls back to 8-bit RGBA storage.
    /// </summary>
    internal static (InternalFormat InternalFormat, PixelFormat PixelFormat, PixelType PixelType)
        GetTextureStorageParameters(RenderTargetFormat format) => format switch
        {
            RenderTargetFormat.Rgba16F => (InternalFormat.Rgba16f, PixelFormat.Rgba, PixelType.HalfFloat),
            RenderTargetFormat.DepthF32 => (InternalFormat.DepthComponent32f, PixelFormat.DepthComponent, PixelType.Float),
            _ => (InternalFormat.Rgba8, PixelFormat.Rgba, PixelType.UnsignedByte)
        };

    private static TextureFilter ResolveFilter(RenderTargetFormat format, TextureFilter requested)
        => format == RenderTargetFormat.DepthF32 ? TextureFilter.Nearest : requested;

    private static int ToGlFilter(TextureFilter filter) => filter switch
    {
        TextureFilter.Linear => (int)TextureMinFilter.Linear,
        _ => (int)TextureMinFilter.Nearest,
    };
    
    /// <summary>
    /// Ebo 0 marks a non-indexed mesh drawn with DrawArrays. IndexCount applies only when Ebo is
    /// set.
    /// </summary>
    private readonly record struct MeshEntry(uint Vao, uint Vbo, int VertexCount, int Stride, uint InstanceVbo = 0, int InstanceStride = 0, uint Ebo = 0, int IndexCount = 0);
    private readonly record struct TextureEntry(uint Id, int Width, int Height,
        TextureFilter Filter, TextureWrap Wrap,
        RenderTargetFormat RequestedFormat, RenderTargetFormat ActualFormat);
    private readonly record struct FboEntry(uint Id, string[] TextureIds, string? DepthTextureId = null);
    private readonly record struct RenderbufferEntry(uint Id, int Width, int Height, int Samples, RenderTargetFormat Format);
    private readonly record struct MsFboEntry(uint Id, string ColorRenderbufferId, string DepthRenderbufferId);
    /// <summary>
    /// DepthMask holds the raw GL integer read back from the depth write mask, where nonzero means
    /// writes were on.
    /// </summary>
    private readonly record struct FboState(uint FboId, int X, int Y, int W, int H,
        bool ScissorEnabled, int ScissorX, int ScissorY, int ScissorW, int ScissorH,
        int DepthMask, bool DepthTest);
    private readonly record struct QueuedOverlayDraw(int Layer, int Order, string MeshId, string ShaderId, string? TextureId, BlendMode BlendMode, Dictionary<string, object> Uniforms);

    /// <summary>
    /// The handle stays pinned in _pinnedFontData until Dispose, because the atlas reads the font
    /// bytes from that address without owning them.
    /// </summary>
    public unsafe void AddImGuiFont(byte[] ttfBytes, float size, Action<ImFontPtr> onAdded)
    {
        _enqueueAction(() =>
        {
            var handle = GCHandle.Alloc(ttfBytes, GCHandleType.Pinned);
            _pinnedFontData.Add(handle);
            var ptr = handle.AddrOfPinnedObject();
            // The atlas must not free the pinned managed array.
            var config = ImFontConfig.CreateDefaultInstance();
            config.FontDataOwnedByAtlas = 0;
            var font = ImGui.GetIO().Fonts.AddFontFromMemoryTTF(ptr, ttfBytes.Length, size, &config);
            onAdded(font);
        });
    }

    /// <summary>
    /// Only the outermost ImGuiBegin fires the callback. BeginFrame resets the nesting count to
    /// zero.
    /// </summary>
    public void ImGuiBegin()
    {
        if (_imguiNestingCount++ == 0)
            _onImGuiRequested?.Invoke();
    }

    public void ImGuiEnd() => _imguiNestingCount--;

    /// <summary>
    /// Clears the colour and depth buffers of the bound framebuffer, not stencil.
    /// </summary>
    public void Clear(Vector4 color)
        => _enqueueAction(() =>
        {
            _gl.ClearColor(color.X, color.Y, color.Z, color.W);
            _gl.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
        });

    /// <summary>
    /// GL objects are deleted directly rather than through the queue, so this must run where GL
    /// calls are valid. After Dispose it does nothing.
    /// </summary>
    public void Reset()
    {
        if (_disposed) return;

        foreach (var (_, mesh) in _meshes)
        {
            _gl.DeleteVertexArray(mesh.Vao);
            _gl.DeleteBuffer(mesh.Vbo);
            if (mesh.Ebo != 0) _gl.DeleteBuffer(mesh.Ebo);
        }
        _meshes.Clear();

        foreach (var (_, prog) in _programs) _gl.DeleteProgram(prog.Id);
        _programs.Clear();
        _programSources.Clear();
        _warnedStaleShaderIds.Clear();

        foreach (var (_, tex) in _textures) _gl.DeleteTexture(tex.Id);
        _textures.Clear();

        foreach (var (_, fbo) in _fbos) _gl.DeleteFramebuffer(fbo.Id);
        _fbos.Clear();

        foreach (var (_, msFbo) in _msFbos) _gl.DeleteFramebuffer(msFbo.Id);
        _msFbos.Clear();

        foreach (var (_, rb) in _renderbuffers) _gl.DeleteRenderbuffer(rb.Id);
        _renderbuffers.Clear();

        _fboStack.Clear();
        _modelStack.Clear();
        _transform2DStack.Clear();
        _viewStack.Clear();
        _projectionStack.Clear();
        _shaderStack.Clear();
        _skinnedShaderStack.Clear();
        _depthMaskStack.Clear();
        _depthTestScopeStack.Clear();
        _colorMaskStack.Clear();
        _blendStack.Clear();
        _uniformStack.Clear();
        _overlayQueue.Clear();
        _overlayEnqueueCounter = 0;
        LastView = Matrix4x4.Identity;
        LastProjection = Matrix4x4.Identity;
    }

    /// <summary>
    /// Resource counts reflect the dictionaries now. Draw, triangle, upload and culled counts cover
    /// the frame since the last outermost BeginFrame.
    /// </summary>
    public RenderContextStats GetStats()
        => new(_meshes.Count, _programs.Count, _textures.Count, _fbos.Count,
            _drawCalls, _triangles, _uniformUploads, _culledDraws);

    /// <summary>
    /// Reset runs before _disposed is set so its deletions still happen. A second Dispose finds
    /// nothing left to free.
    /// </summary>
    public void Dispose()
    {
        Reset();
        foreach (var handle in _pinnedFontData) handle.Free();
        _pinnedFontData.Clear();
        _disposed = true;
    }
}
