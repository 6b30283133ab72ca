using System;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
    /// <summary>
    /// text Editor for the BindModulesDialog
    /// </summary>
    class NodeTextEditorAdv : NodeTextBox
    {
        /// <summary>
        /// Sets the bounds for the specific edit control.
        /// </summary>
        /// <param name="context">The EditorContext in which the edit control is about to be spawned in.</param>
        public override void SetEditorBounds(EditorContext context)
        {
            var editorSize = CalculateEditorSize(context);
            currentBounds = new Rectangle(context.Bounds.Location, editorSize);
            UpdateBounds(currentBounds);
        }

        /// <summary>
        /// Called when the editor is updated by the framework.
        /// </summary>
        /// <param name="control">The control that is being updated.</param>
        public override void UpdateEditor(Control control)
        {
            base.UpdateEditor(control);

            if (currentEditor != null)
            {
                currentEditor.OnUpdateEditor();
            }

            UpdateBounds(currentBounds);
        }

        /// <summary>
        /// Called when a mouse down event happens.
        /// </summary>
        /// <param name="args">Information about the click.</param>
        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            base.MouseDown(args);
            editPosition = args.Location;
        }

        #region Impl methods
        /// <summary>
        /// Creates an editor to be displayed at the given node.
        /// </summary>
        /// <param name="node">The node on which the editor is displayed on.</param>
        protected override Control CreateEditor(TreeNodeAdv node)
        {
            currentEditor = NodeTextControlFactory.GetNodeControl(node);
            currentEditor.Init();

            // Hook events
            currentEditor.KeyDownEvent += currentEditor_KeyDownEvent;
            currentEditor.TextChangedEvent += currentEditor_TextChangedEvent;
            currentEditor.OkEvent += okCancelEditor_OkEvent;
            currentEditor.CancelEvent += okCancelEditor_CancelEvent;

            SetEditControlProperties(currentEditor.EditControl, node);

            var eventArgs = new CreateEditorEventArgs(currentEditor, node);
            if (CreateEditorEvent != null)
            {
                CreateEditorEvent(this, eventArgs);
            }

            if (!eventArgs.IsSetTextAlreadyHandled)
            {
                currentEditor.Text = Convert.ToString(GetValue(node));
            }

            return currentEditor.EditControl;
        }

        /// <summary>
        /// Called when the editing has begun.
        /// </summary>
        /// <param name="node">Node on which the editor exists.</param>
        /// <param name="editor">The editor object.</param>
        protected override void OnBeginEdit(TreeNodeAdv node, Control editor)
        {
            base.OnBeginEdit(node, editor);
            currentEditor.OnBeginEdit(node, editPosition);
        }

        /// <summary>
        /// Called when the editor is being disposed.
        /// </summary>
        /// <param name="editor">The editor.</param>
        protected override void DisposeEditor(Control editor)
        {
            if (currentEditor != null)
            {
                currentEditor.KeyDownEvent -= currentEditor_KeyDownEvent;
                currentEditor.TextChangedEvent -= currentEditor_TextChangedEvent;
                currentEditor.OkEvent -= okCancelEditor_OkEvent;
                currentEditor.CancelEvent -= okCancelEditor_CancelEvent;
            }
        }

        /// <summary>
        /// Applies the changes made in the editor.
        /// </summary>
        /// <param name="node">The node on which the editor changes shall be applied.</param>
        /// <param name="editor">The editor with the changes.</param>
        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            if (currentEditor != null)
            {
                var oldValue = GetLabel(node);
                var value = currentEditor.Text;

                if (value != null && value != oldValue)
                {
                    SetLabel(node, value);
                    OnLabelChanged(node.Tag, oldValue, value);
                }
            }
        }
        #endregion //Impl methods

        #region Event Handlers
        /// <summary>Called from the current editors ok event handler.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        void okCancelEditor_OkEvent(object sender, EventArgs e)
        {
            EndEdit(true);
        }

        /// <summary>Called from the current editors cancel event handler.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        void okCancelEditor_CancelEvent(object sender, EventArgs e)
        {
            EndEdit(false);
        }

        /// <summary>
        /// Occurs when a key active on the editor is pressed. This then does necessary operations
        /// and resizes the editor for the new operation.
        /// </summary>
        /// <param name="sender">The editor.</param>
        /// <param name="e">Key event.</param>
        void currentEditor_KeyDownEvent(object sender, PreviewKeyDownEventArgs e)
        {
            currentEditor.OnKeyDown(e);
            UpdateBounds(currentBounds);
        }

        /// <summary>Called when the editors text changes. we need to update the bounds as they become larger or smaller according to the text.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event information.</param>
        void currentEditor_TextChangedEvent(object sender, EventArgs e)
        {
            UpdateBounds(currentBounds);
        }

        /// <summary>
        /// Updates the bounds of the editor. Needs to be resized when the numbers of rows change.
        /// </summary>
        /// <param name="bounds">The current bounds.</param>
        private void UpdateBounds(Rectangle bounds)
        {
            if (currentEditor != null)
            {
                currentEditor.Width = bounds.Width;
                currentEditor.Location = bounds.Location;
            }
        }
        #endregion //Event Handlers

        #region Fields and Events
        private Rectangle currentBounds;
        private INodeTextBoxControl currentEditor;
        private Point editPosition;

        /// <summary>
        /// Event used when a editor is about to be created.
        /// </summary>
        public event EventHandler<CreateEditorEventArgs> CreateEditorEvent;

        /// <summary>
        /// Class provides access to passing event variables.
        /// </summary>
        internal class CreateEditorEventArgs : EventArgs
        {
            /// <summary>
            /// Constructor of the CreateEditorEventArgs.
            /// </summary>
            public CreateEditorEventArgs(INodeTextBoxControl editor, TreeNodeAdv node)
            {
                Editor = editor;
                Node = node;
            }

            /// <summary>
            /// Editor currently in use.
            /// </summary>
            public INodeTextBoxControl Editor { get; private set; }

            /// <summary>
            /// Node corresponding to the editor.
            /// </summary>
            public TreeNodeAdv Node { get; private set; }

            /// <summary>
            /// Handler should set this flag to true if they handled the set text.
            /// </summary>
            public bool IsSetTextAlreadyHandled { get; internal set; }
        }
        #endregion //Fields and Events
    }
}
