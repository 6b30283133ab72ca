// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a constructor declaration
namespace ICSharpCode.NRefactory.Ast
{
    public class ConstructorDeclaration : AbstractNode
    {
    }
}
