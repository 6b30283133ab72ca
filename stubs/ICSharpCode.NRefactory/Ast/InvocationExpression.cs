// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a call; its target is the expression called.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class InvocationExpression : Expression
    {
        public Expression TargetObject { get; set; }

        public List<Expression> Arguments { get; } = new List<Expression>();

        public override string ToString() => TargetObject + "(...)";

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitInvocationExpression(this, data);
    }
}
