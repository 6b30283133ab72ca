/*
 * Shows a header row with a label and an expander button above child controls, and collapses or
 * expands by changing its own height rather than hiding the children. Clicking the label or
 * pressing the mouse on the button flips Expanded, which calls UpdateLayout. Every Layout event
 * calls it too, so adding or moving children keeps the height in step. Collapsed height ends at
 * the label's bottom; expanded height reaches the lowest child's bottom plus the bottom padding.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    /// <summary>
    /// UserControl providing a header label and an expander button.
    /// Controls inside the container are expand/collapsed based on the "Expanded" state.
    /// </summary>
    [DesignerAttribute("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public sealed class ExpandableContainer : UserControl
    {
        /// <summary>
        /// UpdateLayout runs right after InitializeComponent so the starting height and the closed
        /// expander images apply before the control is shown.
        /// </summary>
        public ExpandableContainer()
        {
            InitializeComponent();
            UpdateLayout();
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // EnableNotifyMessage is what makes OnNotifyMessage receive window messages at all.
            SetStyle(ControlStyles.EnableNotifyMessage, true);
        }

        #region Public properties

        /// <summary>
        /// Whether the container and its children are expanded or not
        /// </summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                // Equal values are ignored, so setting the current state causes no relayout.
                if (value != expanded)
                {
                    expanded = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Header text of the container
        /// </summary>
        public string HeaderText
        {
            get { return labelHeader.Text; }
            set { labelHeader.Text = value; }
        }

        /// <summary>
        /// Color of the header text
        /// </summary>
        public Color HeaderTextColor
        {
            get { return labelHeader.ForeColor; }
            set { labelHeader.ForeColor = value; }
        }

        /// <summary>
        /// Background color of the header
        /// </summary>
        public Color HeaderBackColor
        {
            get { return panelHdr.BackColor; }
            set { panelHdr.BackColor = value; }
        }
        
        #endregion

        protected override void OnNotifyMessage(Message m)
        {
            // Prevents control from drawing/repainting whole background (flicker effect)
            if (m.Msg != 0x14)
                base.OnNotifyMessage(m);
        }
        private void UpdateLayout()
        {
            // Starts from the label's Bottom, which is the whole height when collapsed; e.g. a
            // label bottom of 24 gives Height 24.
            var height = labelHeader.Bottom;
            if(expanded)
            {
                foreach (Control ctrl in Controls)
                {
                    // The header panel is among Controls too, so the result never falls below it;
                    // children with bottoms 24, 80 and 130 give 130 plus Padding.Bottom.
                    height = Math.Max(height, ctrl.Bottom);
                }
                height += Padding.Bottom;
            }
            // Images are set on every call, so the button matches the current state whichever path
            // changed it.
            imageButtonExpand.ImageStandard = expanded
                                                  ? Images.ExpanderOpen16
                                                  : Images.ExpanderClosed16;
            imageButtonExpand.ImageHover = expanded
                                               ? Images.ExpanderOpenHover16
                                               : Images.ExpanderClosedHover16;
            // The selected image follows the standard one, so pressing the button shows no
            // separate pressed look.
            imageButtonExpand.ImageSelected = imageButtonExpand.ImageStandard;
            // Height is only assigned when it differs, because resizing can raise another Layout
            // event that comes back into this method.
            if (height != Height)
            {
                Height = height;
            }
        }

        /// <summary>
        /// Both header inputs toggle through the Expanded setter so the layout update happens in
        /// one place; the button reacts on MouseDown as wired in InitializeComponent.
        /// </summary>
        private void labelHeader_Click(object sender, EventArgs e)
        {
            Expanded = !Expanded;
        }

        private void imageButtonExpand_Click(object sender, MouseEventArgs e)
        {
            Expanded = !Expanded;
        }

        /// <summary>
        /// Runs on every Layout event, so children added, removed or resized later still set the
        /// expanded height.
        /// </summary>
        private void ExpandableContainer_Layout(object sender, LayoutEventArgs e)
        {
            UpdateLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExpandableContainer));
            this.labelHeader = new Label();
            this.imageButtonExpand = new ImageButton();
            this.panelHdr = new Panel();
            this.panelHdr.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            resources.ApplyResources(this.labelHeader, "labelHeader");
            this.labelHeader.AutoEllipsis = true;
            this.labelHeader.ForeColor = Color.FromArgb(64, 64, 64);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Click += new EventHandler(this.labelHeader_Click);
            // 
            // imageButtonExpand
            // 
            this.imageButtonExpand.BackColor = Color.Transparent;
            this.imageButtonExpand.ImageDisabled = null;
            this.imageButtonExpand.ImageHover = Images.ExpanderClosedHover16;
            this.imageButtonExpand.ImageSelected = Images.ExpanderClosed16;
            this.imageButtonExpand.ImageStandard = Images.ExpanderClosed16;
            resources.ApplyResources(this.imageButtonExpand, "imageButtonExpand");
            this.imageButtonExpand.Name = "imageButtonExpand";
            this.imageButtonExpand.PreferSelectedOverHover = false;
            this.imageButtonExpand.MouseDown += new MouseEventHandler(this.imageButtonExpand_Click);
            // 
            // panelHdr
            // 
            this.panelHdr.Controls.Add(this.imageButtonExpand);
            this.panelHdr.Controls.Add(this.labelHeader);
            resources.ApplyResources(this.panelHdr, "panelHdr");
            this.panelHdr.Name = "panelHdr";
            // 
            // ExpandableContainer
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.panelHdr);
            resources.ApplyResources(this, "$this");
            this.Name = "ExpandableContainer";
            this.Layout += new LayoutEventHandler(this.ExpandableContainer_Layout);
            this.panelHdr.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private IContainer components = null;
        private ImageButton imageButtonExpand;
        private Label labelHeader;
        private Panel panelHdr;

        /// <summary>
        /// Starts collapsed; only the Expanded setter changes it.
        /// </summary>
        private bool expanded = false;
    }
}
