// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a literal
namespace ICSharpCode.NRefactory.Ast
{
    public class PrimitiveExpression : Expression
    {
    }
}
