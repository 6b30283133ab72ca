// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a block of statements; Null where a member has no body.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class BlockStatement : AbstractNode
    {
        public static readonly BlockStatement Null = new NullBlockStatement();

        sealed class NullBlockStatement : BlockStatement
        {
            public override bool IsNull => true;
        }

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitBlockStatement(this, data);
    }
}
