/*
 * Queries an OpenGL context for its version strings and a few limits, and runs two small test
 * renders against it. The float probe compiles two programs and draws a value above 1.0 into a 4×4
 * texture in the given format. It then samples that texture at a quarter of its value into an
 * 8-bit texture and reads one pixel back to see whether the value survived unclamped. The ES3
 * probe only compiles and links a trivial program. Both probes create their own GL objects and
 * delete them before returning, and the float probe resets the bindings, viewport and raster state
 * it changes.
 */
using System;
using Silk.NET.OpenGL;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

internal sealed class GlCapabilityProbes
{
    /// <summary>
    /// Every GL call in the class goes through this one instance.
    /// </summary>
    private readonly Silk.NET.OpenGL.GL _gl;

    public GlCapabilityProbes(Silk.NET.OpenGL.GL gl)
    {
        _gl = gl;
    }

    /// <summary>
    /// Reads the version and shading-language strings, using "unknown" where GetStringS returns
    /// null, then the five integer limits, in the order the snapshot's constructor takes them.
    /// </summary>
    internal CapabilitiesSnapshot CaptureCapabilitiesCore()
    {
        var version = _gl.GetStringS(StringName.Version) ?? "unknown";
        var glslVersion = _gl.GetStringS(StringName.ShadingLanguageVersion) ?? "unknown";
        _gl.GetInteger(GetPName.MaxDrawBuffers, out var maxDrawBuffers);
        _gl.GetInteger(GetPName.MaxColorAttachments, out var maxColorAttachments);
        _gl.GetInteger(GetPName.MaxTextureImageUnits, out var maxTextureImageUnits);
        _gl.GetInteger(GetPName.MaxCombinedTextureImageUnits, out var maxCombinedTextureImageUnits);
        _gl.GetInteger(GetPName.MaxVertexUniformVectors, out var maxVertexUniformVectors);
        return new CapabilitiesSnapshot(version, glslVersion, maxDrawBuffers, maxColorAttachments, maxTextureImageUnits, maxCombinedTextureImageUnits, maxVertexUniformVectors);
    }

    /// <summary>
    /// actualFormat is the format the caller's float target actually got. It chooses the probe
    /// texture's storage and is compared with Rgba16F to set UsedFallback. Every return, success or
    /// failure, reports both format names.
    /// </summary>
    internal unsafe FloatRenderTargetProbeResult RunFloatRenderTargetProbeCore(RenderTargetFormat actualFormat)
    {
        const RenderTargetFormat requestedFormat = RenderTargetFormat.Rgba16F;

        // The precision line reaches the compiler only when GL_ES is defined. The #version line
        // comes first so that each of the three sources starts with it.
        var precisionPreamble = "#version 330 core\n#ifdef GL_ES\nprecision mediump float;\n#endif\n";
        var writerVertexSource = new ShaderCompiler.PreparedShaderSource(precisionPreamble +
            "in vec2 a_position;\n" +
            "in vec2 a_texCoord;\n" +
            "out vec2 v_uv;\n" +
            "void main() {\n" +
            "    v_uv = a_texCoord;\n" +
            "    gl_Position = vec4(a_position, 0.0, 1.0);\n" +
            "}", false);
        // Writes red 2.0, above the 0 to 1 range an 8-bit target can hold, so a target that clamps
        // would lose it.
        var writerFragmentSource = new ShaderCompiler.PreparedShaderSource(precisionPreamble +
            "out vec4 fragColor;\n" +
            "void main() {\n" +
            "    fragColor = vec4(2.0, 0.5, 0.0, 1.0);\n" +
            "}", false);
        // Dividing by 4 brings the sample back into range: (2.0, 0.5, 0, 1) becomes (0.5, 0.125,
        // 0, 0.25), which the 8-bit target stores as about (128, 32, 0, 64).
        var downsampleFragmentSource = new ShaderCompiler.PreparedShaderSource(precisionPreamble +
            "uniform sampler2D u_tex;\n" +
            "in vec2 v_uv;\n" +
            "out vec4 fragColor;\n" +
            "void main() {\n" +
            "    fragColor = texture(u_tex, v_uv) / 4.0;\n" +
            "}", false);

        var log = new System.Text.StringBuilder();
        var writerProgram = _gl.CreateProgram();
        var downsampleProgram = _gl.CreateProgram();
        var writerVertexShader = ShaderCompiler.CompileShader(_gl, ShaderType.VertexShader, writerVertexSource, log);
        var writerFragmentShader = ShaderCompiler.CompileShader(_gl, ShaderType.FragmentShader, writerFragmentSource, log);
        // The downsample program reuses the writer's vertex source, so both programs share the
        // same attribute names and the v_uv output.
        var downsampleVertexShader = ShaderCompiler.CompileShader(_gl, ShaderType.VertexShader, writerVertexSource, log);
        var downsampleFragmentShader = ShaderCompiler.CompileShader(_gl, ShaderType.FragmentShader, downsampleFragmentSource, log);
        // CompileShader reports failures by appending to log, so any text here means at least one
        // of the four compiles failed. Both programs and all four shaders are then deleted before
        // returning.
        if (log.Length > 0)
        {
            ShaderCompiler.DeleteShaderObjects(_gl, writerProgram, writerVertexShader, writerFragmentShader);
            ShaderCompiler.DeleteShaderObjects(_gl, downsampleProgram, downsampleVertexShader, downsampleFragmentShader);
            return new FloatRenderTargetProbeResult(false, actualFormat != requestedFormat, requestedFormat.ToString(), actualFormat.ToString(), log.ToString().TrimEnd());
        }

        _gl.AttachShader(writerProgram, writerVertexShader);
        _gl.AttachShader(writerProgram, writerFragmentShader);
        // BindAttribLocation takes effect only at link time, so locations 0 and 2 must be bound
        // before LinkProgram. They match the VertexAttribPointer indices set up below.
        _gl.BindAttribLocation(writerProgram, 0, "a_position");
        _gl.BindAttribLocation(writerProgram, 2, "a_texCoord");
        _gl.LinkProgram(writerProgram);
        _gl.GetProgram(writerProgram, GLEnum.LinkStatus, out var writerLinked);
        if (writerLinked == 0)
        {
            var info = ShaderCompiler.GetProgramInfoLog(_gl, writerProgram);
            ShaderCompiler.DeleteShaderObjects(_gl, writerProgram, writerVertexShader, writerFragmentShader);
            ShaderCompiler.DeleteShaderObjects(_gl, downsampleProgram, downsampleVertexShader, downsampleFragmentShader);
            return new FloatRenderTargetProbeResult(false, actualFormat != requestedFormat, requestedFormat.ToString(), actualFormat.ToString(), "Link: " + info);
        }

        _gl.AttachShader(downsampleProgram, downsampleVertexShader);
        _gl.AttachShader(downsampleProgram, downsampleFragmentShader);
        _gl.BindAttribLocation(downsampleProgram, 0, "a_position");
        _gl.BindAttribLocation(downsampleProgram, 2, "a_texCoord");
        _gl.LinkProgram(downsampleProgram);
        _gl.GetProgram(downsampleProgram, GLEnum.LinkStatus, out var downsampleLinked);
        if (downsampleLinked == 0)
        {
            var info = ShaderCompiler.GetProgramInfoLog(_gl, downsampleProgram);
            ShaderCompiler.DeleteShaderObjects(_gl, writerProgram, writerVertexShader, writerFragmentShader);
            ShaderCompiler.DeleteShaderObjects(_gl, downsampleProgram, downsampleVertexShader, downsampleFragmentShader);
            return new FloatRenderTargetProbeResult(false, actualFormat != requestedFormat, requestedFormat.ToString(), actualFormat.ToString(), "Link: " + info);
        }

        // These shaders are attached to linked programs, so GL only flags them for deletion and
        // frees them when DeleteProgram runs in the finally block.
        _gl.DeleteShader(writerVertexShader);
        _gl.DeleteShader(writerFragmentShader);
        _gl.DeleteShader(downsampleVertexShader);
        _gl.DeleteShader(downsampleFragmentShader);

        var floatTexture = _gl.GenTexture();
        var floatFramebuffer = _gl.GenFramebuffer();
        var ldrTexture = _gl.GenTexture();
        var ldrFramebuffer = _gl.GenFramebuffer();
        var vao = _gl.GenVertexArray();
        var vbo = _gl.GenBuffer();

        // Holds the caller's viewport (x, y, width, height) so the finally block can put it back.
        var viewport = stackalloc int[4];
        var pixels = new byte[4];
        // Two triangles covering clip space, with each vertex stored as x, y, u, v. The stride is
        // 16 bytes and the texcoord starts at byte 8.
        var vertexData = new[]
        {
            -1f, -1f, 0f, 0f,
             1f, -1f, 1f, 0f,
             1f,  1f, 1f, 1f,
            -1f, -1f, 0f, 0f,
             1f,  1f, 1f, 1f,
            -1f,  1f, 0f, 1f
        };

        // Every return below, including the incomplete-framebuffer ones, passes through finally,
        // which deletes the two textures, two framebuffers, vertex array, buffer and both
        // programs.
        try
        {
            _gl.GetInteger(GetPName.Viewport, viewport);

            _gl.BindVertexArray(vao);
            _gl.BindBuffer(BufferTargetARB.ArrayBuffer, vbo);
            _gl.BufferData(BufferTargetARB.ArrayBuffer, new ReadOnlySpan<float>(vertexData), BufferUsageARB.StaticDraw);
            _gl.VertexAttribPointer(0, 2, VertexAttribPointerType.Float, false, 4 * sizeof(float), (void*)0);
            _gl.EnableVertexAttribArray(0);
            _gl.VertexAttribPointer(2, 2, VertexAttribPointerType.Float, false, 4 * sizeof(float), (void*)(2 * sizeof(float)));
            _gl.EnableVertexAttribArray(2);

            // The float texture's storage comes from actualFormat, so a fallback format is probed
            // as it is, not as Rgba16F.
            var (floatInternalFormat, floatPixelFormat, floatPixelType) = SilkNetRenderContext.GetTextureStorageParameters(actualFormat);
            _gl.BindTexture(TextureTarget.Texture2D, floatTexture);
            _gl.TexImage2D(TextureTarget.Texture2D, 0, floatInternalFormat, 4, 4, 0, floatPixelFormat, floatPixelType, null);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)GLEnum.Nearest);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)GLEnum.Nearest);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

            _gl.BindFramebuffer(FramebufferTarget.Framebuffer, floatFramebuffer);
            _gl.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, floatTexture, 0);
            // An incomplete float framebuffer means this format cannot be rendered to, so the
            // probe reports it unsupported without drawing.
            if (_gl.CheckFramebufferStatus(FramebufferTarget.Framebuffer) != GLEnum.FramebufferComplete)
            {
                return new FloatRenderTargetProbeResult(false, actualFormat != requestedFormat, requestedFormat.ToString(), actualFormat.ToString(), "HDR probe framebuffer incomplete.");
            }

            _gl.BindTexture(TextureTarget.Texture2D, ldrTexture);
            // The LDR target is always Rgba8, so the readback always yields one byte per channel
            // to compare.
            _gl.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat.Rgba8, 4, 4, 0, PixelFormat.Rgba, PixelType.UnsignedByte, null);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)GLEnum.Nearest);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)GLEnum.Nearest);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            _gl.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

            _gl.BindFramebuffer(FramebufferTarget.Framebuffer, ldrFramebuffer);
            _gl.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, ldrTexture, 0);
            if (_gl.CheckFramebufferStatus(FramebufferTarget.Framebuffer) != GLEnum.FramebufferComplete)
            {
                return new FloatRenderTargetProbeResult(false, actualFormat != requestedFormat, requestedFormat.ToString(), actualFormat.ToString(), "LDR probe framebuffer incomplete.");
            }

            // Depth testing or blending could reject the quad's fragments or mix them with the
            // cleared contents, changing the values the readback checks.
            _gl.Disable(EnableCap.DepthTest);
            _gl.Disable(EnableCap.Blend);

            _gl.BindFramebuffer(FramebufferTarget.Framebuffer, floatFramebuffer);
            _gl.Viewport(0, 0, 4, 4);
            _gl.ClearColor(0f, 0f, 0f, 0f);
            _gl.Clear(ClearBufferMask.ColorBufferBit);
            _gl.UseProgram(writerProgram);
            _gl.BindVertexArray(vao);
            _gl.DrawArrays(PrimitiveType.Triangles, 0, 6);

            _gl.BindFramebuffer(FramebufferTarget.Framebuffer, ldrFramebuffer);
            _gl.Viewport(0, 0, 4, 4);
            _gl.ClearColor(0f, 0f, 0f, 0f);
            _gl.Clear(ClearBufferMask.ColorBufferBit);
            // Uniform1 sets the uniform on the program currently in use, so UseProgram must come
            // first. Unit 0 holds the float texture.
            _gl.UseProgram(downsampleProgram);
            _gl.ActiveTexture(TextureUnit.Texture0);
            _gl.BindTexture(TextureTarget.Texture2D, floatTexture);
            _gl.Uniform1(_gl.GetUniformLocation(downsampleProgram, "u_tex"), 0);
            _gl.BindVertexArray(vao);
            _gl.DrawArrays(PrimitiveType.Triangles, 0, 6);

            // The LDR framebuffer is still bound, so this reads its pixel at (2, 2), inside the
            // 4×4 viewport.
            _gl.ReadPixels(2, 2, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, new Span<byte>(pixels));
            // Red is expected near 0.5×255 ≈ 128 and green near 0.125×255 ≈ 32, each within 12. If
            // the float target had clamped 2.0 to 1.0, red would come back near 64 and the check
            // would fail.
            var nearExpectedRed = Math.Abs(pixels[0] - 128) <= 12;
            var nearMidGrey = Math.Abs(pixels[1] - 32) <= 12;
            if (nearExpectedRed && nearMidGrey)
            {
                return new FloatRenderTargetProbeResult(
                    true,
                    actualFormat != requestedFormat,
                    requestedFormat.ToString(),
                    actualFormat.ToString(),
                    $"Readback rgba=({pixels[0]}, {pixels[1]}, {pixels[2]}, {pixels[3]}) after sampling a >1.0 HDR value.");
            }

            return new FloatRenderTargetProbeResult(
                false,
                actualFormat != requestedFormat,
                requestedFormat.ToString(),
                actualFormat.ToString(),
                $"Unexpected probe readback rgba=({pixels[0]}, {pixels[1]}, {pixels[2]}, {pixels[3]}).");
        }
        finally
        {
            // Bindings are reset to zero, not to what was bound before the probe. Only the
            // viewport is put back to its saved value.
            _gl.BindVertexArray(0);
            _gl.UseProgram(0);
            _gl.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
            _gl.BindTexture(TextureTarget.Texture2D, 0);
            _gl.BindBuffer(BufferTargetARB.ArrayBuffer, 0);
            _gl.Viewport(viewport[0], viewport[1], (uint)viewport[2], (uint)viewport[3]);
            // After the probe, depth testing is on with Lequal, the function the render context
            // assumes, and blending is off, whatever they were before.
            RestoreDefaultRasterStateCore();
            _gl.DeleteVertexArray(vao);
            _gl.DeleteBuffer(vbo);
            _gl.DeleteFramebuffer(floatFramebuffer);
            _gl.DeleteFramebuffer(ldrFramebuffer);
            _gl.DeleteTexture(floatTexture);
            _gl.DeleteTexture(ldrTexture);
            _gl.DeleteProgram(writerProgram);
            _gl.DeleteProgram(downsampleProgram);
        }
    }

    /// <summary>
    /// Compiles and links a small program in the shader dialect the context uses (GLSL ES 3.00
    /// sources under an injected desktop version line).
    /// </summary>
    internal Es3ProbeResult RunEs3ShaderProbeCore()
    {
        // Both sources are passed without a #version line. The fragment source carries its own
        // precision statement.
        var vertexSource = ShaderCompiler.PrepareShaderSource("in vec2 a_position;\nvoid main() {\n    gl_Position = vec4(a_position, 0.0, 1.0);\n}");
        var fragmentSource = ShaderCompiler.PrepareShaderSource("precision mediump float;\nout vec4 fragColor;\nvoid main() {\n    fragColor = vec4(1.0);\n}");
        var log = new System.Text.StringBuilder();
        var program = _gl.CreateProgram();
        var vertexShader = ShaderCompiler.CompileShader(_gl, ShaderType.VertexShader, vertexSource, log);
        var fragmentShader = ShaderCompiler.CompileShader(_gl, ShaderType.FragmentShader, fragmentSource, log);
        // Linking is tried only if both compiles left the log empty. A link failure appends "Link:
        // " and the info log, so Success below is true only when nothing at all was logged.
        if (log.Length == 0)
        {
            _gl.AttachShader(program, vertexShader);
            _gl.AttachShader(program, fragmentShader);
            _gl.LinkProgram(program);
            _gl.GetProgram(program, GLEnum.LinkStatus, out var linked);
            if (linked == 0)
                log.Append("Link: ").Append(ShaderCompiler.GetProgramInfoLog(_gl, program));
        }
        // Runs on every path, so the probe leaves none of its three GL objects behind.
        ShaderCompiler.DeleteShaderObjects(_gl, program, vertexShader, fragmentShader);
        // The reported shader version is the fixed text "330 core", not a value read from the
        // context.
        return new Es3ProbeResult(log.Length == 0, "330 core", log.ToString().TrimEnd());
    }

    /// <summary>
    /// Sets depth testing on with the Lequal comparison.
    /// </summary>
    private void RestoreDefaultRasterStateCore()
    {
        _gl.Enable(EnableCap.DepthTest);
        _gl.DepthFunc(DepthFunction.Lequal);
    }

    /// <summary>
    /// The fields follow the order in which CaptureCapabilitiesCore queries them. The two strings
    /// are "unknown" where the driver returned null.
    /// </summary>
    internal readonly record struct CapabilitiesSnapshot(
        string GlVersion,
        string GlslVersion,
        int MaxDrawBuffers,
        int MaxColorAttachments,
        int MaxTextureImageUnits,
        int MaxCombinedTextureImageUnits,
        int MaxVertexUniformVectors);

    internal readonly record struct Es3ProbeResult(bool Success, string ShaderVersion, string Message);

    /// <summary>
    /// UsedFallback is true when the probed format is not Rgba16F. Supported is true only when the
    /// readback matched.
    /// </summary>
    internal readonly record struct FloatRenderTargetProbeResult(
        bool Supported,
        bool UsedFallback,
        string RequestedFormat,
        string ActualFormat,
        string Message);
}
