/*
 * Provides an inline tree-node editor that shows and changes a repository node's RxPath through an
 * RxPathEditor. CreateEditor builds the editor, picks a completion source, fills it from the
 * node's tag and places the caret. The editor's events keep the shared field _label current and
 * end editing on Leave, Escape or a valid text change. DoApplyChanges writes _label back to the
 * node and raises LabelChanged only when it differs from the stored path and parses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
    internal class NodeRxPathEditor : BaseTextControl
    {
        private RxPath               basePath          = RxPath.Parse("");
        /// <summary>
        /// Default completion root is the host adapter's element; SetCompletionProviderRoot
        /// replaces it, and null makes CreateEditor fall back to the repository entry.
        /// </summary>
        private Element              completionProviderRootElement         = ((IAdapter)Host.Current).Element;
        /// <summary>
        /// Lower bound for the editor width in non-column layout, used by CalculateEditorSize.
        /// </summary>
        private const int            MinTextBoxWidth   = 100;
        /// <summary>
        /// Latest editor text; CalculateEditorSize sizes from it and DoApplyChanges compares it
        /// with the node's stored path.
        /// </summary>
        private string               _label;
        private RxPathEditor editor;
        private RepositoryEditor owner;
        /// <summary>
        /// Set when editing starts without a click on this control; consumed by the first
        /// SizeChanged of the editor.
        /// </summary>
        private bool scrollToEndOnEdit;

        public event EventHandler LabelChanged;

        public event EventHandler TabPressed;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RepositoryEditor Owner
        {
            get { return (owner); }
            set { owner = value; }
        }

        public RxPathEditor RxPathEditor
        {
            get { return (editor); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RxPath BasePath
        {
            get { return (basePath); }
            // Also pushed to an open editor so its hint stays in sync; new editors copy it in
            // CreateEditor.
            set
            {
                basePath = value;
                if (editor != null)
                {
                    editor.BasePathHint = basePath;
                }
            }
        }

        /// <summary>
        /// Takes effect only for editors created afterwards.
        /// </summary>
        public void SetCompletionProviderRoot(Element element)
        {
            completionProviderRootElement = element;
        }
        
        /// <summary>
        /// F2 starts editing only when a node is current; marking it handled keeps the tree from
        /// processing the key too.
        /// </summary>
        public override void KeyDown(KeyEventArgs args)
        {
            if (args.KeyCode == Keys.F2 && Parent.CurrentNode != null)
            {
                args.Handled = true;
                BeginEdit();
            }
        }

        protected override Size CalculateEditorSize(EditorContext context)
        {
            // With columns the editor fills the cell; otherwise width is label width plus one font
            // height, at least MinTextBoxWidth, e.g. label 60 and font 15 give max(75, 100) = 100.
            if (Parent.UseColumns)
            {
                return context.Bounds.Size;
            }
            else
            {
                Size size = GetLabelSize(context.CurrentNode, context.DrawContext, _label);
                return new Size(Math.Max(size.Width + Font.Height, MinTextBoxWidth), size.Height);
            }
        }

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            // Owner must be set before editing starts, since its Repository is read here.
            var rxPathEditor = new RxPathEditor
            {
                Parent = owner,                
                BasePathHint = basePath,
                DataProvider = owner.Repository.VariableStore
            };
            rxPathEditor.ApplyTheme();

            var repoNode = node.Tag as RanorexTreeNode;
            var entry = (repoNode != null) ? (repoNode.Tag as RepositoryEntry) : null;
            rxPathEditor.SupportEditMode = false;

            // Completion priority: live element root first, then the node's repository entry, else
            // no completion.
            if (completionProviderRootElement != null)
            {
                rxPathEditor.CompletionProvider = new LiveCompletionProvider(completionProviderRootElement);             
            }
            else if (entry != null)
            {
                rxPathEditor.CompletionProvider = new RepoEntryCompletionProvider(entry);
            }
            else
            {
                rxPathEditor.CompletionProvider = null;
            }

            rxPathEditor.Enabled = true;
            rxPathEditor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            rxPathEditor.Margin = new Padding(2, 0, 2, 0);
            rxPathEditor.Name = "rxPathEditor";
            rxPathEditor.Padding = new Padding(2, 0, 2, 1);

            // Text and _label are filled before the handlers below are attached, so this
            // assignment does not reach them.
            SetRxPathEditorText(node.Tag as RanorexTreeNode, rxPathEditor);
            rxPathEditor.RxTextUpdated += rxPathEditor_RxTextUpdated;
            rxPathEditor.SizeChanged += rxPathEditor_SizeChanged;
            rxPathEditor.RxTextChanged += rxPathEditor_RxTextChanged;
            rxPathEditor.KeyDown += rxPathEditor_KeyDown;
            rxPathEditor.TabPressed += rxPathEditor_TabPressed;
            rxPathEditor.Leave += rxPathEditor_Leave;
            // Kept so BasePath and the event handlers can reach the open editor.
            editor = rxPathEditor;

            // If editing was started by a click on this control for this node, the caret goes
            // under the mouse.
            var p = node.Tree.PointToClient(Mouse.Position);
            NodeControlInfo info = node.Tree.GetNodeControlInfoAt(p);
            if (!info.Equals(NodeControlInfo.Empty) && info.Control == this && info.Node == node)
            {
                int pos = 0;
                var repoTreeNode = node.Tag as RepoTreeNode;
                // A displayed "Base: " prefix is not part of the editor text, so the offset is
                // shifted left by its measured width less 12, e.g. width 40 gives pos -28.
                if ((repoTreeNode != null) && repoTreeNode.PathText.StartsWith("Base: "))
                {
                    using (var graphics = node.Tree.CreateGraphics())
                    {
                        pos = -(int)(graphics.MeasureString("Base: ",
                                                    Font, 1000,
                                                    new StringFormat(StringFormatFlags.MeasureTrailingSpaces)).Width) + 12;
                    }

                }
            
                // Caret offset is the mouse x within the control bounds plus the tree's horizontal
                // scroll, minus 4.
                rxPathEditor.SetCursorAtPos(pos + p.X - info.Bounds.X + node.Tree.OffsetX -4);
            }
            else
            {
                // Without a matching click, the caret side is handled by scrolling to the end on
                // the first resize.
                scrollToEndOnEdit = true;
            }

            return rxPathEditor;
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            try
            {
                // Commits only when the text differs from the stored path, parses, and no
                // completion list is open; any exception leaves the node unchanged and no event is
                // raised.
                if (GetRxPathEditorText(node.Tag as RanorexTreeNode) != _label && RxPathEditor.PathOk &&
                    !RxPathEditor.CompletionFormOpened)
                {
                    SetLabel(node, _label);
                    RxTelemetry.Client.CoreEvents.Track(CoreEvent.ObjectRepository);

                    OnLabelChanged(EventArgs.Empty);
                }
            }
            catch
            { }
        }

        protected virtual void OnLabelChanged(EventArgs e)
        {
            LabelChanged?.Invoke(this, e);
        }

        protected override void DisposeEditor(Control editor)
        {
            if (editor != null)
            {
                if (editor.Parent != null)
                {
                    // Focus goes back to the parent before the editor is disposed.
                    editor.Parent.Focus();
                }
                editor.Dispose();
            }
        }

        /// <summary>
        /// Items yield their relative path, rooted folders their relative base path, any other tag
        /// an empty string; node must not be null.
        /// </summary>
        private static string GetRxPathEditorText(RanorexTreeNode node)
        {
            var repoItem = node.Tag as RepositoryItem;
            
            if (repoItem != null)
            {
                return repoItem.RelativePath.ToString();
            }

            if (node.Tag is RootedRepositoryFolder)
            {
                return ((RootedRepositoryFolder)node.Tag).RelativeBasePath.ToString();
            }

            return "";
        }

        /// <summary>
        /// Only items and rooted folders get text and a tag; for other nodes _label still takes
        /// whatever text the editor has.
        /// </summary>
        private void SetRxPathEditorText(RanorexTreeNode node, RxPathEditor rxPathEditor)
        {
            try
            {
                if (node.Tag is RepositoryItem)
                {
                    rxPathEditor.Tag = node.Tag;
                    rxPathEditor.Text = GetRxPathEditorText(node);
                    rxPathEditor.ScrollToStart();
                }
                else
                {
                    var folder = node.Tag as RepositoryFolder;
                    if ((folder != null && folder.IsRooted))
                    {
                        rxPathEditor.Tag = node.Tag;
                        rxPathEditor.Text = GetRxPathEditorText(node);
                        rxPathEditor.ScrollToStart();
                    }
                }
                    
                _label = rxPathEditor.Text;
            }
            catch
            { }
        }

        private void rxPathEditor_Leave(object sender, EventArgs e)
        {
            EndEdit(true);
        }

        private void rxPathEditor_TabPressed(object sender, EventArgs e)
        {
            if (TabPressed != null)
            {
                TabPressed(sender, e);
            }
        }

        private void rxPathEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape cancels by ending the edit with false.
            if (EditEnabled && (e.KeyData == Keys.Escape))
            {
                EndEdit(false);
            }
        }

        private void rxPathEditor_RxTextChanged(object sender, EventArgs e)
        {
            // A reported text change leaves edit mode and, if the path is valid, stores it and
            // ends the edit at once.
            if (EditEnabled)
            {
                var editor = (RxPathEditor)sender;
                editor.EditMode = false;
                if (editor.PathOk)
                {
                    _label = RxPathEditor.Text;
                    EndEdit(true);
                }
            }
        }

        private void rxPathEditor_SizeChanged(object sender, EventArgs e)
        {
            var editor = (RxPathEditor)sender;
            // Unsubscribes itself so only the first size change can scroll.
            editor.SizeChanged -= rxPathEditor_SizeChanged;

            if (scrollToEndOnEdit)
            {
                editor.ScrollToEnd();
                scrollToEndOnEdit = false;
            }
        }

        private void rxPathEditor_RxTextUpdated(object sender, EventArgs e)
        {
            // Keeps _label current and re-sizes the editor, since CalculateEditorSize measures
            // _label.
            _label = RxPathEditor.Text;
            Parent.UpdateEditorBounds();
        }
    }
}
