// Stand-in of the IDE framework's search results pad (ICSharpCode.SharpDevelop.Editor.Search, not served): holds the
// last results it is given and prints them (title, then one match a line); a match's line is its plain text.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.NRefactory;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop.Editor.Search
{
    public class SearchResultsPad : AbstractPadContent
    {
        static SearchResultsPad instance;
        string title;
        List<SearchResultMatch> matches = new List<SearchResultMatch>();

        public SearchResultsPad()
        {
            instance = this;
        }

        public static SearchResultsPad Instance => instance ?? new SearchResultsPad();

        public override object Control => null;

        public void ShowSearchResults(string title, IEnumerable<SearchResultMatch> matches)
        {
            this.title = title;
            this.matches = matches.ToList();
        }

        public override void BringToFront()
        {
            base.BringToFront();
            Console.WriteLine("{0} ({1})", title, matches.Count);
            foreach (var match in matches)
            {
                Console.WriteLine("  " + match);
            }
        }

        public static HighlightedInlineBuilder CreateInlineBuilder(Location startPosition, Location endPosition, TextDocument document, ISyntaxHighlighter highlighter)
        {
            var line = document.GetLineByNumber(startPosition.Line);
            return new HighlightedInlineBuilder(document.GetText(line));
        }
    }
}
