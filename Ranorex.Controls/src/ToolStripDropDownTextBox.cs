/*
 * Hosts a single ToolStripTextBox sized to fill the drop-down. In that box, Enter raises
 * DataModified and closes the drop-down, and Escape only closes it.
 */
using System;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

    /// <summary>
    /// A drop-down holding one text box: Enter commits (<see cref="DataModified"/>) and closes it, Escape closes it.
    /// </summary>
    public class ToolStripDropDownTextBox : ToolStripDropDown
    {
        public ToolStripDropDownTextBox()
        {
            // AutoSize is off so the size set in OnSizeChanged is kept.
            EditTextBox = new ToolStripTextBox { AutoSize = false, Margin = Padding.Empty };
            Items.Add(EditTextBox);
            EditTextBox.KeyDown += EditTextBox_KeyDown;
        }

        public ToolStripTextBox EditTextBox { get; private set; }

        public BorderStyle BorderStyle
        {
            get { return EditTextBox.BorderStyle; }
            set { EditTextBox.BorderStyle = value; }
        }

        /// <summary>
        /// Raised when the user confirms the text with Enter.
        /// </summary>
        public event EventHandler DataModified;

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Guards against a size change arriving while EditTextBox is still unset. For example,
            // a 200×24 drop-down with a padding of 2 on each side gives a 196×20 box.
            if (EditTextBox != null)
                EditTextBox.Size = new System.Drawing.Size(Width - Padding.Horizontal, Height - Padding.Vertical);
        }

        protected virtual void Cleanup()
        {
            if (EditTextBox != null)
                EditTextBox.KeyDown -= EditTextBox_KeyDown;
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on explicit disposal, not from the finalizer path.
            if (disposing)
                Cleanup();
            base.Dispose(disposing);
        }

        private void EditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // Suppressing the key press keeps Enter from reaching the text box as input.
                e.SuppressKeyPress = true;
                // Raised before Close, so handlers can still read the text while the drop-down is
                // open.
                DataModified?.Invoke(this, EventArgs.Empty);
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape closes without raising DataModified, so the typed text is not committed.
                e.Handled = true;
                Close();
            }
        }
    }
}
