// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): the base of the syntax tree nodes: parent, children and position.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public abstract class AbstractNode : INode
    {
        public INode Parent { get; set; }

        public List<INode> Children { get; } = new List<INode>();

        public Location StartLocation { get; set; }

        public Location EndLocation { get; set; }

        public virtual bool IsNull => false;

        public void AddChild(INode child)
        {
            if (child == null)
                return;
            child.Parent = this;
            Children.Add(child);
        }

        public object AcceptChildren(IAstVisitor visitor, object data)
        {
            foreach (var child in Children.ToArray())
                child.AcceptVisitor(visitor, data);
            return null;
        }

        public abstract object AcceptVisitor(IAstVisitor visitor, object data);
    }
}
