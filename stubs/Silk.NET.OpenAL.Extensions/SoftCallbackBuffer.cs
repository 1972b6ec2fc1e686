// Stand-in for Silk.NET.OpenAL.Extensions.Soft, which is not served here: the AL_SOFT_callback_buffer
// members the player calls, over the OpenAL library's own alBufferCallbackSOFT entry point.
using System.Runtime.InteropServices;

using Silk.NET.Core.Attributes;
using Silk.NET.Core.Contexts;
using Silk.NET.Core.Native;

namespace Silk.NET.OpenAL.Extensions.Soft;

/// <summary>Fills <paramref name="numBytes"/> of sample data for a callback buffer; returns the bytes written.</summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public unsafe delegate int BufferCallbackType(void* userPtr, void* data, int numBytes);

/// <summary>A native pointer to a <see cref="BufferCallbackType"/>.</summary>
public readonly struct PfnBufferCallback
{
    internal nint Handle { get; private init; }

    /// <summary>Wraps <paramref name="proc"/>; it is kept alive for the process, since the
    /// library may call it until the buffer is deleted.</summary>
    public static PfnBufferCallback From(BufferCallbackType proc)
    {
        GCHandle.Alloc(proc);
        return new PfnBufferCallback { Handle = Marshal.GetFunctionPointerForDelegate(proc) };
    }
}

/// <summary>AL_SOFT_callback_buffer: a buffer whose samples the library pulls from a callback.</summary>
[Extension("AL_SOFT_callback_buffer")]
public sealed unsafe class SoftCallbackBuffer(INativeContext ctx) : NativeExtension<AL>(ctx)
{
    protected override IVTable CreateVTable() => new ContextVTable(_ctx);

    public void BufferCallback(uint buffer, BufferFormat format, int freq, PfnBufferCallback callback, void* userPtr)
        => ((delegate* unmanaged[Cdecl]<uint, int, int, nint, void*, void>)Load("alBufferCallbackSOFT"))(
            buffer, (int)format, freq, callback.Handle, userPtr);
}
