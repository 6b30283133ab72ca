// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a member access (target.Member)
namespace ICSharpCode.NRefactory.Ast
{
    public class MemberReferenceExpression : Expression
    {
    }
}
