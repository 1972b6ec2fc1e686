using System.Runtime.InteropServices;

namespace Quadavel.Common.Numerics;

/// <summary>
/// Holds only the pointer, so it can stand in for a raw Vec4*.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct Vec4Ptr
{
    public unsafe Vec4* NativePtr { get; }

    // Allow the wrapper to be used anywhere a raw pointer is expected.
    public static unsafe implicit operator Vec4*(Vec4Ptr wrappedPtr) => wrappedPtr.NativePtr;
}
