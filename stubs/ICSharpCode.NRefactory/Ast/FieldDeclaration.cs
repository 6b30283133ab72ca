// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a field declaration
namespace ICSharpCode.NRefactory.Ast
{
    public class FieldDeclaration : AbstractNode
    {
    }
}
