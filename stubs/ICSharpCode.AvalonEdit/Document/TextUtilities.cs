// Stand-in for AvalonEdit's TextUtilities (AvalonEdit is not served): new-line helpers.
using System.Text.RegularExpressions;

namespace ICSharpCode.AvalonEdit.Document
{
    public static class TextUtilities
    {
        public static string NormalizeNewLines(string input, string newLine)
        {
            return input == null ? null : Regex.Replace(input, "\r\n|\r|\n", newLine);
        }

        /// <summary>The new-line sequence that ends the given line (1-based), or that of the document's first line.</summary>
        public static string GetNewLineFromDocument(TextDocument document, int lineNumber)
        {
            var line = document.GetLineByNumber(lineNumber);
            if (line.DelimiterLength == 0)
                line = line.PreviousLine ?? document.GetLineByNumber(1);
            return line.DelimiterLength == 0 ? System.Environment.NewLine : document.GetText(line.EndOffset, line.DelimiterLength);
        }
    }
}
