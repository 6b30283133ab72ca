// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a parameter of a method.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class ParameterDeclarationExpression : Expression
    {
        public string ParameterName { get; set; }

        public TypeReference TypeReference { get; set; }

        public ParameterModifiers ParamModifier { get; set; }

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitParameterDeclarationExpression(this, data);
    }
}
