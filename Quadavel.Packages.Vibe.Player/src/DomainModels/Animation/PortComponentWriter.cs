using Quadavel.Common.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>
/// Writes per-component evaluated values back to a port. Float and integer ports take
/// one component (integers are rounded). Vec2/Vec3/Vec4 ports receive all components
/// in order and merge them into the existing value: a partial drive (some clips
/// present, some absent) must not mangle the untouched components.
/// </summary>
public static partial class PortComponentWriter
{
    /// <summary>
    /// Write must receive at least this many slots. The float and int cases read slot 0
    /// unconditionally.
    /// </summary>
    public static int ComponentCountOf(Port port) => port switch
    {
        ValuePort<float> or ValuePort<int> => 1,
        ValuePort<Vec2> => 2,
        ValuePort<Vec3> => 3,
        ValuePort<Vec4> => 4,
        _ => 0,
    };

    /// <param name="components">
    /// One slot per component of the port, component order; null slots were not
    /// animated this frame and keep the port's current value, so a port is
    /// written exactly once per evaluation pass even when only some of its
    /// channels carry layers.
    /// </param>
    public static void Write(Port port, ReadOnlySpan<float?> components)
    {
        switch (port)
        {
            // A null slot matches neither scalar case, so the port keeps its current value.
            case ValuePort<float> floatPort when components[0] is { } f:
                floatPort.Value = f;
                break;
            case ValuePort<int> intPort when components[0] is { } i:
                // MathF.Round rounds halves to even: 2.5 gives 2 and 3.5 gives 4.
                intPort.Value = (int)MathF.Round(i);
                break;
            // Vector cases have no null guard, so the whole span, nulls included, goes to Apply
            // for merging.
            case ValuePort<Vec2> vec2Port:
                vec2Port.Value = Apply(vec2Port.Value, components);
                break;
            case ValuePort<Vec3> vec3Port:
                vec3Port.Value = Apply(vec3Port.Value, components);
                break;
            case ValuePort<Vec4> vec4Port:
                vec4Port.Value = Apply(vec4Port.Value, components);
                break;
        }
    }
}

public static partial class PortComponentWriter
{
    /// <summary>Replaces only the components whose slot holds a value.</summary>
    private static Vec2 Apply(Vec2 current, ReadOnlySpan<float?> components) =>
        new(components[0] ?? current.X, components[1] ?? current.Y);

    private static Vec3 Apply(Vec3 current, ReadOnlySpan<float?> components) =>
        new(components[0] ?? current.X, components[1] ?? current.Y, components[2] ?? current.Z);

    private static Vec4 Apply(Vec4 current, ReadOnlySpan<float?> components) =>
        new(components[0] ?? current.X, components[1] ?? current.Y, components[2] ?? current.Z, components[3] ?? current.W);
}
