// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a class, struct or interface declaration; its children are the members.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class TypeDeclaration : AttributedNode
    {
        public ClassType Type { get; set; }

        public List<TypeReference> BaseTypes { get; } = new List<TypeReference>();

        public Location BodyStartLocation { get; set; }

        public override string ToString() => "[TypeDeclaration " + Name + "]";

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitTypeDeclaration(this, data);
    }
}
