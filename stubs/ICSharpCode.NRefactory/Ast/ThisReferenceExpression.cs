// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): the this reference.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class ThisReferenceExpression : Expression
    {
        public override string ToString() => "this";

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitThisReferenceExpression(this, data);
    }
}
