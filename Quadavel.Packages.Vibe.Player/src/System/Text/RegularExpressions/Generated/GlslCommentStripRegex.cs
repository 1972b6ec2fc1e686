#nullable disable warnings

namespace System.Text.RegularExpressions.Generated
{
    using System;
    using System.Buffers;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;

    /// <summary>Custom Regex derived type for pattern //[^\n]*|/\*.*?\*/.</summary>
    [GeneratedCode("System.Text.RegularExpressions.Generator", "11.0.15.3018")]
    [SkipLocalsInit]
    internal sealed class GlslCommentStripRegex : Regex
    {
        /// <summary>Cached, thread-safe singleton instance.</summary>
        internal static readonly GlslCommentStripRegex Instance = new GlslCommentStripRegex();

        /// <summary>Initializes the instance.</summary>
        private GlslCommentStripRegex()
        {
            pattern = "//[^\\n]*|/\\*.*?\\*/";
            roptions = RegexOptions.Singleline;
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
                    if (pos <= inputSpan.Length - 2)
                    {
                        int tmp = inputSpan.Slice(pos).IndexOfAny(Utilities.s_indexOfAnyStrings_OrdinalIgnoreCase_8F486B68D3E5AB1A9620ED85361BA166C8923346AA2C2AA2351D32A521F6EF90);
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
                    int capturepos = 0;
                    ReadOnlySpan<char> slice = inputSpan.Slice(pos);

                    // Both alternatives begin with '/'
                    if (slice.IsEmpty || slice[0] != '/')
                    {
                        return false;
                    }
                    if ((uint)slice.Length < 2)
                    {
                        return false;
                    }

                    switch (slice[1])
                    {
                        case '/':
                            {
                                // [^\n]*
                                int idx = slice.Slice(2).IndexOf('\n');
                                if (idx < 0)
                                {
                                    idx = slice.Length - 2;
                                }
                                pos += 2 + idx;
                                break;
                            }
                        case '*':
                            {
                                pos += 2;
                                slice = inputSpan.Slice(pos);
                                // Lazy .*? up to the first "*/"
                                capturepos = pos;
                                while (!slice.StartsWith("*/"))
                                {
                                    if (Utilities.s_hasTimeout)
                                    {
                                        CheckTimeout();
                                    }
                                    pos = capturepos;
                                    slice = inputSpan.Slice(pos);
                                    if (slice.IsEmpty)
                                    {
                                        return false;
                                    }
                                    pos++;
                                    slice = inputSpan.Slice(pos);
                                    capturepos = slice.IndexOf("*/");
                                    if (capturepos < 0)
                                    {
                                        return false;
                                    }
                                    pos += capturepos;
                                    slice = inputSpan.Slice(pos);
                                    capturepos = pos;
                                }
                                // "*/"
                                pos += 2;
                                break;
                            }
                        default:
                            return false;
                    }

                    runtextpos = pos;
                    Capture(0, original_pos, pos);
                    return true;
                }
            }
        }
    }
}
