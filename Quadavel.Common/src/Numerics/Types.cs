/*
 * Defines small 2-, 3- and 4-component float vector structs that each wrap a System.Numerics
 * vector in one private field. Equality, hashing and formatting are delegated to that wrapped
 * vector, so two values compare and print exactly as their System.Numerics counterparts would.
 * Vec2 also adds cached constants, a conversion constructor and two arithmetic operators.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace Quadavel.Common.Numerics;

/// <summary>
/// The primary-constructor parameters are used only to initialise _vec, so they are not captured as
/// extra fields.
/// </summary>
public struct Vec4(float x, float y, float z, float w) : IEquatable<Vec4>, IFormattable
{
    /// <summary>
    /// This is the only instance state, and every shown member is readonly, so after construction a
    /// value changes only by assigning a whole new Vec4.
    /// </summary>
    private Vector4 _vec = new(x, y, z, w);

    public readonly float X => _vec.X;
    public readonly float Y => _vec.Y;
    public readonly float Z => _vec.Z;
    public readonly float W => _vec.W;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Vec4 other) => _vec.Equals(other._vec);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override readonly bool Equals(object? obj) =>
        obj is Vec4 other && Equals(other);

    /// <summary>
    /// Hashing the same wrapped vector that Equals compares keeps equal values hashing equally.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override readonly int GetHashCode() => _vec.GetHashCode();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override readonly string ToString() => _vec.ToString();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly string ToString(string? format, IFormatProvider? formatProvider) =>
        _vec.ToString(format, formatProvider);
}

public struct Vec2(float x, float y) : IEquatable<Vec2>, IFormattable
{
    /// <summary>
    /// DebuggerBrowsable Never keeps these shared instances out of debugger views of every Vec2
    /// value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vec2 s_zero = default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vec2 s_one = new(1.0f, 1.0f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vec2 s_unitX = new(1.0f, 0f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vec2 s_unitY = new(0f, 1.0f);

    private Vector2 _vec = new(x, y);

    public readonly float X => _vec.X;
    public readonly float Y => _vec.Y;

    /// <summary>
    /// Returning a struct copies it, so callers cannot alter the shared zero value.
    /// </summary>
    public static Vec2 Zero => s_zero;

    /// <summary>
    /// Any non-primary constructor has to chain to the primary one, so the vector is split into
    /// components and rebuilt.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vec2(Vector2 vec) : this(vec.X, vec.Y)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Vec2 other) => _vec.Equals(other._vec);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly override bool Equals(object? obj) =>
        obj is Vec2 other && Equals(other);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly override int GetHashCode() => _vec.GetHashCode();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly override string ToString() => _vec.ToString();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly string ToString(string? format, IFormatProvider? formatProvider) =>
        _vec.ToString(format, formatProvider);

    /// <summary>
    /// This lets a Vec2 be passed straight to System.Numerics APIs; the reverse direction needs the
    /// Vector2 constructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static implicit operator Vector2(Vec2 value)
    {
        return value._vec;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vec2 operator +(Vec2 left, Vec2 right)
    {
        // Adds component-wise, for example (1, 2) + (3, 4) gives (4, 6).
        return new(left._vec + right._vec);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vec2 operator *(Vec2 left, float right)
    {
        // Scales each component, for example (1.5, -2) * 2 gives (3, -4).
        return new(left._vec * right);
    }
}

/// <summary>
/// Follows the same pattern as Vec2 but defines no arithmetic operators.
/// </summary>
public struct Vec3(float x, float y, float z) : IEquatable<Vec3>, IFormattable
{
    private Vector3 _vec = new(x, y, z);

    public readonly float X => _vec.X;
    public readonly float Y => _vec.Y;
    public readonly float Z => _vec.Z;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Vec3 other) => _vec.Equals(other._vec);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly override bool Equals(object? obj) =>
        obj is Vec3 other && Equals(other);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly override int GetHashCode() => _vec.GetHashCode();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override readonly string ToString() => _vec.ToString();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly string ToString(string? format, IFormatProvider? formatProvider) =>
        _vec.ToString(format, formatProvider);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static implicit operator Vector3(in Vec3 value)
    {
        return value._vec;
    }
}
