// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a method declaration
namespace ICSharpCode.NRefactory.Ast
{
    public class MethodDeclaration : AbstractNode
    {
    }
}
