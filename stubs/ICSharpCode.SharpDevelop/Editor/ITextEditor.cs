// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): the editor of a code file.
using System;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Editor
{
    public interface ITextEditor : IServiceProvider
    {
        FileName FileName { get; }

        IDocument Document { get; }

        ITextEditorCaret Caret { get; }

        ILanguageBinding Language { get; }

        void JumpTo(int line, int column);

        void ClearSelection();
    }
}
