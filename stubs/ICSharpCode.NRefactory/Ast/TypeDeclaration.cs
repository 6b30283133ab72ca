// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a class, struct or interface declaration
namespace ICSharpCode.NRefactory.Ast
{
    public class TypeDeclaration : AbstractNode
    {
    }
}
