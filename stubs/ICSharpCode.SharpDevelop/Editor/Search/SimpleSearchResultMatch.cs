// Stand-in of the IDE framework's search (ICSharpCode.SharpDevelop.Editor.Search, not served): a match shown by a text
// of its own (an item of a non-code file) instead of its line.
using ICSharpCode.Core;
using ICSharpCode.NRefactory;

namespace ICSharpCode.SharpDevelop.Editor.Search
{
    public class SimpleSearchResultMatch : SearchResultMatch
    {
        readonly string displayText;

        public SimpleSearchResultMatch(FileName fileName, Location position, int offset, string displayText)
            : base(fileName, position, position, offset, 0, null, null)
        {
            this.displayText = displayText;
        }

        public override string ToString()
        {
            return base.ToString() + ": " + displayText;
        }
    }
}
