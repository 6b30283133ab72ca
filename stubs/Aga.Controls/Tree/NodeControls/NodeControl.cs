// Stands in for the TreeViewAdv library (not served): a part of a row (text, icon, check box) that draws one value.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class NodeControl : Component
    {
        private TreeViewAdv parent;
        private TreeColumn parentColumn;

        [Browsable(false)]
        public TreeViewAdv Parent
        {
            get { return parent; }
            set
            {
                if (parent == value)
                    return;
                if (parent != null)
                    parent.NodeControls.Remove(this);
                if (value != null)
                    value.NodeControls.Add(this);
            }
        }

        internal void SetParent(TreeViewAdv tree)
        {
            parent = tree;
        }

        public TreeColumn ParentColumn
        {
            get { return parentColumn; }
            set
            {
                parentColumn = value;
                if (parent != null)
                    parent.FullUpdate();
            }
        }

        public int LeftMargin { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public IToolTipProvider ToolTipProvider { get; set; }

        /// <summary>Asked per node whether the control is shown there (Value true by default).</summary>
        public event EventHandler<NodeControlValueEventArgs> IsVisibleValueNeeded;

        public bool IsVisible(TreeNodeAdv node)
        {
            var args = new NodeControlValueEventArgs(node) { Value = true };
            IsVisibleValueNeeded?.Invoke(this, args);
            // A Value that is not a bool, null included, shows the control in this stub; the
            // library converts Value with Convert.ToBoolean, so there a null hides it.
            return !(args.Value is bool) || (bool)args.Value;
        }

        public abstract Size MeasureSize(TreeNodeAdv node, DrawContext context);

        public abstract void Draw(TreeNodeAdv node, DrawContext context);

        public virtual string GetToolTip(TreeNodeAdv node)
        {
            return ToolTipProvider != null ? ToolTipProvider.GetToolTip(node, this) : null;
        }

        public virtual void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
        }

        public virtual void MouseUp(TreeNodeAdvMouseEventArgs args)
        {
        }

        public virtual void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
        {
        }

        public virtual void KeyDown(KeyEventArgs args)
        {
        }

        protected Rectangle GetBounds(TreeNodeAdv node, DrawContext context)
        {
            var r = context.Bounds;
            var s = MeasureSize(node, context);
            return new Rectangle(r.X + LeftMargin, r.Y, s.Width, r.Height);
        }
    }
}
