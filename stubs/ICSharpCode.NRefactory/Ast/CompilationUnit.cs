// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): the root node of a parsed file.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public class CompilationUnit : AbstractNode
    {

        public override object AcceptVisitor(IAstVisitor visitor, object data) => visitor.VisitCompilationUnit(this, data);
    }
}
