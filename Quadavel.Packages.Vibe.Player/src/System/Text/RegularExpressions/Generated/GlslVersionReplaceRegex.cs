#nullable disable warnings

namespace System.Text.RegularExpressions.Generated
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    /// <summary>Custom Regex derived type for pattern ^[ \t]*#[ \t]*version[ \t]+300[ \t]+es[ \t]*$.</summary>
    [GeneratedCode("System.Text.RegularExpressions.Generator", "11.0.15.3018")]
    [SkipLocalsInit]
    internal sealed class GlslVersionReplaceRegex : Regex
    {
        /// <summary>Cached, thread-safe singleton instance.</summary>
        internal static readonly GlslVersionReplaceRegex Instance = new GlslVersionReplaceRegex();

        /// <summary>Initializes the instance.</summary>
        private GlslVersionReplaceRegex()
        {
            pattern = "^[ \\t]*#[ \\t]*version[ \\t]+300[ \\t]+es[ \\t]*$";
            roptions = RegexOptions.None;
            ValidateMatchTimeout(Utilities.s_defaultTimeout);
            internalMatchTimeout = Utilities.s_defaultTimeout;
            factory = new RunnerFactory();
            capsize = 1;
        }

        /// <summary>Provides a factory for creating <see cref="RegexRunner"/> instances to be used by methods on <see cref="Regex"/>.</summary>
        private sealed class RunnerFactory : RegexRunnerFactory
        {
            /// <summary>Creates an instance of a <see cref="RegexRunner"/> used by methods on <see cref="Regex"/>.</summary>
            protected override RegexRunner CreateInstance() => new Runner();

            /// <summary>Provides the runner that contains the custom logic implementing the specified regular expression.</summary>
            private sealed class Runner : RegexRunner
            {
                protected override void Scan(ReadOnlySpan<char> inputSpan)
                {
                    if (TryFindNextPossibleStartingPosition(inputSpan) && !TryMatchAtCurrentPosition(inputSpan))
                    {
                        runtextpos = inputSpan.Length;
                    }
                }

                private bool TryFindNextPossibleStartingPosition(ReadOnlySpan<char> inputSpan)
                {
                    int pos = runtextpos;
                    if (pos <= inputSpan.Length - 15 && pos == 0)
                    {
                        return true;
                    }
                    runtextpos = inputSpan.Length;
                    return false;
                }

                private bool TryMatchAtCurrentPosition(ReadOnlySpan<char> inputSpan)
                {
                    int pos = runtextpos;
                    int original_pos = pos;
                    ReadOnlySpan<char> slice = inputSpan.Slice(pos);

                    // Anchor: ^
                    if (pos != 0)
                    {
                        return false;
                    }

                    // Leading [ \t]* (atomic)
                    int idx = slice.IndexOfAnyExcept('\t', ' ');
                    if (idx < 0)
                    {
                        idx = slice.Length;
                    }
                    slice = slice.Slice(idx);
                    pos += idx;

                    // Literal '#'
                    if (slice.IsEmpty || slice[0] != '#')
                    {
                        return false;
                    }

                    // [ \t]* (atomic)
                    idx = slice.Slice(1).IndexOfAnyExcept('\t', ' ');
                    if (idx < 0)
                    {
                        idx = slice.Length - 1;
                    }
                    slice = slice.Slice(idx);
                    pos += idx;

                    // "version" (case-sensitive)
                    if (!slice.Slice(1).StartsWith("version"))
                    {
                        return false;
                    }

                    // [ \t]+ (atomic, requires at least one tab-or-space)
                    idx = slice.Slice(8).IndexOfAnyExcept('\t', ' ');
                    if (idx < 0)
                    {
                        idx = slice.Length - 8;
                    }
                    if (idx == 0)
                    {
                        return false;
                    }
                    slice = slice.Slice(idx);
                    pos += idx;

                    // "300" (case-sensitive)
                    if (!slice.Slice(8).StartsWith("300"))
                    {
                        return false;
                    }

                    // [ \t]+ (atomic, requires at least one tab-or-space)
                    idx = slice.Slice(11).IndexOfAnyExcept('\t', ' ');
                    if (idx < 0)
                    {
                        idx = slice.Length - 11;
                    }
                    if (idx == 0)
                    {
                        return false;
                    }
                    slice = slice.Slice(idx);
                    pos += idx;

                    // "es" (case-sensitive)
                    if (!slice.Slice(11).StartsWith("es"))
                    {
                        return false;
                    }

                    // [ \t]* (atomic)
                    idx = slice.Slice(13).IndexOfAnyExcept('\t', ' ');
                    if (idx < 0)
                    {
                        idx = slice.Length - 13;
                    }
                    slice = slice.Slice(idx);
                    pos += idx;

                    // '$': end of input, or just before a final '\n'
                    if (14 < slice.Length || (13 < slice.Length && slice[13] != '\n'))
                    {
                        return false;
                    }

                    pos += 13;

                    runtextpos = pos;
                    Capture(0, original_pos, pos);
                    return true;
                }
            }
        }
    }
}
