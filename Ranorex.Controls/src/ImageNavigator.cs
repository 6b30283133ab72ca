/*
 * Renders one image in a custom-painted WinForms control, first fitted to the area below a fixed
 * 30-pixel header strip, then zoomed with the mouse wheel around the cursor and panned by dragging
 * with the left button. Setting the image or resizing the control recomputes the fitted scale and
 * offset; the mouse handlers adjust those same two fields, and OnPaint reads them to place the
 * bitmap. When no image is set, a centered message with an optional icon is drawn instead, and
 * clicking it can raise an event. A context menu offers Save As and raises update and delete
 * requests for the host to handle. A second control only shows four instruction labels loaded from
 * resources.
 */
using Ranorex.Core;
using Ranorex.Core.Path;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using Container = System.ComponentModel.Container;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    /// <summary>
    /// Control to show an image
    /// </summary>
    public sealed class ImageNavigator : UserControl
    {
        /// <summary>
        /// Used only in OnPaint, to log drawing failures as warnings instead of letting them escape
        /// the paint handler.
        /// </summary>
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set by a left mouse press and cleared by a left release; MouseMove ignores movement
        /// while it is false.
        /// </summary>
        private bool isPanning;
        /// <summary>
        /// Together with oldZoomOffset, a snapshot taken at the start of a drag, so each move
        /// computes the offset from the press rather than adding up small steps.
        /// </summary>
        private Point initialMouseDownPoint;
        private Image image;
        /// <summary>
        /// Client-pixel position of the image's top-left corner, written by SetupZoom, the wheel
        /// handler and MouseMove.
        /// </summary>
        private PointF zoomOffset;
        private PointF oldZoomOffset;
        /// <summary>
        /// Factor applied to the image's pixel size; SetupZoom overwrites it and each wheel step
        /// multiplies or divides it by 1.2.
        /// </summary>
        private float zoomScale = 1f;
        private string message;
        private Image messageIcon;
        private bool messageClickable;
        private Core.Repository.RepositoryEntry repoRefEntry;

        private IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem toolStripMenuItemSaveAs;
        private ToolStripMenuItem deleteImageToolStripMenuItem;
        private ToolStripMenuItem updateImageToolStripMenuItem;

        /// <summary>
        /// Construct a new image navigator control
        /// </summary>
        public ImageNavigator()
        {
            // Must run first: it creates the menu items that DeleteImageEnabled and
            // UpdateImageEnabled read, and it hooks mouse down, move, up and resize.
            InitializeComponent();

            MouseWheel += Navigator_MouseWheel;
            // Selectable lets the control take focus, which WinForms needs before it routes mouse
            // wheel input to it.
            SetStyle(ControlStyles.Selectable, true);
            // With UserPaint, double buffering and the empty OnPaintBackground, every pixel is
            // drawn once per paint into a buffer, which avoids flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            message = "No screenshot available";
            messageIcon = null;
            messageClickable = false;
            MouseClick += ImageNavigator_MouseClick;
            Cursor = Cursors.Hand;
            EnableContextMenu = true;
            Font = new Font("Segoe UI", 10f);
            Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.Apply(this, true);
        }

        /// <summary>
        /// User has requested deletion of image from repository context menu
        /// </summary>
        public event EventHandler RequestDeleteImage;

        /// <summary>
        /// User has requested updating an image from the repository context menu
        /// </summary>
        public event EventHandler RequestUpdateImage;

        /// <summary>
        /// User has clicked on the 'NoImage' message
        /// </summary>
        public event EventHandler NoImageMessageClicked;

        /// <summary>
        /// Whether the context menu shall be enabled or not
        /// </summary>
        public bool EnableContextMenu { get; set; }

        /// <summary>
        /// Name of the image used in repository context menu actions
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Repository entry whose information is shown in the header
        /// </summary>
        public Core.Repository.RepositoryEntry RepoRefEntry
        {
            get => repoRefEntry;
            // Repaints so the header strip drawn over the image reflects the new entry, or
            // disappears when the value is null.
            set { repoRefEntry = value; Invalidate(); }
        }

        /// <summary>
        /// Message which is displayed when no image is loaded.
        /// </summary>
        public string NoImageMessage
        {
            get { return message; }
        }

        /// <summary>
        /// If set to true, the option 'Delete Image' will be shown in the context menu
        /// </summary>
        public bool ShowDeleteImage { get; set; }

        /// <summary>
        /// Enables or disables the delete image context menu option
        /// </summary>
        public bool DeleteImageEnabled
        {
            // These toggle Visible, while contextMenuStrip_Opening separately sets Enabled each
            // time the menu opens.
            get => deleteImageToolStripMenuItem.Visible;
            set => deleteImageToolStripMenuItem.Visible = value;
        }

        /// <summary>
        /// Enables or disables the update image context menu option
        /// </summary>
        public bool UpdateImageEnabled
        {
            get => updateImageToolStripMenuItem.Visible;
            set => updateImageToolStripMenuItem.Visible = value;
        }

        /// <summary>
        /// Bitmap to be shown in the control
        /// </summary>
        public Image Image
        {
            get => image;
            set
            {
                // SetupZoom refits the new image, so any zoom or pan from the previous image is
                // discarded; for null it leaves the zoom fields unchanged.
                image = value;
                SetupZoom();
                Invalidate();
            }
        }

        /// <summary>
        /// The headerBgBrush
        /// </summary>
        private Brush headerBgBrush
        {
            get { return Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.BackgroundLightLight.Brush; }
        }

        /// <summary>
        /// The headerLabelFgBrush
        /// </summary>
        private Brush headerLabelFgBrush
        {
            get { return Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.BackgroundDark.Brush; }
        }

        /// <summary>
        /// The headerCapFgBrush
        /// </summary>
        private Brush headerCapFgBrush
        {
            get { return Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.Black.Brush; }
        }

        /// <summary>
        /// The HeaderHeight
        /// </summary>
        private readonly int HeaderHeight = 30;

        /// <summary>
        /// The headerFontCap
        /// </summary>
        private readonly Font headerFontCap = new Font("Segoe UI Semibold", 10f);

        /// <summary>
        /// The headerFontLabel
        /// </summary>
        private readonly Font headerFontLabel = new Font("Segoe UI", 10f);

        /// <summary>
        /// Set a message which is shown when no image is set.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="clickable">if set to true control sends NoImageMessageClicked event if text is clicked.</param>
        public void SetNoImageMessage(string msg, Image icon = null, bool clickable = false)
        {
            message = msg;
            messageIcon = icon;
            messageClickable = clickable;
            // OnPaint sets the cursor again on every repaint, based on whether an image or an icon
            // was drawn.
            Cursor = clickable ? Cursors.Hand : Cursors.Default;
            Invalidate();
        }

        /// <summary>
        /// Avoid flickering when resizing the control.
        /// </summary>
        /// <param name="e">Paint event arguments.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing, since we want to prevent default background handling.
        }
        /// <summary>
        /// Draw the image.
        /// </summary>
        /// <param name="e">Paint event params.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gfx = e.Graphics;
            // Copied for the warning message in the no-image branch.
            Rectangle controlBounds = Bounds;

            using (SolidBrush textBrush = new SolidBrush(this.ForeColor))
            using (Pen textPen = new Pen(this.ForeColor))
            {
                // background
                gfx.FillRectangle(Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.Window.Brush, 0, 0, Width, Height);

                // border
                gfx.DrawRectangle(Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.ActiveBorder.Pen, 0, 0, Width - 1, Height - 1);

                gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                // Only one branch runs per paint: either the image with its optional header, or
                // the no-image message.
                if (image != null)
                {
                    // The rectangle starts empty at the origin, is moved to zoomOffset and then
                    // sized by the scale, e.g. an 800x600 image at scale 0.5 fills 400x300 from
                    // the offset.
                    var targetRect = new RectangleF();
                    targetRect.Offset(zoomOffset.X, zoomOffset.Y);
                    targetRect.Width = image.Width * zoomScale;
                    targetRect.Height = image.Height * zoomScale;
                    // A failed draw is logged and the paint simply ends, leaving the background
                    // and border already drawn.
                    try
                    {
                        gfx.DrawImage(image, targetRect);
                        Cursor = Cursors.Hand;
                        // Drawn after the image so the header covers the top strip that SetupZoom
                        // reserved.
                        if (repoRefEntry != null)
                        {
                            DrawRepoInfoHeader(gfx, repoRefEntry);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(() => "ImageNavigator.DrawImage rect=" + targetRect.ToString() + " failed: " + ex?.ToString());
                    }
                }
                else
                {
                    try
                    {
                        // draw string message and icon (if set).
                        RectangleF msgRect;
                        Rectangle iconRect;
                        // The click handler uses the same layout routine, so its hit test matches
                        // what is drawn here.
                        CalcNoImageMsgRect(gfx, out msgRect, out iconRect);
                        gfx.DrawString(NoImageMessage, Font, textBrush, msgRect);
                        Cursor = Cursors.Default;
                        // The cursor becomes Hand only when an icon is drawn, independent of the
                        // clickable flag.
                        if (!iconRect.IsEmpty && messageIcon != null)
                        {
                            gfx.DrawImage(messageIcon, iconRect);
                            Cursor = Cursors.Hand;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(() => "Unhandled exception in ImageNavigator.OnPaint bounds=" + controlBounds.ToString() + " failed: " + ex?.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the fake path text for the reported actionable element.
        /// </summary>
        /// <param name="rxPath">The reported path.</param>        
        /// <returns></returns>
        private static string GetFakePathText(RxPath rxPath)
        {
            // Returns the first predicate of the last location step after converting the
            // predicates to a canonical and-chain, or an empty string when the path is empty, the
            // last step has no predicates or the conversion yields nothing.
            var res = string.Empty;
            if (rxPath.Length == 0)
            {
                return res;
            }

            var locStep = rxPath.LocationSteps[rxPath.LocationSteps.Count - 1];
            if (locStep.Predicates.Count == 0)
            {
                return res;
            }

            var predicates = RxPath.ConvertToCanonicalAndChain(locStep.Predicates);
            if ((predicates == null) || (predicates.Count == 0))
            {
                return res;
            }

            var firstPredicate = predicates[0];
            // An attribute-exists predicate is wrapped in square brackets; any other operator is
            // returned as its plain text.
            if (firstPredicate.op == ComparisonOperator.AttributeExists)
            {
                return "[" + firstPredicate.ToString(false) + "]";
            }

            return firstPredicate.ToString(false);
        }

        private void ImageNavigator_MouseClick(object sender, MouseEventArgs e)
        {
            // Hit-testing only happens for a left click while the message is clickable, no image
            // is set and at least one handler is attached.
            if (messageClickable && (e.Button == MouseButtons.Left) &&
                (image == null) && (NoImageMessageClicked != null))
            {
                using (var gfx = CreateGraphics())
                {
                    RectangleF msgRect;
                    Rectangle iconRect;
                    CalcNoImageMsgRect(gfx, out msgRect, out iconRect);
                    // The area spans text and icon, grown by 5 pixels on each side, e.g. a 100x20
                    // text box becomes 110x30.
                    var clickable = iconRect.IsEmpty ? msgRect : RectangleF.Union(msgRect, iconRect);
                    clickable.Inflate(5f, 5f);
                    if (clickable.Contains(e.X, e.Y))
                    {
                        NoImageMessageClicked(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Setup initial zoom offset at start or after resizing.
        /// </summary>
        private void SetupZoom()
        {
            // Example: a 400x330 control leaves 400x300 below the header; an 800x400 image gives
            // scales 0.5 and 0.75, the smaller 0.5 is used, and the 400x200 result sits at (0, 30
            // + 150 - 100 = 80). Small images are scaled up the same way.
            if (image != null)
            {
                // calculate initial scale (preview fully visible)
                float imgWidth = image.Width;
                float imgHeight = image.Height;

                float pbArea = Width;
                float header = HeaderHeight;
                float pbAreaHeight = Height - header;

                float scaleWidth = pbArea / imgWidth;
                float scaleHeight = pbAreaHeight / imgHeight;

                zoomScale = Math.Min(scaleWidth, scaleHeight);
                zoomOffset.X = pbArea / 2 - imgWidth * zoomScale / 2;
                zoomOffset.Y = header + pbAreaHeight / 2 - imgHeight * zoomScale / 2;
            }
        }

        /// <summary>
        /// Calculate the position where the message string is layouted based on the icon width and the string size.
        /// </summary>
        private void CalcNoImageMsgRect(Graphics g, out RectangleF textRect, out Rectangle iconRect)
        {
            // The padding is the icon width plus a 4-pixel gap; the text is pushed right by half
            // of it so text and icon together stay centered.
            var additionalPadding = (messageIcon != null ? 4f + messageIcon.Width : 0f);
            // message text
            var textMsrSize = g.MeasureString(NoImageMessage, Font);
            textRect = new RectangleF(
                (Width / 2) - (textMsrSize.Width / 2),
                (Height / 2) - (textMsrSize.Height / 2),
                textMsrSize.Width,
                textMsrSize.Height
                );

            if (messageIcon != null)
            {
                // icon next to text
                textRect.X += additionalPadding / 2f;
                // The icon sits one full padding left of the text, e.g. a 16-pixel icon gives
                // padding 20, so its right edge ends 4 pixels before the text; it is vertically
                // centered on the text line.
                iconRect = new Rectangle(
                    (int)(textRect.X - additionalPadding),
                    (int)(textRect.Y + ((textRect.Height - messageIcon.Height) / 2)),
                    messageIcon.Width,
                    messageIcon.Height
                    );
            }
            else
            {
                // no icon, assign empty rect
                iconRect = Rectangle.Empty;
            }
        }
        /// <summary>
        /// Fills the header strip, then draws a 16x16 capability icon at x=8, the bold role name at
        /// x=32, and the path text after it, each vertically centered in HeaderHeight.
        /// </summary>
        private void DrawRepoInfoHeader(Graphics g, Core.Repository.RepositoryEntry entry)
        {
            var fullRect = ClientRectangle;
            g.FillRectangle(headerBgBrush, 0, 0, fullRect.Width, HeaderHeight);

            // An entry whose capability name is not found is shown with the unknown role's icon
            // and name.
            if (!ElementEngine.Instance.CapabilityLookup.TryGetValue(entry.CapabilityName, out Core.Capability cap))
            {
                cap = Core.Role.Unknown;
            }

            //Image
            g.DrawImage(cap.Icon, 8, ((HeaderHeight - 16) / 2), 16, 16);

            //String for path and role
            var path = GetFakePathText(entry.AbsolutePath);
            var role = cap.DisplayName;
            var sf = new StringFormat(StringFormatFlags.NoWrap)
            {
                Trimming = StringTrimming.EllipsisCharacter
            };
            var sizeRole = g.MeasureString(role, headerFontCap, fullRect.Width, sf);

            // The vertical offset uses integer division, e.g. a 19-pixel-high string in a 30-pixel
            // header is placed at y=5.
            g.DrawString(role, headerFontCap, headerCapFgBrush, 16 * 2f, (HeaderHeight - (int)sizeRole.Height) / 2, sf);

            // Example: a role string 60 pixels wide puts the path at x = 60 + 32 + 20 = 112.
            var xPos = (int)sizeRole.Width + 16 * 2 + 20;  //padding
            var sizePath = g.MeasureString(path, headerFontLabel, fullRect.Width, sf);
            // The path box ends 8 pixels before the right edge, and the no-wrap ellipsis format
            // trims longer paths to fit; the extra pixel nudges the lighter label font down.
            var pathRect = new RectangleF(xPos, ((HeaderHeight - (int)sizePath.Height) / 2) + 1, fullRect.Width - xPos - 8, sizePath.Height);

            g.DrawString(path, headerFontLabel, headerLabelFgBrush, pathRect, sf);
        }

        /// <summary>
        /// Example: pressed at (100,100) with offset (10,20), the mouse now at (130,90) gives
        /// offset (40,10).
        /// </summary>
        private void Navigator_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isPanning)
                return;

            // Adjust zoom offset
            zoomOffset = new PointF(
                oldZoomOffset.X + e.Location.X - initialMouseDownPoint.X,
                oldZoomOffset.Y + e.Location.Y - initialMouseDownPoint.Y
                );

            Invalidate();
        }

        /// <summary>
        /// Zooming in keeps the image point under the cursor in place: offset (0,0), cursor
        /// (100,50), scale 1 becomes scale 1.2 and offset (-20,-10), and image point (100,50) maps
        /// to -20 + 120 = 100 again.
        /// </summary>
        private void Navigator_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta == 0)
                return;

            if (e.Delta > 0)
            {
                // zoom (max)
                if (zoomScale < 8)
                {
                    zoomScale *= 1.2f;
                    zoomOffset.X -= (e.X - zoomOffset.X) * (1.2f - 1f);
                    zoomOffset.Y -= (e.Y - zoomOffset.Y) * (1.2f - 1f);
                    Invalidate();
                }
            }
            else if (e.Delta < 0)
            {
                // zoom (min)
                if (zoomScale > 0.25)
                {
                    zoomScale /= 1.2f;
                    zoomOffset.X += (e.X - zoomOffset.X) * (1.2f - 1f);
                    zoomOffset.Y += (e.Y - zoomOffset.Y) * (1.2f - 1f);
                    Invalidate();
                }
            }
        }

        private void Navigator_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Snapshots for the drag computed in Navigator_MouseMove.
                oldZoomOffset = zoomOffset;

                initialMouseDownPoint = e.Location;
                isPanning = true;
            }
        }

        private void Navigator_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isPanning = false;
            }
        }

        /// <summary>
        /// Resizing refits the image to the new size, discarding any zoom or pan the user applied.
        /// </summary>
        private void ImageNavigator_Resize(object sender, EventArgs e)
        {
            SetupZoom();
            Invalidate();
        }

        private void toolStripMenuItemSaveAs_Click(object sender, EventArgs e)
        {
            // A new GUID is appended so each save suggests a different file name; a null ImageName
            // leaves just the underscore and GUID.
            ControlsUtil.SaveImageWithDialog(this, Image, ImageName + "_" + Guid.NewGuid().ToString(), true);
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // The menu is cancelled when disabled, but the item states below are still updated.
            if (!EnableContextMenu)
            {
                e.Cancel = true;
            }

            var noImage = image == null;
            toolStripMenuItemSaveAs.Enabled = !noImage;
            // Delete needs an image plus either ShowDeleteImage or a repository entry; update
            // needs only a repository entry, even with no image.
            deleteImageToolStripMenuItem.Enabled = !noImage && (ShowDeleteImage || (repoRefEntry != null));
            updateImageToolStripMenuItem.Enabled = (repoRefEntry != null);
        }

        private void deleteImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item, not this control, is passed on as the event sender.
            if (RequestDeleteImage != null)
            {
                RequestDeleteImage(sender, e);
            }
        }

        private void toolStripMenuItemUpdate_Click(object sender, EventArgs e)
        {
            if (RequestUpdateImage != null)
            {
                RequestUpdateImage(sender, e);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True when managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container owns the context menu strip created with it in InitializeComponent.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three-item menu (Save As, update, delete), applies texts from resources,
        /// wires the menu and mouse handlers, and themes the menu last.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(ImageNavigator));
            contextMenuStrip = new ContextMenuStrip(components);
            toolStripMenuItemSaveAs = new ToolStripMenuItem();
            updateImageToolStripMenuItem = new ToolStripMenuItem();
            deleteImageToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip.SuspendLayout();
            SuspendLayout();

            // contextMenuStrip
            contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                toolStripMenuItemSaveAs,
                updateImageToolStripMenuItem,
                deleteImageToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(contextMenuStrip, "contextMenuStrip");
            contextMenuStrip.Opening += contextMenuStrip_Opening;

            // toolStripMenuItemSaveAs
            toolStripMenuItemSaveAs.Image = Images.Repo_Save16;
            toolStripMenuItemSaveAs.Name = "toolStripMenuItemSaveAs";
            resources.ApplyResources(toolStripMenuItemSaveAs, "toolStripMenuItemSaveAs");
            toolStripMenuItemSaveAs.Click += toolStripMenuItemSaveAs_Click;

            // updateImageToolStripMenuItem
            updateImageToolStripMenuItem.Image = Images.Repo_UpdateScreenshot16;
            updateImageToolStripMenuItem.Name = "updateImageToolStripMenuItem";
            resources.ApplyResources(updateImageToolStripMenuItem, "updateImageToolStripMenuItem");
            updateImageToolStripMenuItem.Click += toolStripMenuItemUpdate_Click;

            // deleteImageToolStripMenuItem
            deleteImageToolStripMenuItem.Image = Images.IconDelete16;
            deleteImageToolStripMenuItem.Name = "deleteImageToolStripMenuItem";
            resources.ApplyResources(deleteImageToolStripMenuItem, "deleteImageToolStripMenuItem");
            deleteImageToolStripMenuItem.Click += deleteImageToolStripMenuItem_Click;

            // ImageNavigator
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ContextMenuStrip = contextMenuStrip;
            DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            Name = "ImageNavigator";
            MouseDown += Navigator_MouseDown;
            MouseMove += Navigator_MouseMove;
            MouseUp += Navigator_MouseUp;
            Resize += ImageNavigator_Resize;
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
            Ranorex.Controls.WinFormsTheme.WinFormsThemeManager.Apply(contextMenuStrip, true);
        }
    }

    /// <summary>
    /// Help page for navigating the ImageNavigator control.
    /// </summary>
    public class ImageNavigatorHelp : UserControl
    {
        private IContainer components;
        private Label instructionLabel3;
        private Label instructionLabel2;
        private Label instructionLabel4;
        private Label instructionLabel1;

        /// <summary>
        /// Construct a new image navigator help control.
        /// </summary>
        public ImageNavigatorHelp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True when managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the four instruction labels, takes their text and layout from resources, and
        /// adds them to this control.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ImageNavigatorHelp));
            instructionLabel3 = new Label();
            instructionLabel2 = new Label();
            instructionLabel4 = new Label();
            instructionLabel1 = new Label();
            SuspendLayout();

            // instructionLabel3
            resources.ApplyResources(instructionLabel3, "instructionLabel3");
            instructionLabel3.Name = "instructionLabel3";
            instructionLabel3.UseCompatibleTextRendering = true;

            // instructionLabel2
            resources.ApplyResources(instructionLabel2, "instructionLabel2");
            instructionLabel2.Name = "instructionLabel2";
            instructionLabel2.UseCompatibleTextRendering = true;

            // instructionLabel4
            resources.ApplyResources(instructionLabel4, "instructionLabel4");
            instructionLabel4.Name = "instructionLabel4";
            instructionLabel4.UseCompatibleTextRendering = true;

            // instructionLabel1
            resources.ApplyResources(instructionLabel1, "instructionLabel1");
            instructionLabel1.Name = "instructionLabel1";
            instructionLabel1.UseCompatibleTextRendering = true;

            // ImageNavigatorHelp
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            Controls.Add(instructionLabel3);
            Controls.Add(instructionLabel2);
            Controls.Add(instructionLabel4);
            Controls.Add(instructionLabel1);
            Name = "ImageNavigatorHelp";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
