// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a field declaration (one or more names of one type).
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class FieldDeclaration : AttributedNode
    {
        public TypeReference TypeReference { get; set; }

        public List<string> FieldNames { get; } = new List<string>();

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitFieldDeclaration(this, data);
    }
}
