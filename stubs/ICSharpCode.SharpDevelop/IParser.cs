// Stand-in of the IDE framework's parser interface (ICSharpCode.SharpDevelop, not served): reads a code file into the code model.
using ICSharpCode.SharpDevelop.Dom;

namespace ICSharpCode.SharpDevelop
{
    public interface IParser
    {
        bool CanParse(string fileName);

        ICompilationUnit Parse(IProjectContent projectContent, string fileName, ITextBuffer fileContent);
    }
}
