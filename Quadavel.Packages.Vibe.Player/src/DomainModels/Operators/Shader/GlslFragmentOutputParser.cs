/*
 * Finds fragment color outputs declared as "out vec4 name;" with an optional layout location,
 * after removing block comments and whole-line // comments. Each line is matched alone, so a
 * declaration must start its line and fit on it. Results are sorted by location; a sole output
 * without a location maps to 0, and otherwise unlocated outputs are dropped.
 */
using System.Text.RegularExpressions;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Shader;

public static class GlslFragmentOutputParser
{
    // Matches "out vec4 name;" with an optional layout location clause.
    private static readonly Regex OutputRegex = new(
        @"^(?<layout>\s*layout\s*\(\s*location\s*=\s*(?<location>\d+)\s*\)\s*)?out\s+vec4\s+(?<name>\w+)\s*;",
        RegexOptions.Compiled);

    public static ShaderOutputRef[] ParseOutputs(string source)
    {
        if (string.IsNullOrWhiteSpace(source))
            return [];

        var noComments = StripFullComments(source);
        var outputs = new List<(int? Location, string Name)>();

        foreach (var line in noComments.Split('\n'))
        {
            // The regex is anchored at the trimmed line start, so a trailing // comment is allowed
            // but a declaration after other code on the line is not found.
            var match = OutputRegex.Match(line.Trim());
            if (!match.Success)
                continue;

            var locationGroup = match.Groups["location"];
            var location = locationGroup.Success ? int.Parse(locationGroup.Value) : (int?)null;

            outputs.Add((location, match.Groups["name"].Value));
        }

        // A single output without a location clause is bound to location 0.
        if (outputs.Count == 1 && outputs[0].Location is null)
            return [new ShaderOutputRef(0, outputs[0].Name)];

        // E.g. outputs at location 1, location 0 and one unlocated give [0, 1]; the null test in
        // the filter is what drops unlocated ones.
        return outputs
            .Where(output => output.Location is >= 0)
            .OrderBy(output => output.Location)
            .Select(output => new ShaderOutputRef(output.Location!.Value, output.Name))
            .ToArray();
    }

    private static string StripFullComments(string source)
    {
        // Non-greedy and Singleline, so each block comment ends at its first closing marker even
        // across lines, and its newlines vanish.
        var noBlock = Regex.Replace(source, @"/\*.*?\*/", " ", RegexOptions.Singleline);
        var lines = noBlock.Split('\n');
        return string.Join('\n', lines.Select(line =>
            line.TrimStart().StartsWith("//") ? "" : line));
    }
}
