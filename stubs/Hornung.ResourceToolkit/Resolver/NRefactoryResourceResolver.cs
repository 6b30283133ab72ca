// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): the base of the resolvers of the expression at an editor's caret.
using ICSharpCode.SharpDevelop.Editor;

namespace Hornung.ResourceToolkit.Resolver
{
    public abstract class NRefactoryResourceResolver
    {
        /// <summary>Resolves at the caret of the editor (line and column 0-based).</summary>
        public ResourceResolveResult Resolve(ITextEditor editor, char? charTyped)
        {
            return Resolve(editor.FileName, editor.Document, editor.Caret.Line - 1, editor.Caret.Column - 1, editor.Caret.Offset, charTyped);
        }

        protected abstract ResourceResolveResult Resolve(string fileName, IDocument document, int caretLine, int caretColumn, int caretOffset, char? charTyped);
    }
}
