// Stand-in for Silk.NET.OpenAL.Extensions.Enumeration, which is not served here: the
// ALC_ENUMERATION_EXT members the player calls, over the OpenAL library's own alcGetString.
using System.Runtime.InteropServices;

using Silk.NET.Core.Attributes;
using Silk.NET.Core.Contexts;
using Silk.NET.Core.Native;
using Silk.NET.OpenAL.Extensions;

namespace Silk.NET.OpenAL.Extensions.Enumeration;

/// <summary>The device names ALC_ENUMERATION_EXT answers.</summary>
public enum GetEnumerationContextString
{
    DefaultDeviceSpecifier = 0x1004
}

/// <summary>ALC_ENUMERATION_EXT: names of the playback devices.</summary>
[Extension("ALC_ENUMERATION_EXT")]
public sealed unsafe class Enumeration(INativeContext ctx) : ContextExtensionBase(ctx)
{
    protected override IVTable CreateVTable() => new ContextVTable(_ctx);

    public string GetString(Device* device, GetEnumerationContextString param)
        => Marshal.PtrToStringUTF8((nint)((delegate* unmanaged[Cdecl]<Device*, int, byte*>)Load("alcGetString"))(device, (int)param)) ?? string.Empty;
}
