// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a using directive of a file.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class UsingDeclaration : AbstractNode
    {
        public string Name { get; set; }

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitUsingDeclaration(this, data);
    }
}
