/*
 * Shows and edits module browser node labels in a tree using virtual mode, so values are read and
 * written only through the ValueNeeded and ValuePushed handlers. When an editor opens, the
 * selected node's tag is stored in editNode. While editNode is set, that node shows and receives
 * its Name instead of its Text, and ending the edit clears it. Committing an edit of a named node
 * renames it, and NodeRenaming subscribers can veto the rename.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using NLog;

namespace Ranorex.Controls.Tree
{
    internal class NodeModuleTextBox : NodeTextBoxAdv
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Node whose editor is open. The EditorShowing handler sets it and OnEndEdit clears it;
        /// only the row whose tag matches it uses Name rather than Text.
        /// </summary>
        private ModuleBrowserNode editNode;

        public NodeModuleTextBox()
        {
            // Virtual mode sends value reads and writes through the ValueNeeded and ValuePushed
            // handlers registered below.
            VirtualMode = true;
            EditorShowing += NodeModuleTextBox_EditorShowing;
            ValueNeeded += NodeModuleTextBox_ValueNeeded;
            ValuePushed += NodeModuleTextBox_ValuePushed;
        }

        /// <summary>
        /// Raised when the node already carries the new name; setting Cancel restores the old name
        /// and skips the ModulePath reset.
        /// </summary>
        public event EventHandler<LabelCancelEventArgs> NodeRenaming;

        protected override void Dispose(bool disposing)
        {
            ValueNeeded -= NodeModuleTextBox_ValueNeeded;
            ValuePushed -= NodeModuleTextBox_ValuePushed;
            EditorShowing -= NodeModuleTextBox_EditorShowing;

            base.Dispose(disposing);
        }

        protected override void OnEndEdit()
        {
            // Cleared before the base call so the node goes back to showing Text on the next
            // ValueNeeded.
            editNode = null;
            base.OnEndEdit();
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            var namedTreeNode = node.Tag as IModuleBrowserNodeWithName;
            if (namedTreeNode != null)
            {
                var oldName = namedTreeNode.Name;
                var newName = editor.Text;
                if (oldName != newName)
                {
                    var labelArgs = new LabelCancelEventArgs(namedTreeNode, oldName, newName);
                    // The name is applied before the event, so handlers see the node already
                    // renamed. With no subscriber the rename stands.
                    namedTreeNode.Name = newName;
                    if (NodeRenaming != null)
                    {
                        NodeRenaming(this, labelArgs);
                        if (labelArgs.Cancel)
                        {
                            namedTreeNode.Name = oldName;
                            return;
                        }
                    }
                    // Only an accepted rename of a module node empties its ModulePath. An
                    // unchanged name raises no event and changes nothing.
                    if (namedTreeNode is ModuleBrowserModuleNode)
                    {
                        ((ModuleBrowserModuleNode)namedTreeNode).ModulePath = String.Empty;
                    }
                }
            }
            else
            {
                base.DoApplyChanges(node, editor);
            }
        }

        private void NodeModuleTextBox_EditorShowing(object sender, CancelEventArgs e)
        {
            try
            {
                // Parent or its selected node may be missing. The failure is only logged, editNode
                // keeps its previous value and the editor is not cancelled.
                editNode = Parent.SelectedNode.Tag as ModuleBrowserNode;
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Error on editor showing. " + ex);
            }
        }

        private void NodeModuleTextBox_ValuePushed(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
            {
                return;
            }

            var modTree = e.Node.Tag as IModuleBrowserNodeWithName;

            // Example: while the node tagged X is being edited, X's row gets the typed string as
            // its Name, and every other row writes to Text.
            if (modTree != null && editNode != null && editNode == e.Node.Tag)
            {
                modTree.Name = (string)e.Value;
            }
            else
            {
                ((ModuleBrowserNode)e.Node.Tag).Text = (string)e.Value;
            }
        }

        private void NodeModuleTextBox_ValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
            {
                return;
            }

            var modTree = e.Node.Tag as IModuleBrowserNodeWithName;

            // Mirrors the ValuePushed rule, so the editor opens on a named node's Name while other
            // rows keep showing Text.
            if (modTree != null && editNode != null && editNode == e.Node.Tag)
            {
                e.Value = modTree.Name;
            }
            else
            {
                e.Value = ((ModuleBrowserNode)e.Node.Tag).Text;
            }
        }

    }

    /// <summary>
    /// Label event arguments that let NodeRenaming handlers veto a rename; Cancel starts as false.
    /// </summary>
    internal class LabelCancelEventArgs : LabelEventArgs
    {
        public LabelCancelEventArgs(object obj, string oldLabel, string newLabel)
            : base(obj, oldLabel, newLabel)
        {
            Cancel = false;
        }

        public bool Cancel { get; set; }
    }
}
