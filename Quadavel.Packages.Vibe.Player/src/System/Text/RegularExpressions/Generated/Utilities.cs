#nullable disable warnings

namespace System.Text.RegularExpressions.Generated
{
    using System;
    using System.Buffers;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.CompilerServices;

    /// <summary>Helper methods used by generated <see cref="Regex"/>-derived implementations.</summary>
    [GeneratedCode("System.Text.RegularExpressions.Generator", "11.0.15.3018")]
    internal static class Utilities
    {
        /// <summary>Default timeout value set in <see cref="AppContext"/>, or <see cref="Regex.InfiniteMatchTimeout"/> if none was set.</summary>
        internal static readonly TimeSpan s_defaultTimeout = AppContext.GetData("REGEX_DEFAULT_MATCH_TIMEOUT") is TimeSpan timeout ? timeout : Regex.InfiniteMatchTimeout;

        /// <summary>Whether <see cref="s_defaultTimeout"/> is non-infinite.</summary>
        internal static readonly bool s_hasTimeout = s_defaultTimeout != Regex.InfiniteMatchTimeout;

        /// <summary>Supports searching for the strings "//" and "/*".</summary>
        internal static readonly SearchValues<string> s_indexOfAnyStrings_OrdinalIgnoreCase_8F486B68D3E5AB1A9620ED85361BA166C8923346AA2C2AA2351D32A521F6EF90 = SearchValues.Create(["//", "/*"], StringComparison.OrdinalIgnoreCase);

        /// <summary>Supports searching for the strings "attribute", "varying", "gl_FragColor" and "texture2D".</summary>
        internal static readonly SearchValues<string> s_indexOfAnyStrings_Ordinal_FAAE3EF3B2AE0CD3062E5E055321663EA1D0A79EBBC5F7089091DDD1AA85FCBE = SearchValues.Create(["attribute", "varying", "gl_FragColor", "texture2D"], StringComparison.Ordinal);

        /// <summary>Determines whether the character counts as a word character when testing for a \b boundary.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool IsBoundaryWordChar(char ch)
        {
            ReadOnlySpan<byte> chars = WordCharBitmap;
            int i = ch >> 3;
            return (uint)i >= (uint)chars.Length ?
                        (1 << (int)CharUnicodeInfo.GetUnicodeCategory(ch) & 0x4013F) != 0 || ch is '\x200C' or '\x200D' :
                        (chars[i] & (1 << (ch & 7))) != 0;
        }

        /// <summary>Indicates whether there's a word boundary as of this position.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool IsPostWordCharBoundary(ReadOnlySpan<char> inputSpan, int index) => (uint)index >= (uint)inputSpan.Length || !IsBoundaryWordChar(inputSpan[index]);

        /// <summary>Indicates whether there's a word boundary as of the previous position.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool IsPreWordCharBoundary(ReadOnlySpan<char> inputSpan, int index)
        {
            int prevIndex = index - 1;
            return (uint)prevIndex >= (uint)inputSpan.Length || !IsBoundaryWordChar(inputSpan[prevIndex]);
        }

        /// <summary>Supports searching for characters in \w.</summary>
        private static ReadOnlySpan<byte> WordCharBitmap => [0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xff, 0x03, 0xfe, 0xff, 0xff, 0x87, 0xfe, 0xff, 0xff, 0x07];
    }
}
