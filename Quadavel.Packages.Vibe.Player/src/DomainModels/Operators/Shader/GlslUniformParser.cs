/*
 * Scans GLSL shader source for uniform declarations of supported types and turns each into a
 * UniformInfo that records its managed type and optional editor metadata. ParseUniforms first
 * blanks out block comments and lines that start with //, then matches one declaration per line.
 * MapType filters out unsupported GLSL types, and ParseMetadata reads @key(value) tags from the
 * text after the semicolon on that same line. ParseValue converts default values into the mapped
 * type and returns null on any failure instead of throwing. The class keeps no mutable state; its
 * two regexes are built once and shared by every call.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Quadavel.Common.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Attributes;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Shader
{
    public static class GlslUniformParser
    {
        /// <summary>
        /// Every field from Semantic onward keeps its default when the trailing comment has no
        /// matching tag.
        /// </summary>
        public record UniformInfo(
            string GlslType,
            string Name,
            Type ManagedType,
            PortSemantic Semantic = PortSemantic.None,
            string DisplayName = null,
            double? Min = null,
            double? Max = null,
            double? Step = null,
            object DefaultValue = null);

        /// <summary>
        /// The comment group captures everything after the semicolon, so metadata is only seen when
        /// it sits on the declaration's own line.
        /// </summary>
        private static readonly Regex UniformRegex = new Regex(
            @"\buniform\s+(?<type>\w+)\s+(?<name>\w+)\s*;(?<comment>.*)",
            RegexOptions.Compiled);

        private static readonly Regex MetadataRegex = new Regex(
            @"@(?<key>\w+)(\((?<value>.*?)\))?",
            RegexOptions.Compiled);

        public static IReadOnlyList<UniformInfo> ParseUniforms(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
                return Array.Empty<UniformInfo>();

            // Strip out block comments and whole-line comments
            string cleanSource = StripFullComments(source);
            string[] lines = cleanSource.Split('\n');

            List<UniformInfo> uniforms = new List<UniformInfo>();

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                Match match = UniformRegex.Match(line);
                if (match.Success)
                {
                    string glslType = match.Groups["type"].Value;
                    string name = match.Groups["name"].Value;
                    string comment = match.Groups["comment"].Value;

                    Type managedType = MapType(glslType);
                    // Types that MapType does not know, such as int or mat4, are skipped without
                    // error.
                    if (managedType == null) continue;

                    // Parse metadata from the end-of-line comment ONLY
                    var (semantic, displayName, min, max, step, defaultValue) = ParseMetadata(comment, managedType);

                    uniforms.Add(new UniformInfo(glslType, name, managedType, semantic, displayName, min, max, step, defaultValue));
                }
            }

            return uniforms;
        }

        /// <summary>
        /// Each block comment becomes a space so the tokens on either side cannot merge, and
        /// Singleline lets it span lines. Trailing // comments stay in place because they carry the
        /// metadata.
        /// </summary>
        private static string StripFullComments(string source)
        {
            var noBlock = System.Text.RegularExpressions.Regex.Replace(source, @"/\*.*?\*/", " ", System.Text.RegularExpressions.RegexOptions.Singleline);
            
            // Also handle line comments starting at beginning of line
            var cleanLines = noBlock.Split('\n').Select(l => l.TrimStart().StartsWith("//") ? "" : l);
            return string.Join("\n", cleanLines);
        }

        private static (PortSemantic Semantic, string DisplayName, double? Min, double? Max, double? Step, object DefaultValue) ParseMetadata(string comment, Type managedType)
        {
            PortSemantic semantic = PortSemantic.None;
            string displayName = null;
            double? min = null, max = null, step = null;
            object defaultValue = null;

            foreach (Match m in MetadataRegex.Matches(comment))
            {
                // Keys are matched case-insensitively and unknown keys are ignored. If a key
                // repeats, the last occurrence wins.
                string key = m.Groups["key"].Value.ToLowerInvariant();
                string val = m.Groups["value"].Value;

                switch (key)
                {
                    case "color":
                        semantic = PortSemantic.Color;
                        break;
                    case "name":
                        displayName = val;
                        break;
                    case "min":
                        // Text that does not parse gives null, which also clears any earlier value
                        // for the same key.
                        min = TryParseDouble(val);
                        break;
                    case "max":
                        max = TryParseDouble(val);
                        break;
                    case "step":
                        step = TryParseDouble(val);
                        break;
                    case "default":
                        // The default is converted to the uniform's own type, so
                        // "@default(1,0.5,0)" on a vec3 becomes Vec3(1, 0.5, 0).
                        defaultValue = ParseValue(val, managedType);
                        break;
                }
            }

            return (semantic, displayName, min, max, step, defaultValue);
        }

        private static double? TryParseDouble(string val)
        {
            return double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
        }

        private static object ParseValue(string value, Type targetType)
        {
            // An empty or missing value, as in "@default" or "@default()", leaves the default
            // unset.
            if (string.IsNullOrWhiteSpace(value)) return null;

            try
            {
                if (targetType == typeof(Vec2))
                {
                    // Too few components make the index throw, and the catch below turns that into
                    // null. Any extra components are ignored.
                    var parts = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    return new Vec2(parts[0], parts[1]);
                }
                if (targetType == typeof(Vec3))
                {
                    var parts = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    return new Vec3(parts[0], parts[1], parts[2]);
                }
                if (targetType == typeof(Vec4))
                {
                    var parts = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    return new Vec4(parts[0], parts[1], parts[2], parts[3]);
                }
                // For float this parses with the invariant culture, so "0.25" becomes 0.25f
                // regardless of the machine's locale.
                return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
            }
            catch
            {
                // Any conversion failure yields null, so a malformed tag never stops parsing the
                // rest of the shader.
                return null;
            }
        }

        /// <summary>
        /// A null result tells ParseUniforms to drop the declaration.
        /// </summary>
        private static Type MapType(string glslType)
        {
            switch (glslType)
            {
                case "float":    return typeof(float);
                case "vec2":     return typeof(Vec2);     // Quadavel.Common.Numerics.Vec2
                case "vec3":     return typeof(Vec3);     // Quadavel.Common.Numerics.Vec3
                case "vec4":     return typeof(Vec4);     // Quadavel.Common.Numerics.Vec4
                case "sampler2D": return typeof(TextureRef);
                default:         return null;
            }
        }
    }
}
