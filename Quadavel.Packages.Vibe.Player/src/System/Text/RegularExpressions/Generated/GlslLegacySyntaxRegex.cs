#nullable disable warnings

namespace System.Text.RegularExpressions.Generated
{
    using System;
    using System.Buffers;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    /// <summary>Custom Regex derived type for pattern \b(attribute|varying|gl_FragColor)\b|\btexture2D\s*\(.</summary>
    [GeneratedCode("System.Text.RegularExpressions.Generator", "11.0.15.3018")]
    [SkipLocalsInit]
    internal sealed class GlslLegacySyntaxRegex : Regex
    {
        /// <summary>Cached, thread-safe singleton instance.</summary>
        internal static readonly GlslLegacySyntaxRegex Instance = new GlslLegacySyntaxRegex();

        /// <summary>Initializes the instance.</summary>
        private GlslLegacySyntaxRegex()
        {
            pattern = "\\b(attribute|varying|gl_FragColor)\\b|\\btexture2D\\s*\\(";
            roptions = RegexOptions.None;
            ValidateMatchTimeout(Utilities.s_defaultTimeout);
            internalMatchTimeout = Utilities.s_defaultTimeout;
            factory = new RunnerFactory();
            capsize = 2;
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
                    if (pos <= inputSpan.Length - 7)
                    {
                        int tmp = inputSpan.Slice(pos).IndexOfAny(Utilities.s_indexOfAnyStrings_Ordinal_FAAE3EF3B2AE0CD3062E5E055321663EA1D0A79EBBC5F7089091DDD1AA85FCBE);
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

                    // \b at the start of either alternative
                    if (!Utilities.IsPreWordCharBoundary(inputSpan, pos))
                    {
                        UncaptureUntil(0);
                        return false;
                    }
                    int alternationCrawlpos = Crawlpos();

                    // 1st alternative: (attribute|varying|gl_FragColor)\b
                    capturepos = pos;
                    int keywordLength = 0;
                    if (!slice.IsEmpty)
                    {
                        switch (slice[0])
                        {
                            case 'a':
                                if (slice.Slice(1).StartsWith("ttribute"))
                                {
                                    keywordLength = 9;
                                }
                                break;
                            case 'v':
                                if (slice.Slice(1).StartsWith("arying"))
                                {
                                    keywordLength = 7;
                                }
                                break;
                            case 'g':
                                if (slice.Slice(1).StartsWith("l_FragColor"))
                                {
                                    keywordLength = 12;
                                }
                                break;
                        }
                    }
                    if (keywordLength > 0)
                    {
                        pos += keywordLength;
                        Capture(1, capturepos, pos);
                        if (Utilities.IsPostWordCharBoundary(inputSpan, pos))
                        {
                            runtextpos = pos;
                            Capture(0, original_pos, pos);
                            return true;
                        }
                    }

                    // 2nd alternative: texture2D\s*\(
                    pos = original_pos;
                    slice = inputSpan.Slice(pos);
                    UncaptureUntil(alternationCrawlpos);
                    if (!slice.StartsWith("texture2D"))
                    {
                        UncaptureUntil(0);
                        return false;
                    }
                    int charloop_ending_pos = 9;
                    for (; (uint)charloop_ending_pos < (uint)slice.Length && char.IsWhiteSpace(slice[charloop_ending_pos]); charloop_ending_pos++)
                    {
                    }
                    slice = slice.Slice(charloop_ending_pos);
                    pos += charloop_ending_pos;
                    // Literal '('
                    if (slice.IsEmpty || slice[0] != '(')
                    {
                        UncaptureUntil(0);
                        return false;
                    }
                    pos++;

                    runtextpos = pos;
                    Capture(0, original_pos, pos);
                    return true;

                    [MethodImpl(MethodImplOptions.AggressiveInlining)]
                    void UncaptureUntil(int capturePosition)
                    {
                        while (Crawlpos() > capturePosition)
                            Uncapture();
                    }
                }
            }
        }
    }
}
