// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a literal.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class PrimitiveExpression : Expression
    {
        public object Value { get; set; }

        public string StringValue { get; set; }

        public override string ToString() => StringValue;

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitPrimitiveExpression(this, data);
    }
}
