// Stand-in of the IDE framework's search (ICSharpCode.SharpDevelop.Editor.Search, not served): a match in a file, its
// place (start and end, offset and length) and the highlighted text of its line.
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.Core;
using ICSharpCode.NRefactory;

namespace ICSharpCode.SharpDevelop.Editor.Search
{
    public class SearchResultMatch
    {
        public SearchResultMatch(FileName fileName, Location startLocation, Location endLocation, int offset, int length, HighlightedInlineBuilder builder, HighlightingColor defaultTextColor)
        {
            FileName = fileName;
            StartLocation = startLocation;
            EndLocation = endLocation;
            Offset = offset;
            Length = length;
            Builder = builder;
            DefaultTextColor = defaultTextColor;
        }

        public FileName FileName { get; }

        public Location StartLocation { get; }

        public Location EndLocation { get; }

        public int Offset { get; }

        public int Length { get; }

        public HighlightedInlineBuilder Builder { get; }

        public HighlightingColor DefaultTextColor { get; }

        /// <summary>How the search results pad lists the match.</summary>
        public override string ToString()
        {
            return FileName + "(" + StartLocation.Line + "," + StartLocation.Column + ")";
        }
    }
}
