// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a member access (target.Member).
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class MemberReferenceExpression : Expression
    {
        public Expression TargetObject { get; set; }

        public string MemberName { get; set; }

        public override string ToString() => TargetObject + "." + MemberName;

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitMemberReferenceExpression(this, data);
    }
}
