// Part of the stand-in for Silk.NET.OpenAL.Extensions: the entry-point table each extension
// needs, looking names up in the OpenAL library it was created over.
using Silk.NET.Core.Contexts;
using Silk.NET.Core.Native;

namespace Silk.NET.OpenAL.Extensions;

/// <summary>Finds entry points through the native context, with nothing cached.</summary>
internal sealed class ContextVTable(INativeContext ctx) : IVTable
{
    public nint Load(string entryPoint) => ctx.GetProcAddress(entryPoint);
    [Obsolete] public nint Load(int slot, string entryPoint) => Load(entryPoint);
    public IVTable Clone() => this;
    public void Purge() { }
    public void Dispose() { }
}
