// Stands in for the TreeViewAdv library (not served): where an edit control is placed.
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public struct EditorContext
    {
        public TreeNodeAdv CurrentNode { get; set; }

        public Control Editor { get; set; }

        public NodeControl Owner { get; set; }

        public Rectangle Bounds { get; set; }

        public DrawContext DrawContext { get; set; }
    }
}
