// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a property declaration
namespace ICSharpCode.NRefactory.Ast
{
    public class PropertyDeclaration : AbstractNode
    {
    }
}
