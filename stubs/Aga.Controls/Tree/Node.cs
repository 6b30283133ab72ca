// Stands in for the TreeViewAdv library (not served): a plain node of a hand-made tree model.
using System.Collections.ObjectModel;
using System.Drawing;

namespace Aga.Controls.Tree
{
    public class Node
    {
        private readonly NodeCollection nodes;

        public Node()
            : this(string.Empty)
        {
        }

        public Node(string text)
        {
            Text = text;
            nodes = new NodeCollection(this);
        }

        public string Text { get; set; }

        public object Tag { get; set; }

        public Image Image { get; set; }

        public Node Parent { get; private set; }

        public Collection<Node> Nodes
        {
            get { return nodes; }
        }

        public virtual bool IsLeaf
        {
            get { return nodes.Count == 0; }
        }

        public override string ToString()
        {
            return Text;
        }

        private class NodeCollection : Collection<Node>
        {
            private readonly Node owner;

            public NodeCollection(Node owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Adding only sets Parent: it neither takes the node out of a previous parent's
            /// collection nor reports the insert to any tree model, both of which the library's
            /// node collection does.
            /// </summary>
            protected override void InsertItem(int index, Node item)
            {
                item.Parent = owner;
                base.InsertItem(index, item);
            }

            protected override void SetItem(int index, Node item)
            {
                this[index].Parent = null;
                item.Parent = owner;
                base.SetItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (var node in this)
                    node.Parent = null;
                base.ClearItems();
            }
        }
    }
}
