// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): the text of an editor, with its lines.
using System;

namespace ICSharpCode.SharpDevelop.Editor
{
    public interface IDocument : ITextBuffer
    {
        new string Text { get; set; }

        int LineCount { get; }

        IDocumentLine GetLine(int lineNumber);

        IDocumentLine GetLineForOffset(int offset);

        int PositionToOffset(int line, int column);

        string GetText(int offset, int length);

        void Replace(int offset, int length, string newText);
    }
}
