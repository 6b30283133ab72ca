// Stands in for the TreeViewAdv library (not served): a node control whose value is changed in an edit
// control shown over the node (BeginEdit, then EndEdit with or without applying the change).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class EditableControl : InteractiveControl
    {
        private Control editor;
        private TreeNodeAdv editNode;
        private bool wasSelectedOnMouseDown;

        public bool EditOnClick { get; set; }

        public event CancelEventHandler EditorShowing;

        public event EventHandler EditorHided;

        public event EventHandler ChangesApplied;

        /// <summary>Shows the edit control over the tree's current node.</summary>
        public void BeginEdit()
        {
            var tree = Parent;
            var node = tree != null ? tree.CurrentNode ?? tree.SelectedNode : null;
            if (node == null || editor != null || !IsEditEnabled(node))
                return;
            if (tree.IsEditing)
                tree.CurrentEditorOwner.EndEdit(true);
            var args = new CancelEventArgs();
            OnEditorShowing(args);
            if (args.Cancel)
                return;
            tree.EnsureVisible(node);
            editNode = node;
            editor = CreateEditor(node);
            editor.KeyDown += Editor_KeyDown;
            editor.Leave += Editor_Leave;
            tree.DisplayEditor(editor, this, node);
            OnBeginEdit(node, editor);
        }

        /// <summary>Closes the edit control; with applyChanges its value is written to the node first.</summary>
        public void EndEdit(bool applyChanges)
        {
            if (editor == null)
                return;
            var closing = editor;
            var node = editNode;
            editor = null;
            editNode = null;
            closing.KeyDown -= Editor_KeyDown;
            closing.Leave -= Editor_Leave;
            try
            {
                if (applyChanges)
                {
                    DoApplyChanges(node, closing);
                    ChangesApplied?.Invoke(this, EventArgs.Empty);
                }
            }
            finally
            {
                Parent?.HideEditor();
                DisposeEditor(closing);
                EditorHided?.Invoke(this, EventArgs.Empty);
                OnEndEdit();
                Parent?.FullUpdate();
            }
        }

        protected virtual void OnEditorShowing(CancelEventArgs args)
        {
            EditorShowing?.Invoke(this, args);
        }

        protected abstract Control CreateEditor(TreeNodeAdv node);

        protected abstract void DisposeEditor(Control editor);

        protected abstract void DoApplyChanges(TreeNodeAdv node, Control editor);

        protected virtual void OnBeginEdit(TreeNodeAdv node, Control editor)
        {
        }

        protected virtual void OnEndEdit()
        {
        }

        protected virtual Size CalculateEditorSize(EditorContext context)
        {
            return context.Bounds.Size;
        }

        /// <summary>Places the edit control at the node control's cell.</summary>
        public virtual void SetEditorBounds(EditorContext context)
        {
            var size = CalculateEditorSize(context);
            if (context.Editor != null)
                context.Editor.Bounds = new Rectangle(context.Bounds.Location, size);
        }

        /// <summary>Called when the tree lays out anew while the edit control is shown.</summary>
        public virtual void UpdateEditor(Control control)
        {
        }

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            wasSelectedOnMouseDown = args.Node != null && args.Node.IsSelected && Parent.SelectedNodes.Count == 1;
        }

        public override void MouseUp(TreeNodeAdvMouseEventArgs args)
        {
            if (EditOnClick && wasSelectedOnMouseDown && args.Button == MouseButtons.Left && args.ModifierKeys == Keys.None)
            {
                args.Handled = true;
                BeginEdit();
            }
            wasSelectedOnMouseDown = false;
        }

        public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
        {
            wasSelectedOnMouseDown = false;
        }

        public override void KeyDown(KeyEventArgs args)
        {
            if (args.KeyCode == Keys.F2 && Parent.CurrentNode != null && IsEditEnabled(Parent.CurrentNode))
            {
                args.Handled = true;
                BeginEdit();
            }
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                EndEdit(false);
            }
            else if (e.KeyCode == Keys.Enter && !e.Shift && !(sender is TextBoxBase && ((TextBoxBase)sender).Multiline))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                EndEdit(true);
            }
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            EndEdit(true);
        }
    }
}
