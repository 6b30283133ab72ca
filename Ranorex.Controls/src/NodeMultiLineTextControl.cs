using System;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    /// <summary>
    /// node text control, based on ToolStripDropDownTextBox
    /// </summary>
    class NodeMultiLineTextControl 
           : ToolStripDropDownTextBox, INodeTextBoxControl
    {
        /// <summary>
        /// Creates a new instance of type NodeMultiLineTextControl
        /// </summary>
        public NodeMultiLineTextControl()
        {
            EditTextBox.KeyDown += EditTextBox_KeyDown;
            EditTextBox.TextChanged += EditTextBox_TextChanged;
        }

        #region Implement INodeTextBoxControl methods 

        /// <summary>Holds the edit control for the editor.</summary>
        Control INodeTextBoxControl.EditControl
        {
            get
            {
                return EditTextBox.Control;
            }
        }

        /// <summary>Holds the edit control text of the editor.</summary>
        string INodeTextBoxControl.Text
        {
            get
            {
                return EditTextBox.Text;
            }

            set
            {
                EditTextBox.Text = value;
            }
        }

        /// <summary>Holds the width of the edit control.</summary>
        int INodeTextBoxControl.Width
        {
            get
            {
                return EditTextBox.Control.Width;
            }

            set
            {
                EditTextBox.Control.Width = value;
            }
        }

        /// <summary>Holds the location of the edit control.</summary>
        System.Drawing.Point INodeTextBoxControl.Location
        {
            get
            {
                return EditTextBox.Control.Location;
            }

            set
            {
                EditTextBox.Control.Location = value;
            }
        }

        /// <summary>Initializes the textbox editor after it is been created.</summary>
        void INodeTextBoxControl.Init()
        {
            // setup
            DropShadowEnabled = false;
            LayoutStyle = ToolStripLayoutStyle.Flow;
            Name = "toolStripDropDownTextBox";
            Padding = new Padding(0);
            ShowItemToolTips = false;
            AutoClose = false;

            var textBox = EditTextBox;
            textBox.Multiline = true;
            textBox.AutoSize = false;
            textBox.AcceptsReturn = false;
            textBox.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>Function called on a key down event.</summary>
        /// <param name="e">Information about the key that was pressed.</param>
        void INodeTextBoxControl.OnKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                FireCancel();
                return;
            }

            if (e.KeyData == Keys.Enter)
            {
                FireOk();
            }
        }

        /// <summary>Called when the editor is updated (usually run after OnKeyDown).</summary>
        void INodeTextBoxControl.OnUpdateEditor()
        { }

        /// <summary>Called when the editing is begun (allows the set of the cursor). This method is call after starting the edit.</summary>
        /// <param name="node">Node that the editor is being used for.</param>
        /// <param name="editPosition">The position of the click associated with the edit.</param>
        void INodeTextBoxControl.OnBeginEdit(Aga.Controls.Tree.TreeNodeAdv node, System.Drawing.Point editPosition)
        {
            var textBox = EditTextBox.TextBox;
            if (textBox.Lines.Length < 1)
            {
                return;
            }

            var info = node.Tree.GetNodeControlInfoAt(editPosition);
            var xPos = editPosition.X - info.Bounds.X + node.Tree.HorizontalScrollPosition + 2; // 2 extra px for cursor finding.
            int chrNum = 0;
            using (var g = node.Tree.CreateGraphics())
            {
                int prevPixel = 0;
                for (int i = 0; i < textBox.Lines[0].Length; ++i)
                {
                    var width = (int)Math.Ceiling(g.MeasureString(textBox.Text.Substring(0, i + 1), Font).Width);
                    if (width >= xPos)
                    {
                        chrNum = i;
                        prevPixel = width;
                        break;
                    }

                    prevPixel = width;
                }

                // We are out of text bounds.
                if (chrNum == 0 && xPos > prevPixel)
                {
                    chrNum = textBox.Lines[0].Length;
                }
            }

            textBox.SelectionStart = chrNum;
        }
        #endregion //Implement INodeTextBoxControl methods

        #region Cleanup
        /// <summary>Cleanup the event handlers.</summary>
        protected override void Cleanup()
        {
            var editTextBox = EditTextBox;
            if (editTextBox != null)
            {
                editTextBox.KeyDown -= EditTextBox_KeyDown;
                editTextBox.TextChanged -= EditTextBox_TextChanged;
            }

            base.Cleanup();
        }
        #endregion //Cleanup

        #region Events
        /// <summary>Holds the key down event.</summary>
        public event EventHandler<PreviewKeyDownEventArgs> KeyDownEvent;

        /// <summary>Holds the text changed event.</summary>
        public event EventHandler<EventArgs> TextChangedEvent;

        /// <summary>Holds the editor submition event.</summary>
        public event EventHandler<EventArgs> OkEvent;

        /// <summary>Holds the editor exit event.</summary>
        public event EventHandler<EventArgs> CancelEvent;

        /// <summary>Called when the textbox gets a key down event.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Key event arguments.</param>
        void EditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDownEvent != null)
            {
                KeyDownEvent(this, new PreviewKeyDownEventArgs(e.KeyData));
            }
        }

        /// <summary>Called when the textbox's text changes.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        void EditTextBox_TextChanged(object sender, EventArgs e)
        {
            if (TextChangedEvent != null)
            {
                TextChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>Causes the edit control to submit its editors value.</summary>
        void FireOk()
        {
            if (OkEvent != null)
            {
                OkEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Causes the editor to no longer be used (in essence closes the editor).
        /// </summary>
        void FireCancel()
        {
            if (CancelEvent != null)
            {
                CancelEvent(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
