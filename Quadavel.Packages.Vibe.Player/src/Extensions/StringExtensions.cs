using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Quadavel.Packages.Vibe.Player.Extensions;

/// <summary>
/// Optional sugar over the framework's null-and-empty string checks, for callers that prefer the
/// extension-syntax sweep over reaching for the static overloads inline.
/// </summary>
/// <remarks>
/// <para>
/// Purely additive: the checks forward to the matching <see cref="string"/> statics, so nothing already using
/// those helpers feels any pressure to change.
/// </para>
/// <para>
/// <b>Nullability.</b> The attributes report the non-nullable guarantee each check actually provides, so a call
/// site that relies on the helper rather than its own explicit null test still suppresses the right warning-level
/// nullable analysis.
/// </para>
/// </remarks>
public static class StringExtensions
{
    /// <summary>
    /// NotNullWhen(false) tells nullable analysis that text is non-null whenever the result is
    /// false.
    /// </summary>
    public static bool IsNullOrEmpty([NotNullWhen(false)] this string text) => string.IsNullOrEmpty(text);

    public static bool IsNullOrWhiteSpace([NotNullWhen(false)] this string text) => string.IsNullOrWhiteSpace(text);

    /// <summary>
    /// A coarse "has usable content" check - false for null and empty strings.
    /// </summary>
    public static bool HasContent([NotNullWhen(true)] this string text) => !text.IsNullOrEmpty();

    /// <summary>
    /// Null or whitespace input is returned unchanged, so null stays null. For example,
    /// "XMLFile2_name" becomes "XML File 2 name".
    /// </summary>
    public static string ToDisplayName(this string value)
    {
        if (value.IsNullOrWhiteSpace())
        {
            return value;
        }

        // The extra 8 characters only size the builder in advance for inserted spaces; it grows if
        // more are needed.
        var sb = new StringBuilder(value.Length + 8);
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];

            bool wordStart =
                i > 0 &&
                (
                    // lowercase -> uppercase (camel/pascal boundary)
                    (char.IsUpper(c) && char.IsLower(value[i - 1])) ||
                    // acronym end: uppercase run ends before lowercase (XMLFile -> XML File)
                    (char.IsUpper(c) && i < value.Length - 1 && char.IsLower(value[i + 1])) ||
                    // digit/letter boundary
                    (char.IsDigit(c) && !char.IsDigit(value[i - 1])) ||
                    (!char.IsDigit(c) && char.IsDigit(value[i - 1])) ||
                    // underscore always starts a new word
                    c == '_'
                );

            // Checking the last character prevents doubled spaces ("a__b" becomes "a b"), and the
            // length check stops a leading underscore from adding a leading space.
            if (wordStart && sb.Length > 0 && sb[^1] != ' ')
            {
                sb.Append(' ');
            }

            if (c != '_')
            {
                sb.Append(c);
            }
        }

        // Trim drops the trailing space a final underscore leaves, so "name_" becomes "name".
        return sb.ToString().Trim();
    }
}
