// Stands in for the TreeViewAdv library (not served): the edit control shown over a node while it is edited.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public partial class TreeViewAdv
    {
        internal TreeNodeAdv EditingNode { get; private set; }

        [Browsable(false)]
        public Control CurrentEditor { get; private set; }

        internal EditableControl CurrentEditorOwner { get; private set; }

        internal bool IsEditing
        {
            get { return CurrentEditor != null; }
        }

        internal void DisplayEditor(Control editor, EditableControl owner, TreeNodeAdv node)
        {
            CurrentEditor = editor;
            CurrentEditorOwner = owner;
            EditingNode = node;
            UpdateEditorBounds();
            // the edit control is placed on the tree, also when it was built inside another container
            if (editor.Parent != this && !(editor is Form) && !(editor is ToolStripDropDown))
                Controls.Add(editor);
            editor.BringToFront();
            editor.Show();
            editor.Focus();
            Invalidate();
        }

        internal void HideEditor()
        {
            var editor = CurrentEditor;
            CurrentEditor = null;
            CurrentEditorOwner = null;
            EditingNode = null;
            if (editor != null && editor.Parent == this)
            {
                Controls.Remove(editor);
                Focus();
            }
            Invalidate();
        }

        private void CancelEdit()
        {
            if (CurrentEditorOwner != null)
                CurrentEditorOwner.EndEdit(false);
        }

        internal EditorContext CreateEditorContext(EditableControl owner, TreeNodeAdv node, Control editor)
        {
            var bounds = Rectangle.Empty;
            foreach (var cell in GetCells(node))
            {
                if (cell.Control == owner)
                    bounds = cell.Bounds;
            }
            return new EditorContext
            {
                CurrentNode = node,
                Owner = owner,
                Editor = editor,
                Bounds = bounds,
                DrawContext = CreateDrawContext(null, node, bounds)
            };
        }

        public void UpdateEditorBounds()
        {
            if (CurrentEditor == null || EditingNode == null)
                return;
            EnsureRowMap();
            if (EditingNode.Row < 0)
            {
                CancelEdit();
                return;
            }
            CurrentEditorOwner.SetEditorBounds(CreateEditorContext(CurrentEditorOwner, EditingNode, CurrentEditor));
            CurrentEditorOwner.UpdateEditor(CurrentEditor);
        }
    }
}
