// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a declaration of local variables.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class LocalVariableDeclaration : AbstractNode
    {
        public TypeReference TypeReference { get; set; }

        public List<string> VariableNames { get; } = new List<string>();

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitLocalVariableDeclaration(this, data);
    }
}
