// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a node of the syntax tree.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public interface INode
    {
        INode Parent { get; set; }

        List<INode> Children { get; }

        Location StartLocation { get; set; }

        Location EndLocation { get; set; }

        object AcceptVisitor(IAstVisitor visitor, object data);
    }
}
