// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the result of parsing one file.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class ParseInformation
    {
        public ParseInformation(ICompilationUnit compilationUnit)
        {
            CompilationUnit = compilationUnit;
        }

        public ICompilationUnit CompilationUnit { get; }
    }
}
