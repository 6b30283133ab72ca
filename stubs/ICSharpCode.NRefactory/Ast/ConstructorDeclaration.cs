// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a constructor declaration.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class ConstructorDeclaration : AttributedNode
    {
        public List<ParameterDeclarationExpression> Parameters { get; } = new List<ParameterDeclarationExpression>();

        public BlockStatement Body { get; set; } = BlockStatement.Null;

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitConstructorDeclaration(this, data);
    }
}
