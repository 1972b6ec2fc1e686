using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.InteropServices;
using Quadavel.Common.Numerics;
using Silk.NET.OpenGL;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

/// <summary>
/// A linked GL program plus a cache of the last value uploaded to each uniform (uniform
/// locations and uploads are costly on every driver).
/// </summary>
internal sealed class ShaderProgram
{
    /// <summary>
    /// Failed lookups are cached too, as -1, so a name the program lacks costs one GL call in
    /// total.
    /// </summary>
    private readonly Dictionary<string, int> _locations = new();
    /// <summary>
    /// Keyed by location and compared with Equals, so boxed values match by value and not by
    /// reference.
    /// </summary>
    private readonly Dictionary<int, object> _uploadedValues = new();
    private GL _gl;
    private uint _id;

    public ShaderProgram(GL gl, uint id)
    {
        _gl = gl;
        _id = id;
    }

    public uint Id => _id;

    /// <summary>
    /// Caches and uploads a uniform value; unknown names, unchanged values and types with no
    /// upload are skipped.
    /// Returns <see langword="true" /> when a real upload happened.
    /// </summary>
    public bool SetUniform(string name, object value)
    {
        var location = LocationOf(name);
        if (location < 0) return false;
        // The GL call is skipped when this location last received an equal value.
        if (IsUploaded(location, value)) return false;

        if (!Upload(location, value)) return false;
        Remember(location, value);
        return true;
    }

    private int LocationOf(string name)
    {
        if (!_locations.TryGetValue(name, out var location))
            _locations[name] = location = _gl.GetUniformLocation(_id, name);
        return location;
    }

    private bool IsUploaded(int location, object value)
    {
        return _uploadedValues.TryGetValue(location, out var previous) && previous.Equals(value);
    }

    private bool Upload(int location, object value)
    {
        switch (value)
        {
            case float f: _gl.Uniform1(location, f); break;
            case Vector2 v2: _gl.Uniform2(location, v2.X, v2.Y); break;
            case Vector3 v3: _gl.Uniform3(location, v3.X, v3.Y, v3.Z); break;
            case Vector4 v4: _gl.Uniform4(location, v4.X, v4.Y, v4.Z, v4.W); break;
            case Vec2 vec2: _gl.Uniform2(location, vec2.X, vec2.Y); break;
            case Vec3 vec3: _gl.Uniform3(location, vec3.X, vec3.Y, vec3.Z); break;
            case Vec4 vec4: _gl.Uniform4(location, vec4.X, vec4.Y, vec4.Z, vec4.W); break;
            case Matrix4x4 matrix:
                // Passes the 16 consecutive floats that start at M11, without transposing.
                _gl.UniformMatrix4(location, 1, false, MemoryMarshal.CreateReadOnlySpan(ref matrix.M11, 16));
                break;
            case Matrix4x4[] matrices:
                // The count is the number of matrices, and each one spans 16 floats.
                _gl.UniformMatrix4(location, (uint)matrices.Length, false, MemoryMarshal.Cast<Matrix4x4, float>(matrices));
                break;
            case int i: _gl.Uniform1(location, i); break;
            default: return false;
        }
        return true;
    }

    private void Remember(int location, object value)
    {
        // Keying a per-element array cache would need a fresh array per call, so arrays
        // always go through to the driver.
        if (value is Matrix4x4[])
        {
            // Arrays are never cached. The whole cache is dropped instead, so every uniform
            // uploads again on its next set.
            _uploadedValues.Clear();
            return;
        }
        _uploadedValues[location] = value;
    }
}
