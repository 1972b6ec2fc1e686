/*
 * Connects Dear ImGui to a Silk.NET window: keyboard and mouse events from the view are fed into
 * an ImGui context that the controller owns, and each frame's draw data is drawn with a small
 * OpenGL shader, a vertex buffer, an index buffer and a VAO. Each frame runs Update first, which
 * pushes display size, delta time and queued characters and then calls NewFrame. The caller's UI
 * code runs next, then Render, which ends the frame, serves texture requests, draws the main and
 * secondary viewports and applies the mouse cursor. Secondary viewports go through native
 * callbacks, registered in the constructor, that forward to ImGuiViewportWindow instances.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.InteropServices;
using Quadavel.Meta;
using Quadavel.OpenGL;
using Silk.NET.Input;
using Silk.NET.Maths;
using Silk.NET.OpenGL;
using Silk.NET.Windowing;

namespace Quadavel.ImGuiOpenGL;

/// Manages and renders an ImGui implementation using Silk.NET.OpenGL
public sealed partial class ImGuiController : IDisposable
{
    #region Fields
    /// <summary>
    /// Null when the input context has no keyboard; every keyboard subscription and unsubscription
    /// checks for this.
    /// </summary>
    private readonly IKeyboard? _keyboard;
    /// <summary>
    /// Null when the input context has no mouse. Mouse events are also filtered against this
    /// instance, so events from any other mouse are ignored.
    /// </summary>
    private readonly IMouse? _mouse;
    private readonly IView? _view;
    private readonly IInputContext _input;
    private readonly nint _resetRenderStateCallbackPtr;
    private readonly Silk.NET.Core.Contexts.IGLContext? _mainGlContext;
    private readonly bool _isGlfwBackend;
    private readonly Silk.NET.Core.RawImage? _viewportIcon;
    /// <summary>
    /// Zero when the view has no Win32 handle. It is passed on to each new viewport window.
    /// </summary>
    private readonly nint _mainWindowHwnd;

    // The API's needed to manage viewports
    private readonly ViewportAction _platformCreateWindow;
    private readonly ViewportAction _platformDestroyWindow;
    private readonly ViewportAction _platformShowWindow;
    private readonly ViewportVec2Action _platformSetWindowPos;
    private readonly ViewportVec2Func _platformGetWindowPos;
    private readonly ViewportVec2Action _platformSetWindowSize;
    private readonly ViewportVec2Func _platformGetWindowSize;
    private readonly ViewportAction _platformSetWindowFocus;
    private readonly ViewportBoolFunc _platformGetWindowFocus;
    private readonly ViewportBoolFunc _platformGetWindowMinimized;
    private readonly ViewportTitleAction _platformSetWindowTitle;
    private readonly ViewportRenderAction _rendererRenderWindow;
    private readonly ViewportRenderAction _platformSwapBuffers;

    /// <summary>
    /// Gates every multi-viewport step: UpdatePlatformWindows, secondary viewport rendering, cursor
    /// propagation and DestroyPlatformWindows on dispose.
    /// </summary>
    private bool _viewportsEnabled;

    private GL _gl;
    private Quadavel.OpenGL.Device _device;
    private Quadavel.OpenGL.Shader? _shader;

    /// <summary>
    /// Shader uniform and attribute locations, looked up once in CreateDeviceObjects and reused by
    /// SetupRenderState on every draw.
    /// </summary>
    private int _attribLocationProjMtx;
    private int _attribLocationTex;
    private int _attribLocationVtxPos;
    private int _attribLocationVtxUv;
    private int _attribLocationVtxColor;

    /// <summary>
    /// Created in CreateDeviceObjects. Each command list refills the two buffers in RenderDrawData,
    /// and Dispose deletes them along with the VAO.
    /// </summary>
    private uint _vboHandle;
    private uint _elementsHandle;
    private uint _vertexArrayObject;

    /// <summary>
    /// Logical window size from the last Resize. It becomes ImGui's DisplaySize and the divisor for
    /// the framebuffer scale.
    /// </summary>
    private int _windowWidth;
    private int _windowHeight;
    private Vector2D<int> _framebufferSize;

    /// <summary>
    /// Filled on first use of Io. The constructor calls MakeCurrent before that first use, so the
    /// cached pointer belongs to this controller's context.
    /// </summary>
    private ImGuiIOPtr? _io;
    /// <summary>
    /// True between NewFrame and the ImGui.Render that closes the frame. BeginFrame, Update and
    /// Render use it so that NewFrame and Render stay paired.
    /// </summary>
    private bool _inFrame;
    private bool _uiSnapshotsEnabled;
    private bool _disposed;

    /// <summary>
    /// Maps native draw callback pointers to managed delegates, so each pointer is wrapped only
    /// once and the delegate stays reachable while it is cached.
    /// </summary>
    private readonly Dictionary<nint, ImDrawCallback> _cbCache;
    private readonly ImDrawCallback _resetRenderStateCallback;
    /// <summary>
    /// Characters from KeyChar events wait here until the next Update, which hands them to ImGui in
    /// arrival order.
    /// </summary>
    private readonly Queue<char> _pressedChars;

    /// <summary>
    /// Lazily caches the IO pointer for the current context. SyncKeyboardInputWithImGui calls
    /// ImGui.GetIO directly instead.
    /// </summary>
    private ImGuiIOPtr Io => _io ??= ImGui.GetIO();
    #endregion

    #region Public
    /// <summary>
    /// Native ImGui context handle. MakeCurrent selects it, and Dispose shuts it down.
    /// </summary>
    public nint Context { get; private set; }

    /// <summary>
    /// Replaced just before each ImGui.Render when snapshots are enabled; otherwise left null.
    /// </summary>
    public UiFrameSnapshot? UiSnapshot { get; private set; }

    /// <summary>
    /// Raised before a secondary viewport's window is disposed, so handlers can still reach it.
    /// </summary>
    public event Action<ImGuiViewportPtr>? ViewportDestroying;
    #endregion

    /// <summary>
    /// Makes an ImGui context, leaves it current and feeds it the view's size and the input
    /// context's first keyboard and mouse. GL must be current on the view's context. With
    /// uiSnapshots, UiSnapshot holds each rendered frame's windows and items.
    /// </summary>
    public unsafe ImGuiController(GL gl, IView view, IInputContext input, bool uiSnapshots = false)
    {
        _gl = gl;
        _view = view;
        _input = input;
        // FirstOrDefault yields null when no device exists, and that is what the null checks
        // further down handle.
        _keyboard = input.Keyboards.FirstOrDefault();
        _mouse = input.Mice.FirstOrDefault();
        _mainGlContext = view.GLContext;
        // The windowing stand-in runs on GLFW.
        _isGlfwBackend = true;
        _mainWindowHwnd = view.Native?.Win32?.Hwnd ?? 0;
        _uiSnapshotsEnabled = uiSnapshots;
        _pressedChars = new Queue<char>();
        // Re-applies this controller's render state using the current draw data. It runs when a
        // draw command carries this delegate's pointer as its callback.
        _resetRenderStateCallback = (_, _) => SetupRenderState(ImGui.GetDrawData());
        _resetRenderStateCallbackPtr = Marshal.GetFunctionPointerForDelegate(_resetRenderStateCallback);
        // The reset callback is pre-registered under its own pointer, so RenderDrawData finds it
        // in the cache instead of wrapping the pointer again.
        _cbCache = new Dictionary<nint, ImDrawCallback> { [_resetRenderStateCallbackPtr] = _resetRenderStateCallback };
        _windowWidth = view.Size.X;
        _windowHeight = view.Size.Y;
        _framebufferSize = view.FramebufferSize;

        Context = ImGui.CreateContext();
        MakeCurrent();
        ImGuiIOPtr io = Io;
        // RendererHasVtxOffset allows DrawElementsBaseVertex with per-command vertex offsets.
        // RendererHasTextures tells ImGui that this backend creates and updates font and image
        // textures through UpdateTexture.
        io.BackendFlags |= ImGuiBackendFlags.RendererHasVtxOffset | ImGuiBackendFlags.RendererHasTextures;
        // A null IniFilename stops ImGui from loading or saving its settings file.
        io.IniFilename = null;
        io.BackendRendererName = "Quadavel.ImGuiOpenGL";
        ImGui.StyleColorsDark();

        // The delegates live in these fields for as long as native code holds their pointers.
        ImGuiPlatformIO* pio = ImGui.GetPlatformIO().NativePtr;
        pio->Platform_CreateWindow = Marshal.GetFunctionPointerForDelegate(_platformCreateWindow = CreateViewportWindow);
        pio->Platform_DestroyWindow = Marshal.GetFunctionPointerForDelegate(_platformDestroyWindow = DestroyViewportWindow);
        pio->Platform_ShowWindow = Marshal.GetFunctionPointerForDelegate(_platformShowWindow = ShowViewportWindow);
        pio->Platform_SetWindowPos = Marshal.GetFunctionPointerForDelegate(_platformSetWindowPos = SetViewportWindowPos);
        pio->Platform_GetWindowPos = Marshal.GetFunctionPointerForDelegate(_platformGetWindowPos = GetViewportWindowPos);
        pio->Platform_SetWindowSize = Marshal.GetFunctionPointerForDelegate(_platformSetWindowSize = SetViewportWindowSize);
        pio->Platform_GetWindowSize = Marshal.GetFunctionPointerForDelegate(_platformGetWindowSize = GetViewportWindowSize);
        pio->Platform_SetWindowFocus = Marshal.GetFunctionPointerForDelegate(_platformSetWindowFocus = SetViewportWindowFocus);
        pio->Platform_GetWindowFocus = Marshal.GetFunctionPointerForDelegate(_platformGetWindowFocus = GetViewportWindowFocus);
        pio->Platform_GetWindowMinimized = Marshal.GetFunctionPointerForDelegate(_platformGetWindowMinimized = GetViewportWindowMinimized);
        pio->Platform_SetWindowTitle = Marshal.GetFunctionPointerForDelegate(_platformSetWindowTitle = SetViewportWindowTitle);
        pio->Renderer_RenderWindow = Marshal.GetFunctionPointerForDelegate(_rendererRenderWindow = RenderViewportWindow);
        pio->Platform_SwapBuffers = Marshal.GetFunctionPointerForDelegate(_platformSwapBuffers = SwapViewportWindowBuffers);

        // Resize only updates the size fields; the new size reaches ImGui on the next Update.
        view.Resize += WindowResized;
        if (_keyboard is not null)
        {
            _keyboard.KeyChar += OnKeyChar;
            _keyboard.KeyDown += OnKeyDown;
            _keyboard.KeyUp += OnKeyUp;
        }

        if (_mouse is not null)
        {
            _mouse.MouseMove += OnMouseMoved;
            _mouse.MouseDown += OnMouseDown;
            _mouse.MouseUp += OnMouseUp;
            _mouse.Scroll += OnMouseScroll;
        }

        // GL objects are created last, so the shader and buffers exist before the first Render.
        CreateDeviceObjects();
    }

    #region Public Methods
    /// Tears down the ImGui context owned by this controller and releases
    /// its native resources. Safe to call multiple times — subsequent calls
    /// are no-ops. The controller instance must not be used after Dispose.
    public void Dispose()
    {
        // Re-entrancy guard.
        if (_disposed) return;
        // Set before any teardown, so a second call returns at once even if the first call threw
        // partway through.
        _disposed = true;

        // Remembered so that the finally block can put back whichever context was current when
        // Dispose was called.
        nint prevCtx = ImGui.GetCurrentContext();

        // Every ImGui call below has to address this controller's context, not whichever one
        // happened to be current.
        MakeCurrent();

        try
        {
            if (_view is not null)
            {
                _view.Resize -= WindowResized;
            }

            if (_keyboard is not null)
            {
                _keyboard.KeyChar -= OnKeyChar;
                _keyboard.KeyDown -= OnKeyDown;
                _keyboard.KeyUp -= OnKeyUp;
            }

            if (_mouse is not null)
            {
                _mouse.MouseMove -= OnMouseMoved;
                _mouse.MouseDown -= OnMouseDown;
                _mouse.MouseUp -= OnMouseUp;
                _mouse.Scroll -= OnMouseScroll;
            }

            // GL objects are deleted on the assumption that the GL context that created them is
            // current.
            _gl.DeleteBuffer(_vboHandle);
            _gl.DeleteBuffer(_elementsHandle);
            _gl.DeleteVertexArray(_vertexArrayObject);

            _shader?.Dispose();

            // Monitors are cleared and the textures freed before Shutdown, while the platform IO
            // and the texture list can still be reached.
            ClearMonitors();
            foreach (ImTextureDataPtr tex in ImGui.GetPlatformIO().Textures)
            {
                // Only textures with a reference count of exactly one are destroyed here.
                if (tex.RefCount == 1)
                {
                    DestroyTexture(in tex);
                }
            }

            if (_viewportsEnabled)
                ImGui.DestroyPlatformWindows();
            ImGui.Shutdown();
        }
        finally
        {
            // If the user was sitting inside a different ImGui context
            // (multiple controllers rendering into the same window), put
            // that back. Otherwise leave the "no current context" state
            // ImGui.Shutdown produced.
            if (prevCtx != Context)
            {
                // When prevCtx was this controller's own context, it is gone after Shutdown, so
                // nothing is restored.
                ImGui.SetCurrentContext(prevCtx);
            }
        }
    }

    /// Starts a new Dear ImGui frame unless one is already in progress.
    public void BeginFrame()
    {
        // A second call in the same frame does nothing, so NewFrame is never called twice without
        // a Render between them.
        if (_inFrame) return;
        ImGui.NewFrame();
        _inFrame = true;
    }

    public void MakeCurrent()
    {
        ImGui.SetCurrentContext(Context);
    }

    #region Update / Render

    /// <summary>
    /// Updates ImGui input and IO configuration state.
    /// </summary>
    public void Update(float deltaSeconds)
    {
        // A frame left open (Render not called) is closed here with ImGui.Render so that NewFrame
        // can start a fresh one; that frame's draw data is not drawn.
        if (_inFrame)
        {
            CaptureUiSnapshot();
            ImGui.Render();
            if (_viewportsEnabled)
                ImGui.UpdatePlatformWindows();
        }

        // Size, delta time and queued characters must reach IO before NewFrame so the new frame
        // uses them.
        SetPerFrameImGuiData(deltaSeconds);
        SyncKeyboardInputWithImGui();

        _inFrame = true;
        ImGui.NewFrame();
        // Snapshot capture starts right after NewFrame, so it covers everything the UI submits
        // during this frame.
        if (_uiSnapshotsEnabled) UiSnapshotCapture.Begin();
    }

    /// Renders the ImGui draw list to the window. Does NOT swap buffers; the
    /// caller handles presentation.
    public void Render()
    {
        if (_inFrame)
        {
            // Cleared first, so a later Update does not close this frame a second time.
            _inFrame = false;
            // The snapshot is taken before ImGui.Render finalises the frame.
            CaptureUiSnapshot();
            ImGui.Render();
            RenderDrawData(ImGui.GetDrawData());
            RenderSecondaryViewports();
        }

        // Runs even when no frame was open. It uses the cursor ImGui chose for the frame just
        // rendered.
        UpdateImGuiMouseState();
    }
    #endregion
    #endregion

    #region Private

    private void CaptureUiSnapshot()
    {
        if (_uiSnapshotsEnabled) UiSnapshot = UiSnapshotCapture.Capture();
    }

    private void RenderSecondaryViewports()
    {
        // Without viewports, only the main window is drawn.
        if (!_viewportsEnabled)
            return;

        ImGui.UpdatePlatformWindows();
        // RenderPlatformWindowsDefault calls RenderViewportWindow and SwapViewportWindowBuffers
        // for each secondary viewport, and each makes its own window's context current.
        ImGui.RenderPlatformWindowsDefault();
        // Brings back the main window's context, which the secondary viewports replaced.
        _mainGlContext?.MakeCurrent();
    }

    /// <summary>
    /// Serves one ImGui texture request: create and upload on WantCreate, upload changed rectangles
    /// on WantUpdates, delete on WantDestroy. The current 2D texture binding is saved and restored.
    /// </summary>
    private unsafe void UpdateTexture(in ImTextureDataPtr tex)
    {
        if (tex.Status == ImTextureStatus.WantCreate)
        {
            Debug.Assert(tex.TexID == 0u && tex.BackendUserData == IntPtr.Zero);
            Debug.Assert(tex.Format == ImTextureFormat.RGBA32);
            // Whole texture, RGBA32 with four bytes per pixel, rows packed tightly at Width
            // pixels.
            nint pixels = tex.GetPixels();

            _gl.GetInteger(GLEnum.TextureBinding2D, out int lastTexture);

            _gl.GenTextures(1, out uint texID);
            _gl.BindTexture(TextureTarget.Texture2D, texID);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)GLEnum.Linear);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)GLEnum.Linear);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)GLEnum.ClampToEdge);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)GLEnum.ClampToEdge);
            // An unpack row length of 0 tells GL that rows are exactly Width pixels long, matching
            // the packed full-image buffer.
            _gl.PixelStore(PixelStoreParameter.UnpackRowLength, 0);
            _gl.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat.Rgba, (uint)tex.Width, (uint)tex.Height, 0, PixelFormat.Rgba, PixelType.UnsignedByte, pixels.ToPointer());

            // The GL name becomes ImGui's texture ID, and that ID is what RenderDrawData binds for
            // each draw command.
            tex.SetTexID(texID);
            tex.SetStatus(ImTextureStatus.Ok);

            _gl.BindTexture(TextureTarget.Texture2D, (uint)lastTexture);
        }
        else if (tex.Status == ImTextureStatus.WantUpdates)
        {
            _gl.GetInteger(GLEnum.TextureBinding2D, out int lastTexture);
            _gl.BindTexture(TextureTarget.Texture2D, tex.TexID);
            // Each update rectangle is read from the full-width pixel buffer. With Width 512 and a
            // rectangle at (10,20) of 30x5, GL reads 30 pixels from each of 5 rows, stepping 512
            // pixels per row from GetPixelsAt(10,20).
            _gl.PixelStore(PixelStoreParameter.UnpackRowLength, tex.Width);

            foreach (ImTextureRectPtr r in tex.Updates)
            {
                nint pixels = tex.GetPixelsAt(r.X, r.Y);
                _gl.TexSubImage2D(GLEnum.Texture2D, 0, r.X, r.Y, (uint)r.W, (uint)r.H, PixelFormat.Rgba, PixelType.UnsignedByte, pixels.ToPointer());
            }

            // Reset to 0 so that later uploads, including the WantCreate path, read tightly packed
            // rows.
            _gl.PixelStore(PixelStoreParameter.UnpackRowLength, 0);
            tex.SetStatus(ImTextureStatus.Ok);
            _gl.BindTexture(TextureTarget.Texture2D, (uint)lastTexture);
        }
        else if (tex.Status == ImTextureStatus.WantDestroy && tex.UnusedFrames > 1)
        {
            DestroyTexture(in tex);
        }
    }

    /// <summary>
    /// Deletes the GL texture, then sets the ID to 0 and the status to Destroyed so that ImGui sees
    /// the backend's copy is gone.
    /// </summary>
    private void DestroyTexture(in ImTextureDataPtr tex)
    {
        _gl.DeleteTexture(tex.TexID);
        tex.SetTexID(0);
        tex.SetStatus(ImTextureStatus.Destroyed);
    }

    /// <summary>
    /// Display size and framebuffer scale come from the last Resize, e.g. a 1280x720 window with
    /// a 2560x1440 framebuffer gives a scale of 2.
    /// </summary>
    private void SetPerFrameImGuiData(float deltaSeconds)
    {
        ImGuiIOPtr io = Io;
        io.DisplaySize = new Quadavel.Common.Numerics.Vec2(_windowWidth, _windowHeight);
        // A zero width or height, as with a minimised window, leaves the previous scale in place
        // instead of dividing by zero.
        if (_windowWidth > 0 && _windowHeight > 0)
            io.DisplayFramebufferScale = new Quadavel.Common.Numerics.Vec2(
                (float)_framebufferSize.X / _windowWidth, (float)_framebufferSize.Y / _windowHeight);
        io.DeltaTime = deltaSeconds;
    }

    /// <summary>
    /// ImGui's cursor shape goes to the main window's mouse and to the secondary viewports.
    /// </summary>
    private void UpdateImGuiMouseState()
    {
        StandardCursor? stdCursor = GetStandardCursorOrDefaultFrom(ImGui.GetMouseCursor());
        // A null cursor, from ImGuiMouseCursor.None or an unmapped shape, leaves the main window's
        // cursor as it was; only secondary viewports hide it.
        if (_mouse is not null && stdCursor is { } std)
            _mouse.SetStandardCursor(std);
        ApplyCursorToSecondaryViewports(stdCursor);
    }

    /// <summary>
    /// Frees a monitor list that a platform backend filled with AllocHGlobal.
    /// </summary>
    private unsafe void ClearMonitors()
    {
        ImGuiPlatformIO* pio = ImGui.GetPlatformIO().NativePtr;
        ImVectorNative.Clear(ref pio->Monitors.Size, ref pio->Monitors.Capacity, ref pio->Monitors.Data);
    }

    /// <summary>
    /// Blending on, culling, depth and stencil off, scissor on, and an orthographic projection
    /// over the draw data's display rectangle.
    /// </summary>
    private unsafe void SetupRenderState(ImDrawDataPtr drawData)
    {
        ImDrawData* data = drawData.NativePtr;
        _gl.Enable(EnableCap.Blend);
        _gl.BlendEquation(BlendEquationModeEXT.FuncAdd);
        _gl.BlendFuncSeparate(BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha, BlendingFactor.One, BlendingFactor.OneMinusSrcAlpha);
        _gl.Disable(EnableCap.CullFace);
        _gl.Disable(EnableCap.DepthTest);
        _gl.Disable(EnableCap.StencilTest);
        _gl.Enable(EnableCap.ScissorTest);
        // The viewport is in framebuffer pixels: a 1280x720 display at scale 2 gives 2560x1440.
        _gl.Viewport(0, 0, (uint)(data->DisplaySize.X * data->FramebufferScale.X), (uint)(data->DisplaySize.Y * data->FramebufferScale.Y));

        // For display position (0,0) and size 1280x720: x from 0 to 1280 maps to -1 to 1, and y=0
        // maps to +1 (top) and y=720 to -1. So the matrix flips ImGui's downward y into GL's
        // upward y.
        float l = data->DisplayPos.X, r = l + data->DisplaySize.X, t = data->DisplayPos.Y, b = t + data->DisplaySize.Y;
        // Column-major, uploaded without transpose, so the translation sits in the last four
        // floats.
        ReadOnlySpan<float> projection =
        [
            2 / (r - l), 0, 0, 0,
            0, 2 / (t - b), 0, 0,
            0, 0, -1, 0,
            (r + l) / (l - r), (t + b) / (b - t), 0, 1,
        ];
        _shader!.Use();
        // The sampler reads texture unit 0, the unit made active below, where RenderDrawData binds
        // each command's texture.
        _gl.Uniform1(_attribLocationTex, 0);
        _gl.UniformMatrix4(_attribLocationProjMtx, 1, false, projection);
        _gl.ActiveTexture(TextureUnit.Texture0);

        _gl.BindVertexArray(_vertexArrayObject);
        _gl.BindBuffer(BufferTargetARB.ArrayBuffer, _vboHandle);
        _gl.BindBuffer(BufferTargetARB.ElementArrayBuffer, _elementsHandle);
        _gl.EnableVertexAttribArray((uint)_attribLocationVtxPos);
        _gl.EnableVertexAttribArray((uint)_attribLocationVtxUv);
        _gl.EnableVertexAttribArray((uint)_attribLocationVtxColor);
        // ImDrawVert holds the position (2 floats) at byte 0, the UV (2 floats) at byte 8 and the
        // packed RGBA colour at byte 16. The colour's four bytes are normalised from 0–255 to 0–1.
        uint stride = (uint)sizeof(ImDrawVert);
        _gl.VertexAttribPointer((uint)_attribLocationVtxPos, 2, VertexAttribPointerType.Float, false, stride, (void*)0);
        _gl.VertexAttribPointer((uint)_attribLocationVtxUv, 2, VertexAttribPointerType.Float, false, stride, (void*)8);
        _gl.VertexAttribPointer((uint)_attribLocationVtxColor, 4, VertexAttribPointerType.UnsignedByte, true, stride, (void*)16);
    }

    /// <summary>
    /// Serves the texture requests, then draws every command list with its clip rectangles as
    /// scissor boxes. The GL state it changes is put back afterwards.
    /// </summary>
    private unsafe void RenderDrawData(ImDrawDataPtr drawData)
    {
        ImDrawData* data = drawData.NativePtr;
        int fbWidth = (int)(data->DisplaySize.X * data->FramebufferScale.X);
        int fbHeight = (int)(data->DisplaySize.Y * data->FramebufferScale.Y);
        // A zero or negative size, as with a minimised window, skips both texture requests and
        // drawing.
        if (fbWidth <= 0 || fbHeight <= 0)
            return;

        // Texture requests are served before the GL state is saved, and UpdateTexture restores its
        // own binding.
        if (data->Textures != null)
            foreach (ImTextureDataPtr tex in drawData.Textures)
                if (tex.Status != ImTextureStatus.Ok)
                    UpdateTexture(in tex);

        // The element array binding is not saved separately because it is part of the VAO state
        // restored below.
        _gl.GetInteger(GLEnum.ActiveTexture, out int lastActiveTexture);
        _gl.GetInteger(GLEnum.CurrentProgram, out int lastProgram);
        _gl.GetInteger(GLEnum.TextureBinding2D, out int lastTexture);
        _gl.GetInteger(GLEnum.ArrayBufferBinding, out int lastArrayBuffer);
        _gl.GetInteger(GLEnum.VertexArrayBinding, out int lastVertexArray);
        Span<int> lastViewport = stackalloc int[4];
        _gl.GetInteger(GLEnum.Viewport, lastViewport);
        _gl.GetInteger(GLEnum.BlendSrcRgb, out int lastBlendSrcRgb);
        _gl.GetInteger(GLEnum.BlendDstRgb, out int lastBlendDstRgb);
        _gl.GetInteger(GLEnum.BlendSrcAlpha, out int lastBlendSrcAlpha);
        _gl.GetInteger(GLEnum.BlendDstAlpha, out int lastBlendDstAlpha);
        _gl.GetInteger(GLEnum.BlendEquationRgb, out int lastBlendEquationRgb);
        _gl.GetInteger(GLEnum.BlendEquationAlpha, out int lastBlendEquationAlpha);
        EnableCap[] caps = [EnableCap.Blend, EnableCap.CullFace, EnableCap.DepthTest, EnableCap.StencilTest, EnableCap.ScissorTest];
        // Records the on/off state of the five capabilities that SetupRenderState changes, so each
        // can be restored exactly.
        bool[] lastEnabled = Array.ConvertAll(caps, cap => _gl.IsEnabled(cap));

        SetupRenderState(drawData);
        foreach (ImDrawListPtr cmdList in drawData.CmdLists)
        {
            ImDrawList* list = cmdList.NativePtr;
            // Each command list replaces the buffer contents completely, and its commands index
            // only into this upload.
            _gl.BufferData(BufferTargetARB.ArrayBuffer, (nuint)(list->VtxBuffer.Size * sizeof(ImDrawVert)), (void*)list->VtxBuffer.Data, BufferUsageARB.StreamDraw);
            _gl.BufferData(BufferTargetARB.ElementArrayBuffer, (nuint)(list->IdxBuffer.Size * sizeof(ushort)), (void*)list->IdxBuffer.Data, BufferUsageARB.StreamDraw);

            foreach (ImDrawCmdPtr cmdPtr in cmdList.CmdBuffer)
            {
                ImDrawCmd* cmd = cmdPtr.NativePtr;
                if (cmd->UserCallback != 0)
                {
                    // Unknown native pointers are wrapped once and cached. The pre-registered
                    // reset pointer resolves to SetupRenderState.
                    if (!_cbCache.TryGetValue(cmd->UserCallback, out ImDrawCallback? callback))
                        _cbCache[cmd->UserCallback] = callback = Marshal.GetDelegateForFunctionPointer<ImDrawCallback>(cmd->UserCallback);
                    callback(cmdList, cmdPtr);
                    // A callback command has no geometry of its own, so no draw is issued for it.
                    continue;
                }

                // Clip rectangles are in display coordinates; GL's scissor box counts from the
                // bottom of the framebuffer.
                Vector4 clip = *(Vector4*)&cmd->ClipRect;
                // Worked example: display position 0, scale 2, framebuffer height 1440, clip
                // (10,20,110,70). That gives x1=20, y1=40, x2=220, y2=140, and the scissor box is
                // (20, 1300, 200, 100).
                float x1 = (clip.X - data->DisplayPos.X) * data->FramebufferScale.X;
                float y1 = (clip.Y - data->DisplayPos.Y) * data->FramebufferScale.Y;
                float x2 = (clip.Z - data->DisplayPos.X) * data->FramebufferScale.X;
                float y2 = (clip.W - data->DisplayPos.Y) * data->FramebufferScale.Y;
                // An empty or inverted clip rectangle has nothing visible to draw.
                if (x2 <= x1 || y2 <= y1)
                    continue;
                _gl.Scissor((int)x1, (int)(fbHeight - y2), (uint)(x2 - x1), (uint)(y2 - y1));
                _gl.BindTexture(TextureTarget.Texture2D, cmdPtr.GetTexID());
                // IdxOffset is in indices, so it is converted to a byte offset into the 16-bit
                // index buffer. VtxOffset is added to every index as the base vertex.
                _gl.DrawElementsBaseVertex(PrimitiveType.Triangles, cmd->ElemCount, DrawElementsType.UnsignedShort, (void*)(cmd->IdxOffset * sizeof(ushort)), (int)cmd->VtxOffset);
            }
        }

        // Restores everything saved above, in the opposite order to how it was set up.
        _gl.UseProgram((uint)lastProgram);
        _gl.BindTexture(TextureTarget.Texture2D, (uint)lastTexture);
        _gl.ActiveTexture((TextureUnit)lastActiveTexture);
        _gl.BindVertexArray((uint)lastVertexArray);
        _gl.BindBuffer(BufferTargetARB.ArrayBuffer, (uint)lastArrayBuffer);
        _gl.BlendEquationSeparate((BlendEquationModeEXT)lastBlendEquationRgb, (BlendEquationModeEXT)lastBlendEquationAlpha);
        _gl.BlendFuncSeparate((BlendingFactor)lastBlendSrcRgb, (BlendingFactor)lastBlendDstRgb, (BlendingFactor)lastBlendSrcAlpha, (BlendingFactor)lastBlendDstAlpha);
        for (int i = 0; i < caps.Length; i++)
        {
            if (lastEnabled[i])
                _gl.Enable(caps[i]);
            else
                _gl.Disable(caps[i]);
        }
        _gl.Viewport(lastViewport[0], lastViewport[1], (uint)lastViewport[2], (uint)lastViewport[3]);
        Util.CheckGlError(_gl, "End of ImGui render");
    }

    private void SyncKeyboardInputWithImGui()
    {
        ImGuiIOPtr io = ImGui.GetIO();
        // Drains every character queued since the last frame.
        for (; ;)
        {
            if (!_pressedChars.TryDequeue(out char c))
            {
                break;
            }
            // Characters are passed as UTF-16 code units, so ImGui pairs up the two halves of a
            // surrogate pair.
            io.AddInputCharacterUTF16(c);
        }
    }

    private void ApplyCursorToSecondaryViewports(Silk.NET.Input.StandardCursor? stdCursor)
    {
        // Also skips the loop when viewports are off, so main-window-only setups touch no other
        // cursors.
        if (!_viewportsEnabled)
            return;

        foreach (ImGuiViewportPtr viewportPtr in ImGui.GetPlatformIO().Viewports)
        {
            // Viewports with no resolvable window, such as the main viewport, are skipped.
            Silk.NET.Input.IMouse? mouse = ImGuiViewportWindow.Resolve(viewportPtr)?.Mouse;
            if (mouse is null)
            {
                continue;
            }

            Silk.NET.Input.ICursor cursor = mouse.Cursor;
            if (stdCursor is { } std)
            {
                mouse.SetStandardCursor(std);
                cursor.CursorMode = CursorMode.Normal;
            }
            else
            {
                // ImGui asked for no cursor, or for a shape with no standard equivalent, so it is
                // hidden over this viewport.
                cursor.CursorMode = CursorMode.Hidden;
            }
        }
    }

    /// Creates the OpenGL Device Objects [Shader, VBO, VAO]
    private void CreateDeviceObjects()
    {
        // Backup GL state
        _gl.GetInteger(GLEnum.TextureBinding2D, out int lastTexture);
        // Saved before creation and restored afterwards, so the caller's bindings are unchanged
        // after construction.
        _gl.GetInteger(GLEnum.ArrayBufferBinding, out int lastArrayBuffer);
        _gl.GetInteger(GLEnum.VertexArrayBinding, out int lastVertexArray);

        _device = new Device(_gl);

        _shader = _device.CreateShader(
            /*VS:*/
            """
              #version 330
              precision highp float;
              layout (location = 0) in vec2 Position;
              layout (location = 1) in vec2 UV;
              layout (location = 2) in vec4 Color;
              uniform mat4 ProjMtx;
              out vec2 Frag_UV;
              out vec4 Frag_Color;
              void main()
              {
                  Frag_UV = UV;
                  Frag_Color = Color;
                  gl_Position = ProjMtx * vec4(Position.xy,0,1);
              }
              """,
            /*FS:*/
            """
              #version 330
              precision mediump float;
              in vec2 Frag_UV;
              in vec4 Frag_Color;
              uniform sampler2D Texture;
              layout (location = 0) out vec4 Out_Color;
              void main()
              {
                  Out_Color = Frag_Color * texture(Texture, Frag_UV.st);
              }
              """
        );

        // The names must match the GLSL sources above; SetupRenderState uses these locations for
        // every draw.
        _attribLocationTex = _shader.GetUniformLocation("Texture");
        _attribLocationProjMtx = _shader.GetUniformLocation("ProjMtx");
        _attribLocationVtxPos = _shader.GetAttribLocation("Position");
        _attribLocationVtxUv = _shader.GetAttribLocation("UV");
        _attribLocationVtxColor = _shader.GetAttribLocation("Color");

        _vboHandle = _gl.GenBuffer();
        _elementsHandle = _gl.GenBuffer();
        _vertexArrayObject = _gl.GenVertexArray();
        
        // Restore modified GL state
        _gl.BindTexture(TextureTarget.Texture2D, (uint)lastTexture);
        _gl.BindBuffer(BufferTargetARB.ArrayBuffer, (uint)lastArrayBuffer);
        _gl.BindVertexArray((uint)lastVertexArray);

        Util.CheckGlError(_gl, "End of ImGui setup");
    }

    private void OnKeyDown(IKeyboard kb, Key key, int scanCode)
    {
        // Keys with no ImGui equivalent map to None and are dropped.
        ImGuiKey imgui_key = Convert.ToImguiKeyOrNone(key);
        if (imgui_key != ImGuiKey.None)
        {
            Io.AddKeyEvent(imgui_key, true);
            // ImGui also needs the Mod_ keys set for shortcuts, so pressing either physical Shift,
            // Ctrl, Alt or Super updates the matching modifier as well.
            AddAnyModKeyEvents(kb, imgui_key);
        }
    }

    private void OnKeyUp(IKeyboard kb, Key key, int scanCode)
    {
        ImGuiKey imgui_key = Convert.ToImguiKeyOrNone(key);
        if (imgui_key != ImGuiKey.None)
        {
            Io.AddKeyEvent(imgui_key, false);
            AddAnyModKeyEvents(kb, imgui_key);
        }
    }
    /// A modifier stays set while the other key of its pair is still held.
    private void AddAnyModKeyEvents(IKeyboard kb, ImGuiKey key)
    {
        switch (key)
        {
            case ImGuiKey.LeftShift:
            case ImGuiKey.RightShift:
                // Worked example: with both Shift keys held, releasing the left one leaves
                // ModShift true because the right one still reads as pressed.
                Io.AddKeyEvent(ImGuiKey.ModShift, kb.IsKeyPressed(Key.ShiftLeft) || kb.IsKeyPressed(Key.ShiftRight));
                break;
            case ImGuiKey.LeftCtrl:
            case ImGuiKey.RightCtrl:
                Io.AddKeyEvent(ImGuiKey.ModCtrl, kb.IsKeyPressed(Key.ControlLeft) || kb.IsKeyPressed(Key.ControlRight));
                break;
            case ImGuiKey.RightAlt:
            case ImGuiKey.LeftAlt:
                Io.AddKeyEvent(ImGuiKey.ModAlt, kb.IsKeyPressed(Key.AltLeft) || kb.IsKeyPressed(Key.AltRight));
                break;
            case ImGuiKey.LeftSuper:
            case ImGuiKey.RightSuper:
                Io.AddKeyEvent(ImGuiKey.ModSuper, kb.IsKeyPressed(Key.SuperLeft) || kb.IsKeyPressed(Key.SuperRight));
                break;
        }
    }

    /// Handles specifically keyboard characters
    private void OnKeyChar(IKeyboard kb, char ch)
    {
        // Characters are only queued here; SyncKeyboardInputWithImGui hands them to ImGui in the
        // next Update, before NewFrame.
        _pressedChars.Enqueue(ch);
    }

    private void OnMouseMoved(IMouse mouse, System.Numerics.Vector2 vec)
    {
        if (mouse != _mouse)
        {
            return;
        }

        // With viewports on, ImGui works in screen coordinates, so window-relative positions are
        // offset by the window position: a window at (100,50) with the cursor at (10,10) reports
        // (110,60).
        if (Io.ConfigFlags.HasFlag(ImGuiConfigFlags.ViewportsEnable) && _view is Silk.NET.Windowing.IWindow glfwWindow)
            vec += new Vector2(glfwWindow.Position.X, glfwWindow.Position.Y);

        Io.AddMousePosEvent(vec.X, vec.Y);
    }

    private void OnMouseDown(IMouse mouse, MouseButton btn)
    {
        if (mouse != _mouse)
        {
            return;
        }

        // The Silk.NET MouseButton value is passed straight through as the ImGui button index;
        // ImGui has five buttons, so any button past them is dropped.
        if ((uint)btn < 5) Io.AddMouseButtonEvent((int)btn, true);
    }

    private void OnMouseUp(IMouse mouse, MouseButton btn)
    {
        if (mouse != _mouse)
        {
            return;
        }

        if ((uint)btn < 5) Io.AddMouseButtonEvent((int)btn, false);
    }

    private void OnMouseScroll(IMouse mouse, ScrollWheel wheel)
    {
        if (mouse != _mouse)
        {
            return;
        }

        // Horizontal and vertical wheel deltas are passed through unchanged.
        Io.AddMouseWheelEvent(wheel.X, wheel.Y);
    }

    /// Tracks the window and framebuffer size after the window is resized.
    private void WindowResized(Vector2D<int> size)
    {
        _windowWidth = size.X;
        _windowHeight = size.Y;

        // Resize gives the logical size only, so the framebuffer size is read from the view again;
        // on high-DPI displays the two can differ.
        if (_view != null)
            _framebufferSize = _view.FramebufferSize;
    }
    #endregion


    #region ImGui platform windows
    /// Creates a native platform window owned by ImGui's multi-viewport
    /// system, sharing the main GL context.
    private void CreateViewportWindow(ImGuiViewportPtr vp)
        => new ImGuiViewportWindow(vp, _mainGlContext, _isGlfwBackend, _viewportIcon, _mainWindowHwnd);

    /// Destroys an ImGui-owned viewport window and clears the back-reference
    /// slots on ImGuiViewport so the engine doesn't double-free them later.
    private void DestroyViewportWindow(ImGuiViewportPtr vp)
    {
        // Raised before disposal, so handlers still see a live window.
        ViewportDestroying?.Invoke(vp);

        ImGuiViewportWindow.Resolve(vp)?.Dispose();
        vp.PlatformUserData = IntPtr.Zero;
        vp.PlatformHandle = IntPtr.Zero;
    }

    private void ShowViewportWindow(ImGuiViewportPtr vp)
        => ImGuiViewportWindow.Resolve(vp)?.Show();

    private void SetViewportWindowPos(ImGuiViewportPtr vp, Quadavel.Common.Numerics.Vec2 pos)
        => ImGuiViewportWindow.Resolve(vp)?.SetPos(pos);

    /// <summary>
    /// Writes through the pointer ImGui supplies. A viewport without its own window reports the
    /// main window's position, or (0,0) when the view is not an IWindow.
    /// </summary>
    private unsafe void GetViewportWindowPos(ImGuiViewportPtr vp, Quadavel.Common.Numerics.Vec2* result)
        => *result = ImGuiViewportWindow.Resolve(vp)?.GetPos()
                     ?? (_view is Silk.NET.Windowing.IWindow main
                         ? new Quadavel.Common.Numerics.Vec2(main.Position.X, main.Position.Y)
                         : default);

    private void SetViewportWindowSize(ImGuiViewportPtr vp, Quadavel.Common.Numerics.Vec2 size)
        => ImGuiViewportWindow.Resolve(vp)?.SetSize(size);

    /// <summary>
    /// Viewports without their own window fall back to the main window size tracked by
    /// WindowResized.
    /// </summary>
    private unsafe void GetViewportWindowSize(ImGuiViewportPtr vp, Quadavel.Common.Numerics.Vec2* result)
        => *result = ImGuiViewportWindow.Resolve(vp)?.GetSize()
                     ?? new Quadavel.Common.Numerics.Vec2(_windowWidth, _windowHeight);

    private void SetViewportWindowFocus(ImGuiViewportPtr vp)
        => ImGuiViewportWindow.Resolve(vp)?.SetFocus();

    /// <summary>
    /// The native callback expects a byte, so the bool is converted; a viewport without a window
    /// reports not focused.
    /// </summary>
    private byte GetViewportWindowFocus(ImGuiViewportPtr vp)
        => BoolToByte(ImGuiViewportWindow.Resolve(vp)?.IsFocused ?? false);

    private byte GetViewportWindowMinimized(ImGuiViewportPtr vp)
        => BoolToByte(ImGuiViewportWindow.Resolve(vp)?.IsMinimized ?? false);

    private void SetViewportWindowTitle(ImGuiViewportPtr vp, nint titlePtr)
    {
        // A null title pointer becomes an empty title.
        string title = Convert.PtrToUtf8String(titlePtr) ?? string.Empty;
        ImGuiViewportWindow.Resolve(vp)?.SetTitle(title);
    }

    /// Renders ImGui's draw data into the secondary viewport's framebuffer.
    /// Clears the framebuffer first unless the viewport asked for a passthrough
    /// (NoRendererClear).
    private void RenderViewportWindow(ImGuiViewportPtr vp, nint renderArg)
    {
        ImGuiViewportWindow? viewport = ImGuiViewportWindow.Resolve(vp);
        if (viewport is null)
        {
            return;
        }

        // The viewport's own context must be current before clearing and drawing, because GL calls
        // act on the current context.
        viewport.MakeCurrent();
        if (!vp.Flags.HasFlag(ImGuiViewportFlags.NoRendererClear))
        {
            _gl.ClearColor(0, 0, 0, 1);
            _gl.Clear((uint)GLEnum.ColorBufferBit);
        }
        RenderDrawData(vp.DrawData);
    }

    private void SwapViewportWindowBuffers(ImGuiViewportPtr vp, nint renderArg)
    {
        ImGuiViewportWindow.Resolve(vp)?.SwapBuffers();
    }
    #endregion

    #region Cursor mapping
    /// <summary>
    /// Every ImGui cursor not listed, including None, maps to null. A null cursor hides secondary
    /// viewport cursors and leaves the main window cursor unchanged.
    /// </summary>
    private static StandardCursor? GetStandardCursorOrDefaultFrom(ImGuiMouseCursor cursor) =>
        cursor switch
        {
            ImGuiMouseCursor.Arrow => StandardCursor.Default,
            ImGuiMouseCursor.TextInput => StandardCursor.IBeam,
            ImGuiMouseCursor.ResizeAll => StandardCursor.ResizeAll,
            ImGuiMouseCursor.ResizeNS => StandardCursor.VResize,
            ImGuiMouseCursor.ResizeEW => StandardCursor.HResize,
            ImGuiMouseCursor.ResizeNESW => StandardCursor.NeswResize,
            ImGuiMouseCursor.ResizeNWSE => StandardCursor.NwseResize,
            ImGuiMouseCursor.Hand => StandardCursor.Hand,
            ImGuiMouseCursor.NotAllowed => StandardCursor.NotAllowed,
            _ => null
        };

    #endregion

    #region C# boilerplate
    /// <summary>
    /// Gives native callbacks their bool as 1 or 0.
    /// </summary>
    private static byte BoolToByte(bool value) => value ? (byte)1 : (byte)0;
    #endregion
}
