using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    using ToolTip = System.Windows.Forms.ToolTip;
    /// <summary>
    /// A state image button.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class ImageButton : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageButton"/> class using default values.
        /// </summary>
        public ImageButton()
        {
            InitializeComponent();
            Enabled = true;
            // This overrides the Font scaling set in InitializeComponent, so the size follows
            // ImageStandard instead.
            AutoScaleMode = AutoScaleMode.None;

            DoubleBuffered = true;

            MouseEnter += ImageButton_MouseEnter;
            MouseLeave += ImageButton_MouseLeave;

            UpdateState();
        }

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        /// <value>
        /// Wont do anything.
        /// </value>
        public override Image BackgroundImage
        {
            // Always null and setting it is ignored. The button draws only its state images.
            get { return null; }
            set { /* ignore set */ }
        }

        /// <summary>
        /// Gets or sets the selected state of the button.
        /// </summary>
        /// <value>If set to <c>true</c>, the button displays itself in selected state.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Gets or sets the text for the tooltip.
        /// </summary>
        /// <value>The tool tip text.</value>
        [Localizable(true)]
        public string ToolTipText
        {
            get { return toolTip.GetToolTip(this); }
            set { toolTip.SetToolTip(this, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [prefer selected over hover].
        /// </summary>
        /// <value><c>true</c> if [prefer selected over hover]; otherwise, <c>false</c>.</value>
        public bool PreferSelectedOverHover
        {
            get { return preferSelected; }
            set
            {
                preferSelected = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Gets or sets the disabled image.
        /// </summary>
        /// <value>The disabled image.</value>
        public virtual Image ImageDisabled
        {
            get { return disabledImage; }
            set
            {
                disabledImage = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Gets or sets the hover image.
        /// </summary>
        /// <value>The hover image.</value>
        public virtual Image ImageHover
        {
            get { return hoverImage; }
            set
            {
                hoverImage = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Gets or sets the selected image.
        /// </summary>
        /// <value>The selected image.</value>
        public virtual Image ImageSelected
        {
            get { return selectedImage; }
            set
            {
                selectedImage = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Gets or sets the standard image.
        /// </summary>
        /// <value>The standard image.</value>
        public virtual Image ImageStandard
        {
            get { return standardImage; }
            set
            {
                standardImage = value;
                // Only the standard image resizes the control. The other state images are drawn at
                // this size.
                if (value != null)
                    Size = value.Size;

                UpdateState();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawn unscaled at the top-left. If a state has no image, nothing is drawn over the
            // background.
            if (activeImage != null)
                e.Graphics.DrawImageUnscaled(activeImage, 0, 0, Width, Height);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.EnabledChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateState();
        }

        void ImageButton_MouseLeave(object sender, EventArgs e)
        {
            hover = false;
            UpdateState();
        }

        void ImageButton_MouseEnter(object sender, EventArgs e)
        {
            hover = true;
            UpdateState();
        }

        void UpdateState()
        {
            // Priority runs disabled, then hover, then selected, then standard. While hovering, a
            // selected button shows its selected image only when PreferSelectedOverHover is set.
            if (!Enabled)
                activeImage = disabledImage;
            else if (hover)
                activeImage = (preferSelected && selected) ? selectedImage : hoverImage;
            else if (selected)
                activeImage = selectedImage;
            else
                activeImage = standardImage;

            Invalidate();
        }

        /// <summary>
        /// Releases the unmanaged resources used and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support. Do not change the method contents inside the
        /// source code editor. The forms designer might not be able to load this method if it was changed manually.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTip = new ToolTip(components);
            SuspendLayout();

            // 
            // ImageButton
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Name = "ImageButton";
            Size = new Size(80, 32);
            ResumeLayout(false);
        }

        Image hoverImage;
        Image selectedImage;
        Image standardImage;
        Image disabledImage;
        Image activeImage;

        bool selected;
        bool preferSelected;
        bool hover;

        IContainer components;
        ToolTip toolTip;
    }

    [SupportedOSPlatform("windows")]
    public class ImageButtonNewDropDown : ImageButton
    {
        internal ContextMenuStrip leftClickContextMenu;

        IContainer components;

        public ImageButtonNewDropDown()
        {
            InitializeComponent();
        }

        public ContextMenuStrip LeftClickContextMenu
        {
            get { return leftClickContextMenu; }
            set
            {
                // The handler is detached from the old menu so its closing no longer clears
                // Selected, and it is never attached twice to one menu.
                if (leftClickContextMenu != null)
                {
                    leftClickContextMenu.Closed -= HandleLeftClickContextMenuClosed;
                }

                leftClickContextMenu = value;
                if (leftClickContextMenu != null)
                {
                    leftClickContextMenu.Closed += HandleLeftClickContextMenuClosed;
                }
            }
        }

        private void ImageButtonNewDropDown_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OpenContextMenuNew();
            }
        }

        private void ImageButtonNewDropDown_DoubleClick(object sender, EventArgs e)
        {
            // Double-click closes the menu and clears Selected.
            CloseContextMenuNew();

            Selected = false;
        }

        private void OpenContextMenuNew()
        {
            // Selected marks the menu as open. A click while it is set, or with no menu, only
            // clears Selected and opens nothing.
            if (LeftClickContextMenu == null || Selected)
            {
                Selected = false;
                return;
            }

            // The menu opens at the button's bottom-left corner, in screen coordinates.
            int menuX = PointToScreen(Point.Empty).X;
            int menuY = PointToScreen(Point.Empty).Y + Size.Height;
            LeftClickContextMenu.Show(menuX, menuY);
            // Cleared again by HandleLeftClickContextMenuClosed when the menu closes.
            Selected = true;
        }

        private void HandleLeftClickContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            Selected = false;
        }

        private void CloseContextMenuNew()
        {
            if (LeftClickContextMenu != null)
            {
                LeftClickContextMenu.Close();
            }

            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Hover and selected share one image. Size is set after ImageStandard, so 110x35 is final.
        /// </summary>
        void InitializeComponent()
        {
            SuspendLayout();

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            BackgroundImageLayout = ImageLayout.Center;
            ImageDisabled = Images.AddDisabled110x35;
            ImageHover = Images.AddOver110x35;
            ImageSelected = Images.AddOver110x35;
            ImageStandard = Images.AddInactive110x35;
            Name = "ImageButtonNewDropDown";
            Size = new Size(110, 35);
            MouseClick += ImageButtonNewDropDown_MouseClick;
            DoubleClick += ImageButtonNewDropDown_DoubleClick;
            ResumeLayout(false);
        }
    }
}
