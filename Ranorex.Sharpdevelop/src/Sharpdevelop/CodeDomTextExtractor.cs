/*
 * Cuts a member's source text out of a code string by counting line breaks until it reaches the
 * member's first and last lines. The main method scans forward with a helper that finds the next
 * line break. Both share one mutable segment object, which the helper overwrites and returns on
 * every hit, so each call invalidates the previous result.
 */
using ICSharpCode.SharpDevelop.Dom;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// This class is needed to replace the methods of the internal class LineDelimiterSegment we can't access or copy
    /// When extending this class please replace the black box calls of the LineDelimiterSegment class explicitly with proper code
    /// </summary>
    public class CodeDomTextExtractor
    {
        /// <summary>
        /// A single instance that NextDelimiter reuses; every local variable holding a delimiter
        /// refers to this same object.
        /// </summary>
        private readonly LineDelimiterSegment lineDelimiterSegment = new LineDelimiterSegment();
        internal string GetMemberFullText(string code, AbstractMember member)
        {
            var fullText = string.Empty;
            if (member != null)
            {
                var currentLine = 1;
                var startMemberLine = member.Region.BeginLine;
                var endMemberLine = member.BodyRegion.EndLine;
                var lastDelimiter = lineDelimiterSegment;
                // Resets the shared segment so the scan starts at offset 0, since an earlier call
                // left its last values here.
                lastDelimiter.Offset = 0;
                lastDelimiter.Length = 0;
                var textIndex = 0;
                // Skips startMemberLine - 1 line breaks, which leaves the scan at the first
                // character of the member's first line.
                while (currentLine < startMemberLine)
                {
                    lastDelimiter = NextDelimiter(code, lastDelimiter.Offset + lastDelimiter.Length);
                    if (lastDelimiter == null)
                        return string.Empty;

                    currentLine++;
                }
                textIndex = lastDelimiter.Offset + lastDelimiter.Length;

                while (currentLine <= endMemberLine)
                {
                    lastDelimiter = NextDelimiter(code, lastDelimiter.Offset + lastDelimiter.Length);
                    // An end line with no line break after it also returns empty.
                    if (lastDelimiter == null)
                        return string.Empty;

                    currentLine++;
                }
                var length = lastDelimiter.Offset - textIndex;
                if (textIndex + length <= code.Length)
                    fullText = code.Substring(textIndex, length);

            }
            return fullText;
        }
        private class LineDelimiterSegment
        {
            internal int Offset;
            internal int Length;
        }

        private LineDelimiterSegment NextDelimiter(string text, int offset)
        {
            for (var i = offset; i < text.Length; ++i)
            {
                switch (text[i])
                {
                    // A "\r\n" pair counts as one two-character break, and a lone '\r' counts as
                    // one break of length 1.
                    case '\r':
                        if (i + 1 < text.Length && text[i + 1] == '\n')
                        {
                            lineDelimiterSegment.Offset = i;
                            lineDelimiterSegment.Length = 2;
                            return lineDelimiterSegment;
                        }
                        lineDelimiterSegment.Offset = i;
                        lineDelimiterSegment.Length = 1;
                        return lineDelimiterSegment;
                    case '\n':
                        lineDelimiterSegment.Offset = i;
                        lineDelimiterSegment.Length = 1;
                        return lineDelimiterSegment;
                }
            }
            return null;
        }
    }
}
