using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>
/// Rebuilds discrete layers from stored text. The value type is known only at run time, so the clip
/// is built and filled through reflection.
/// </summary>
public static class DiscreteClipRestore
{
    /// <summary>
    /// Restores a discrete layer from parsed key tuples for the given port type.
    /// Keys whose value does not parse are dropped and reported through the optional
    /// <paramref name="onDroppedValue"/> callback with the raw value JSON. The layer is
    /// added to the timeline only if at least one key was restored.
    /// </summary>
    public static void Restore(
        AnimationTimeline timeline,
        SerializablePort port,
        System.Collections.Generic.IEnumerable<(float TimeSeconds, string ValueJson)> keys,
        System.Action<string>? onDroppedValue = null)
    {
        var valueType = port.ValueType;
        var clipType = typeof(DiscreteClip<>)
            .MakeGenericType(valueType);
        var clip = (IDiscreteClip)System.Activator.CreateInstance(clipType)!;
        // The int closure only supplies the method name. The lookup runs on the closed clip type.
        var setMethod = clipType.GetMethod(nameof(DiscreteClip<int>.Set))!;
        foreach (var key in keys)
        {
            var valueJson = key.ValueJson;
            var value = TryParseValue(valueType, valueJson);
            // Null is the only failure signal. A parsed bool or enum is boxed, and string text is
            // returned as-is, so a successful parse is never null.
            if (value is not null)
                setMethod.Invoke(clip, new object?[]
                {
                    key.TimeSeconds,
                    value
                });
            else onDroppedValue?.Invoke(valueJson);
        }
        // An empty key list, or one where every key was dropped, leaves the timeline and any
        // existing layer on the port unchanged.
        if (clip.EnumerateKeyTimes().Any()) timeline.AddDiscreteClip(port, clip);
    }

    /// <summary>
    /// Parses one stored value: a boolean through bool.TryParse, an enum by name or
    /// numeric text (case-insensitive), a string as its raw text; anything else, or
    /// text that does not parse, yields null and the key is skipped rather than
    /// crashing the restore.
    /// </summary>
    public static object? TryParseValue(System.Type valueType, string valueJson)
    {
        if (valueType == typeof(bool))
            return bool.TryParse(valueJson, out var b)
                ? b
                : null;
        // Enum.TryParse accepts numeric strings ("1") for enum types as well as names.
        if (valueType.IsEnum)
            return System.Enum.TryParse(valueType, valueJson, true, out var e)
                ? e
                : null;
        // The stored text is taken verbatim. No JSON unquoting happens here, so surrounding quotes
        // would stay in the value.
        if (valueType == typeof(string)) return valueJson;
        // Every other value type drops all its keys, so no layer is added for it.
        return null;
    }
}
