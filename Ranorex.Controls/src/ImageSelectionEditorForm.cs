/*
 * Hosts an ImageSelectionEditor control in a dialog with OK and Cancel buttons and a status strip.
 * Each constructor builds the editor for its mode, and Init then adds it above the buttons, sets
 * the title and applies the theme. Resize, mouse wheel, status-text and Ctrl+A events are
 * forwarded to the editor. OK commits the editor's changes and raises OkClicked before closing,
 * and a failed commit keeps the dialog open.
 */
using System.Runtime.Versioning;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using System;
using System.Drawing;
using System.Windows.Forms;
using Properties = Ranorex.Controls.Properties;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    [SupportedOSPlatform("windows")]
    public partial class ImageSelectionEditorForm : Form
    {
        /// <summary>
        /// Every public or internal constructor chains to the private one, so InitializeComponent
        /// has created the buttons before Init reads buttonCancel.Top.
        /// </summary>
        public ImageSelectionEditorForm(ElementRecordItem recordItem, ImageSelectionEditorMode mode) : this()
        {
            selectionEditor = new ImageSelectionEditor(recordItem, mode);
            Init(mode);
        }

        public ImageSelectionEditorForm(ElementInfo info, ImageSelectionEditorMode mode) : this()
        {
            selectionEditor = new ImageSelectionEditor(info, mode);
            Init(mode);
        }

        /// <summary>
        /// This variant also hands the editor an image to load.
        /// </summary>
        internal ImageSelectionEditorForm(ElementRecordItem recordItem, ImageSelectionEditorMode mode, string imageToLoad) :
            this()
        {
            selectionEditor = new ImageSelectionEditor(recordItem, mode, imageToLoad);
            Init(mode);
        }

        private ImageSelectionEditorForm()
        {
            InitializeComponent();
        }

        void Init(ImageSelectionEditorMode mode)
        {
            MouseWheel += ImageSelectionEditorForm_MouseWheel;
            Resize += ImageSelectionEditorForm_Resize;

            selectionEditor.Location = new Point(0, 0);
            // The editor spans the full client width and stops 8 pixels above the Cancel button;
            // the Resize handler uses the same formula.
            selectionEditor.Size = new Size(ClientSize.Width, (buttonCancel.Top - 8));
            selectionEditor.StatusTextChanged += selectionEditor_StatusTextChanged;
            Controls.Add(selectionEditor);

            // Any mode not listed here keeps the title set from the form's resources.
            if (mode == ImageSelectionEditorMode.EditClickLocation)
                Text = Properties.Resources.ImageEditorTitleEditClickLocation;
            else if (mode == ImageSelectionEditorMode.CreateValidation)
                Text = Properties.Resources.ImageEditorTitleCreateValidation;
            else if (mode == ImageSelectionEditorMode.EditValidation)
                Text = Properties.Resources.ImageEditorTitleEditValidation;
            else if (mode == ImageSelectionEditorMode.ImageDataExtractor)
            {
                Text = "Select region to capture";
                buttonOk.Text = "Save";
            }

            WinFormsThemeManager.Apply(this);
        }

        void selectionEditor_StatusTextChanged(object sender, EventArgs e)
        {
            toolStripStatusText.Text = selectionEditor.CurrentStatusText;
        }

        void ImageSelectionEditorForm_MouseWheel(object sender, MouseEventArgs e)
        {
            selectionEditor.OnMouseWheel(sender, e);
        }

        void ImageSelectionEditorForm_Resize(object sender, EventArgs e)
        {
            // After new bounds are set, the editor is laid out again and then its zoom is
            // recalculated for the new size.
            selectionEditor.SetBounds(0, 0, ClientSize.Width, (buttonCancel.Top - 8));
            selectionEditor.PerformLayout();
            selectionEditor.UpdateZoom();
        }

        void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // If AcceptChanges throws a RanorexException, OkClicked is not raised and Close is
                // never reached.
                selectionEditor.AcceptChanges();
                if (OkClicked != null)
                    OkClicked(this, EventArgs.Empty);
                Close();
            }
            catch (RanorexException)
            {
                // buttonOk carries DialogResult.OK, which would end a modal dialog after this
                // click; resetting it to None keeps the form open so the user can correct the
                // input.
                DialogResult = DialogResult.None;
            }
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        public event EventHandler OkClicked;

        readonly ImageSelectionEditor selectionEditor;

        void ImageSelectionEditorForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Ctrl+A reaches the form even while a child control has focus.
            if (e.Control && e.KeyCode == Keys.A)
                selectionEditor.SelectAll();
        }

        /// <summary>
        /// Callers read this after the dialog closes to get the region chosen in the editor.
        /// </summary>
        public Rectangle SelectedRectangle
        {
            get { return selectionEditor.SelectedRectangle; }
        }
    }
}
