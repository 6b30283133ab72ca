// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a property declaration; its children are the accessors' statements.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class PropertyDeclaration : AttributedNode
    {
        public TypeReference TypeReference { get; set; }

        public Location BodyStart { get; set; }

        public Location BodyEnd { get; set; }

        public Location GetRegionStart { get; set; }

        public Location GetRegionEnd { get; set; }

        public Location SetRegionStart { get; set; }

        public Location SetRegionEnd { get; set; }

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitPropertyDeclaration(this, data);
    }
}
