using System;
using System.Text.RegularExpressions;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

/// <summary>
/// Vibe shaders are GLSL ES 3.00 only. The runtime injects the platform's <c>#version</c>
/// line when it builds a program, so a shader must not state one of its own.
/// </summary>
internal static partial class ShaderSourceDialect
{
    /// <summary>
    /// The first construct that is not GLSL ES 3.00, with the reason a reader can act on, or
    /// <c>null</c> when the source is clean. The detector is textual and deliberately small:
    /// it exists to refuse what must not ship, not to model the language.
    /// </summary>
    public static string? FindViolation(string source)
    {
        // Only the first version line is checked. A "#version 300 es" line passes, and any other
        // is refused.
        var version = VersionLine().Match(source);
        // VersionLine stops before \r or \n, so CRLF sources still match Es300Line, which allows
        // only trailing spaces or tabs.
        if (version.Success && !Es300Line().IsMatch(version.Value))
        {
            return $"GLSL ES 3.00 only, without a #version line (the runtime adds the platform's). Remove '{version.Value.Trim()}'; a platform other than ES 3.00 is a project setting (RenderProfile), not a line in a shader.";
        }

        // Comments are removed first, so a word like "varying" inside a comment does not count.
        var es2 = Es2Construct().Match(WithoutComments(source));
        if (es2.Success)
        {
            // Trimming drops the "(" and the spaces caught by the texture2D branch, for example
            // "texture2D (" becomes "texture2D".
            return $"GLSL ES 3.00 only. '{es2.Value.Trim(['(', ' '])}' is GLSL ES 2.0: use in/out instead of attribute/varying, an 'out vec4' instead of gl_FragColor and texture() instead of texture2D().";
        }

        return null;
    }

    /// <summary>Removes an ES 3.00 <c>#version</c> line so one injected line is the only one.</summary>
    public static string WithoutEs300VersionLine(string source)
    {
        var version = VersionLine().Match(source);
        if (version.Success && Es300Line().IsMatch(version.Value))
        {
            return source.Remove(version.Index, version.Length);
        }
        return source;
    }

    /// <summary>Source without comments, for the token checks that must not trip on commentary.</summary>
    private static string WithoutComments(string source) => Comment().Replace(source, " ");

    /// <summary>
    /// Multiline, so ^ matches at any line start. Only spaces or tabs may come before the #.
    /// </summary>
    [GeneratedRegex(@"^[ \t]*#[ \t]*version\b[^\r\n]*", RegexOptions.Multiline)]
    private static partial Regex VersionLine();

    [GeneratedRegex(@"^[ \t]*#[ \t]*version[ \t]+300[ \t]+es[ \t]*$")]
    private static partial Regex Es300Line();

    [GeneratedRegex(@"//[^\n]*|/\*.*?\*/", RegexOptions.Singleline)]
    private static partial Regex Comment();

    /// <summary>GLSL ES 2.0 spellings.</summary>
    [GeneratedRegex(@"\b(attribute|varying|gl_FragColor)\b|\btexture2D\s*\(")]
    private static partial Regex Es2Construct();
}
