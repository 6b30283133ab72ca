// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a simple name.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class IdentifierExpression : Expression
    {
        public string Identifier { get; set; }

        public override string ToString() => Identifier;

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitIdentifierExpression(this, data);
    }
}
