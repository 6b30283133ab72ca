// Stands in for the TreeViewAdv library (not served): a text node control edited in a TextBox.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    public class NodeTextBox : BaseTextControl
    {
        private const int MinTextBoxWidth = 30;

        public event EventHandler<LabelEventArgs> LabelChanged;

        protected override Size CalculateEditorSize(EditorContext context)
        {
            if (Parent.UseColumns)
                return context.Bounds.Size;
            var size = GetLabelSize(context.CurrentNode, context.DrawContext, GetLabel(context.CurrentNode));
            return new Size(Math.Max(size.Width + Font.Height, MinTextBoxWidth), Math.Max(size.Height + 4, context.Bounds.Height));
        }

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            // This stub hooks no KeyDown or TextChanged handler to the TextBox; the library's
            // does, ending the edit on Enter or Escape and resizing the box as the text changes.
            var textBox = new TextBox();
            SetEditControlProperties(textBox, node);
            textBox.Text = GetLabel(node);
            return textBox;
        }

        protected virtual void SetEditControlProperties(Control control, TreeNodeAdv node)
        {
            control.Font = Font;
            var textBox = control as TextBox;
            if (textBox != null)
            {
                textBox.TextAlign = TextAlign;
                textBox.BorderStyle = BorderStyle.FixedSingle;
            }
        }

        protected override void DisposeEditor(Control editor)
        {
            editor.Dispose();
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            var oldLabel = GetLabel(node);
            var label = editor.Text;
            if (oldLabel != label)
            {
                SetLabel(node, label);
                OnLabelChanged(node.Tag, oldLabel, label);
            }
        }

        protected void OnLabelChanged(object subject, string oldLabel, string newLabel)
        {
            LabelChanged?.Invoke(this, new LabelEventArgs(subject, oldLabel, newLabel));
        }
    }
}
