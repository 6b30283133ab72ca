// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): an attribute on a type or member, with its positional arguments.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class Attribute : AbstractNode
    {
        public string Name { get; set; }

        public List<Expression> PositionalArguments { get; } = new List<Expression>();

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitAttribute(this, data);
    }
}
