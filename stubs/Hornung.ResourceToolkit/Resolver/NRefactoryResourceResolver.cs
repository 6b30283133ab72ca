// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): the base of the resolvers of the expression at an editor's caret.
using ICSharpCode.SharpDevelop.Editor;

namespace Hornung.ResourceToolkit.Resolver
{
    public abstract class NRefactoryResourceResolver
    {
        protected abstract ResourceResolveResult Resolve(string fileName, IDocument document, int caretLine, int caretColumn, int caretOffset, char? charTyped);
    }
}
