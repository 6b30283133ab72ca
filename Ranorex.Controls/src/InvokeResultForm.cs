/*
 * Shows a result string in a text box, which callers set and read through ResultText; the close
 * button closes the dialog and the copy button puts the box's current text on the clipboard.
 */
using System;
using System.Windows.Forms;
using Ranorex.Libs.IO;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;

    public partial class InvokeResultForm: Form
    {
        public InvokeResultForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing is cached here, so a read returns what the text box holds at that moment.
        /// </summary>
        public string ResultText
        {
            get
            {
                return textBoxResult.Text;
            }
            set
            {
                textBoxResult.Text = value;
            }
        }

        private void buttonClose_Click( object sender, EventArgs e )
        {
            Close();
        }

        private void buttonCopyClipboard_Click( object sender, EventArgs e )
        {
            // Copies whatever the text box holds now, including an empty string.
            ClipboardUtil.TryClipboardSetText( textBoxResult.Text );
        }
    }
}
