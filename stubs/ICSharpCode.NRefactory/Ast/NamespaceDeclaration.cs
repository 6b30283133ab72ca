// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a namespace declaration; its children are the types.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class NamespaceDeclaration : AbstractNode
    {
        public string Name { get; set; }

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitNamespaceDeclaration(this, data);
    }
}
