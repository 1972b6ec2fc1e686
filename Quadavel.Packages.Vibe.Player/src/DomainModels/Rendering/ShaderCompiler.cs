using System;
using System.CodeDom.Compiler;
using System.Text;
using System.Text.RegularExpressions;
using Silk.NET.OpenGL;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

/// <summary>
/// Turns a shader source pair into uploadable OpenGL programs.
/// </summary>
internal static class ShaderCompiler
{
    /// <summary>
    /// A source with the runtime's <c>#version 330 core</c> line folded in.
    /// </summary>
    internal readonly record struct PreparedShaderSource(string Source, bool InjectedVersionLine);

    /// <summary>
    /// Compiles one stage, normalising <c>infoLog</c> line numbers back to the author's
    /// source. Returns 0 on failure with the diagnostics appended to <paramref name="errors"/>.
    /// </summary>
    internal static uint CompileShader(GL gl, ShaderType type, PreparedShaderSource source, StringBuilder errors)
    {
        // On failure the shader is deleted before 0 is returned, so the caller owns only a nonzero
        // handle.
        var shader = gl.CreateShader(type);
        gl.ShaderSource(shader, source.Source);
        gl.CompileShader(shader);

        gl.GetShader(shader, ShaderParameterName.CompileStatus, out var status);
        if (status == 0)
        {
            var stage = type == ShaderType.VertexShader ? "Vertex" : "Fragment";
            // The injected version line pushes every reported line down by one, so the numbers are
            // shifted back to match the author's source.
            var infoLog = NormalizeShaderInfoLog(gl.GetShaderInfoLog(shader), source.InjectedVersionLine);
            errors.AppendLine($"{stage}: {infoLog}");
            gl.DeleteShader(shader);
            return 0;
        }

        return shader;
    }

    /// <summary>Dialect output for any desktop-style source.</summary>
    internal static bool AppendDialectViolations(StringBuilder errors, string vertSrc, string fragSrc)
    {
        var vert = ShaderSourceDialect.FindViolation(vertSrc);
        if (vert != null) errors.AppendLine($"Vertex: {vert}");
        var frag = ShaderSourceDialect.FindViolation(fragSrc);
        if (frag != null) errors.AppendLine($"Fragment: {frag}");
        // True whenever errors holds any text, including text that was there before this call.
        return errors.Length > 0;
    }

    /// <summary>
    /// The version line has to come first in GLSL. Removing an ES 3.00 line keeps only one, and
    /// because its line break stays behind, every line moves down by exactly one.
    /// </summary>
    internal static PreparedShaderSource PrepareShaderSource(string source)
    {
        // Shaders are GLSL ES 3.00 only and carry no #version line; the runtime owns it.
        return new PreparedShaderSource("#version 330 core\n" + ShaderSourceDialect.WithoutEs300VersionLine(source), InjectedVersionLine: true);
    }

    /// <summary>
    /// Zero handles are skipped, so this can be called with whichever of the three objects were
    /// created.
    /// </summary>
    internal static void DeleteShaderObjects(GL gl, uint program, uint vert, uint frag)
    {
        if (vert != 0) gl.DeleteShader(vert);
        if (frag != 0) gl.DeleteShader(frag);
        if (program != 0) gl.DeleteProgram(program);
    }

    internal static string GetProgramInfoLog(GL gl, uint program)
    {
        gl.GetProgram(program, GLEnum.InfoLogLength, out var length);
        // The capacity is at least 1, so the stackalloc never gets a zero length.
        var capacity = length > 0 ? (int)length : 1;
        Span<byte> buffer = stackalloc byte[capacity];
        gl.GetProgramInfoLog(program, out var actualLength, buffer);
        // Clamped to the buffer, so a longer reported length cannot slice past its end.
        var toRead = (int)Math.Min(actualLength, (uint)buffer.Length);
        return Encoding.UTF8.GetString(buffer[..toRead]);
    }

    internal static string NormalizeShaderInfoLog(string infoLog, bool vertexInjectedVersionLine, bool fragmentInjectedVersionLine)
    {
        if (!vertexInjectedVersionLine && !fragmentInjectedVersionLine) return infoLog;

        // A link log mixes both stages, each shifted by the same one line, so it is remapped once.
        return RemapInjectedVersionLine(infoLog);
    }

    private static string NormalizeShaderInfoLog(string infoLog, bool injectedVersionLine)
    {
        if (!injectedVersionLine) return infoLog;
        return RemapInjectedVersionLine(infoLog);
    }

    private static string RemapInjectedVersionLine(string infoLog)
    {
        if (string.IsNullOrWhiteSpace(infoLog)) return infoLog;

        return ShaderLinePattern.Replace(infoLog, match =>
        {
            var line = int.Parse(match.Groups["line"].Value);
            var remapped = Math.Max(1, line - 1);
            return match.Groups["prefix"].Value + remapped.ToString() + match.Groups["suffix"].Value;
        });
    }

    /// <summary>
    /// Matches forms such as "ERROR: 0:12:" (prefix "ERROR: 0:", suffix ":"), "0(12)" (prefix
    /// "0(", suffix ")") and Mesa's "0:12(5):" (prefix "0:", suffix "("). Only the line group is
    /// rewritten.
    /// </summary>
    private static readonly Regex ShaderLinePattern = new(@"(?<prefix>(?:0|ERROR):\s*\d+:|0\(|\b0:)(?<line>\d+)(?<suffix>\)|:|\()", RegexOptions.CultureInvariant);
}
