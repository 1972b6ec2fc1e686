#nullable disable warnings

namespace System.Text.RegularExpressions.Generated
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    /// <summary>Custom Regex derived type for pattern ^[ \t]*#[ \t]*version\b[^\r\n]*.</summary>
    [GeneratedCode("System.Text.RegularExpressions.Generator", "11.0.15.3018")]
    [SkipLocalsInit]
    internal sealed class GlslVersionLineRegex : Regex
    {
        /// <summary>Cached, thread-safe singleton instance.</summary>
        internal static readonly GlslVersionLineRegex Instance = new GlslVersionLineRegex();

        /// <summary>Initializes the instance.</summary>
        private GlslVersionLineRegex()
        {
            pattern = "^[ \\t]*#[ \\t]*version\\b[^\\r\\n]*";
            roptions = RegexOptions.Multiline;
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
                    while (TryFindNextPossibleStartingPosition(inputSpan))
                    {
                        if (TryMatchAtCurrentPosition(inputSpan) || runtextpos == inputSpan.Length)
                        {
                            break;
                        }
                        runtextpos++;

                        if (Utilities.s_hasTimeout)
                        {
                            CheckTimeout();
                        }
                    }
                }

                private bool TryFindNextPossibleStartingPosition(ReadOnlySpan<char> inputSpan)
                {
                    int pos = runtextpos;
                    if (pos <= inputSpan.Length - 8)
                    {
                        int tmp;
                        if (pos > 0 && inputSpan[pos - 1] != '\n')
                        {
                            int idx = inputSpan.Slice(pos).IndexOf('\n');
                            if ((uint)idx > (uint)(inputSpan.Length - pos - 1))
                            {
                                runtextpos = inputSpan.Length;
                                return false;
                            }
                            pos += idx + 1;
                            if (pos > inputSpan.Length - 8)
                            {
                                runtextpos = inputSpan.Length;
                                return false;
                            }
                            runtextpos = pos;
                        }

                        tmp = inputSpan.Slice(pos).IndexOfAny('\t', ' ', '#');
                        if (tmp >= 0)
                        {
                            runtextpos = pos + tmp;
                            return true;
                        }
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
                    if (pos > 0 && inputSpan[pos - 1] != '\n')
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

                    // "version"
                    if (!slice.Slice(1).StartsWith("version"))
                    {
                        return false;
                    }

                    // \b
                    if (!Utilities.IsPostWordCharBoundary(inputSpan, pos + 8))
                    {
                        return false;
                    }

                    // [^\r\n]* (atomic)
                    idx = slice.Slice(8).IndexOfAny('\n', '\r');
                    if (idx < 0)
                    {
                        idx = slice.Length - 8;
                    }
                    slice = slice.Slice(8 + idx);
                    pos += 8 + idx;

                    runtextpos = pos;
                    Capture(0, original_pos, pos);
                    return true;
                }
            }
        }
    }
}
