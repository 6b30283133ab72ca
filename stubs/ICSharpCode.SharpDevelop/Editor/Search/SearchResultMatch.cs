// Stand-in of the IDE framework's search (ICSharpCode.SharpDevelop.Editor.Search, not served): a match in a file, where
// it is; the highlighted line and colour the results pad would draw are handed in (this pad prints the place).
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.Core;
using ICSharpCode.NRefactory;

namespace ICSharpCode.SharpDevelop.Editor.Search
{
    public class SearchResultMatch
    {
        readonly FileName fileName;
        readonly Location startLocation;

        public SearchResultMatch(FileName fileName, Location startLocation, Location endLocation, int offset, int length, HighlightedInlineBuilder builder, HighlightingColor defaultTextColor)
        {
            this.fileName = fileName;
            this.startLocation = startLocation;
        }

        /// <summary>How the search results pad lists the match.</summary>
        public override string ToString()
        {
            return fileName + "(" + startLocation.Line + "," + startLocation.Column + ")";
        }
    }
}
