// Stands in for the TreeViewAdv library (not served): a node control that shows its value as a check box and
// toggles it on click.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Aga.Controls.Tree.NodeControls
{
    public class NodeCheckBox : InteractiveControl
    {
        private const int CheckBoxSize = 13;

        public bool ThreeState { get; set; }

        public event EventHandler<TreePathEventArgs> CheckStateChanged;

        protected virtual CheckState GetCheckState(TreeNodeAdv node)
        {
            var value = GetValue(node);
            if (value is CheckState)
                return (CheckState)value;
            if (value is bool)
                return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            return ThreeState && value == null && !string.IsNullOrEmpty(DataPropertyName) ? CheckState.Indeterminate : CheckState.Unchecked;
        }

        protected virtual void SetCheckState(TreeNodeAdv node, CheckState value)
        {
            var old = GetValue(node);
            if (old is CheckState || (VirtualMode && ThreeState))
                SetValue(node, value);
            else
                SetValue(node, value == CheckState.Checked);
            CheckStateChanged?.Invoke(this, new TreePathEventArgs(Parent.GetPath(node)));
        }

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            return new Size(CheckBoxSize, CheckBoxSize);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var r = context.Bounds;
            var location = new Point(r.X, r.Y + (r.Height - CheckBoxSize) / 2);
            CheckBoxState state;
            switch (GetCheckState(node))
            {
                case CheckState.Checked:
                    state = CheckBoxState.CheckedNormal;
                    break;
                case CheckState.Indeterminate:
                    state = CheckBoxState.MixedNormal;
                    break;
                default:
                    state = CheckBoxState.UncheckedNormal;
                    break;
            }
            CheckBoxRenderer.DrawCheckBox(context.Graphics, location, state);
        }

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            // Any left click that reaches this control toggles the box, wherever it falls in the
            // cell, whereas the library's check box toggles only when the click lies inside the
            // drawn box.
            if (args.Button != MouseButtons.Left || !IsEditEnabled(args.Node))
                return;
            args.Handled = true;
            var state = GetCheckState(args.Node);
            CheckState next;
            if (state == CheckState.Unchecked)
                next = CheckState.Checked;
            else if (state == CheckState.Checked && ThreeState)
                next = CheckState.Indeterminate;
            else
                next = CheckState.Unchecked;
            SetCheckState(args.Node, next);
            Parent.Invalidate();
        }

        public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
        {
            args.Handled = true;
        }
    }
}
