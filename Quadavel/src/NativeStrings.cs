/*
 * Keeps UTF-8 copies of managed strings in unmanaged memory for fields reached through raw byte
 * pointers. Assign records each allocation's address in a shared concurrent map, so a later Assign
 * on the same field, EnsureAddressIsDeallocated or DeallocateAll can free it; addresses not in the
 * map are left alone.
 */
using System;
using System.Linq;
using System.Text;

namespace Quadavel;

internal static class NativeStrings
{
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<nint, NativeStringWrapper>
        AllocationAddresses = new();
    
    public static unsafe void Assign(ref byte* target, string? text)
    {
        // The old value is freed only if this class allocated it.
        EnsureAddressIsDeallocated(new IntPtr(target));

        if (text is null)
        {
            target = null;
            return;
        }
        
        var nativeText = Convert.AsNativeString(text);

        // A failed add means the address is already tracked, so the new copy is freed rather than
        // registered.
        if (AllocationAddresses.TryAdd(nativeText.StringAddress, nativeText))
        {
            target = nativeText;
        }
        else
        {
            nativeText.Dispose();
        }
    }

    public static void DeallocateAll()
    {
        // Keys are copied to a list first because each call removes entries from the map being
        // walked.
        AllocationAddresses.Keys.ToList().ForEach(addr => EnsureAddressIsDeallocated(addr));
        AllocationAddresses.Clear();
    }

    public static bool EnsureAddressIsDeallocated(nint address)
    {
        if (AllocationAddresses.TryRemove(address, out var nativeText))
        {
            nativeText.Dispose();
            return true;
        }
        
        return false;
    }
}

internal readonly unsafe struct NativeStringWrapper : IDisposable
{
    private readonly byte* _nativeText;

    /// <summary>
    /// Null-terminated UTF-8 from AllocHGlobal, which Dispose frees; null text gives a null pointer.
    /// </summary>
    public NativeStringWrapper(string? text)
    {
        if (text is null)
            return;
        // The extra byte holds the zero terminator, which the span passed to GetBytes leaves out.
        int length = Encoding.UTF8.GetByteCount(text);
        _nativeText = (byte*)System.Runtime.InteropServices.Marshal.AllocHGlobal(length + 1);
        Encoding.UTF8.GetBytes(text, new Span<byte>(_nativeText, length));
        _nativeText[length] = 0;
    }
    
    public nint StringAddress { get => (nint) _nativeText; }

    public static implicit operator byte*(NativeStringWrapper lhs) => lhs._nativeText;
    public void Dispose() => System.Runtime.InteropServices.Marshal.FreeHGlobal(StringAddress);
}

internal static class SpanExtensions
{
    /// <summary>
    /// size counts elements of T, not bytes; the memory is wrapped without copying, so it must
    /// outlive the span.
    /// </summary>
    public static unsafe Span<T> AsSpan<T>(this nint ptr, int size)
    {
        return new Span<T>(ptr.ToPointer(), size);
    }
}
