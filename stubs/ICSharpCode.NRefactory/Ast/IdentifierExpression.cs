// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a simple name
namespace ICSharpCode.NRefactory.Ast
{
    public class IdentifierExpression : Expression
    {
    }
}
