// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): the root node of a parsed file
namespace ICSharpCode.NRefactory.Ast
{
    public class CompilationUnit : AbstractNode
    {
    }
}
