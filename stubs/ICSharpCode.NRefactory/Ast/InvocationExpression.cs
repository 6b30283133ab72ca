// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a call
namespace ICSharpCode.NRefactory.Ast
{
    public class InvocationExpression : Expression
    {
    }
}
