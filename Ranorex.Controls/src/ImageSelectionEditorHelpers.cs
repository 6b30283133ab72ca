/*
 * Lets the user draw one selection rectangle and several ignore rectangles over a PictureBox
 * image, set a hotspot, or auto-select a click region. Mouse positions arrive in control pixels
 * and are stored in image pixels, scaled by ImageSize against the control's current size. On
 * mouse-down, SelectorRectangle.Begin clears the in-progress rectangle and its start point is
 * recorded; each mouse move stretches it, and on mouse-up TryApply commits it into the rectangle
 * list. Ctrl+click removes a committed ignore rectangle, and painting redraws all rectangles and
 * the hotspot cross scaled back to control pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Extensions;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    /// <summary>
    /// Picture box with edit functionality.
    /// </summary>
    public sealed class SelectorPictureBox : PictureBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectorPictureBox"/> class using the default values.
        /// </summary>
        public SelectorPictureBox()
        {
            MouseDown += SelectorPictureBox_MouseDown;
            MouseUp += SelectorPictureBox_MouseUp;
            MouseLeave += SelectorPictureBox_MouseLeave;
            MouseMove += SelectorPictureBox_MouseMove;
            // Leaving the control or losing focus clears IsMouseDown, so a drag that ends outside
            // is not committed by the later MouseUp.
            LostFocus += SelectorPictureBox_LostFocus;

            // All overlays are scaled by the control size, so a resize must repaint everything.
            SetStyle(ControlStyles.ResizeRedraw, true);
            DoubleBuffered = true;

            // The selection keeps a single rectangle, while the ignore set is created with
            // allowMultiple so it can hold several.
            selectedRect = new SelectorRectangle(this, new SolidBrush(selectionFillColor), new Pen(selectionBorderColor));
            ignoredRect = new SelectorRectangle(this, new SolidBrush(ignoreFillColor), new Pen(ignoreBorderColor), true);
        }

        /// <summary>
        /// Gets or sets the selection rectangles.
        /// </summary>
        /// <value>The selection rectangles.</value>
        public List<Rectangle> IgnoredRectangles
        {
            // Returns the ignore rectangle list itself, so changes made to it show up in the next
            // paint; assigning null stores an empty list.
            get { return ignoredRect.Rectangles; }
            set
            {
                ignoredRect.Rectangles = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the hotspot.
        /// </summary>
        /// <value>The hotspot.</value>
        public Point HotSpot { get; set; } = Point.Empty;

        /// <summary>
        /// Gets or sets the size of the image.
        /// </summary>
        /// <value>The size of the image.</value>
        public Size ImageSize
        {
            // Size of the image in image pixels; every conversion between control and image
            // coordinates scales by it, so it has to match the shown image.
            get { return new Size(iw, ih); }
            set
            {
                iw = value.Width;
                ih = value.Height;
            }
        }

        /// <summary>
        /// Occurs when the SelectionRectangle has changed because the user selected a new region.
        /// </summary>
        public event EventHandler SelectionRectangleChanged;

        /// <summary>
        /// Occurs when the HotSpot location has changed because the user changed it.
        /// </summary>
        public event EventHandler HotspotChanged;

        /// <summary>
        /// Gets a value indicating whether the mouse button is down.
        /// </summary>
        /// <value><c>true</c> if the mouse button is down; otherwise, <c>false</c>.</value>
        public bool IsMouseDown { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Shift is down.
        /// </summary>
        /// <value><c>true</c> if shift is down; otherwise, <c>false</c>.</value>
        public bool IsShiftDown
        {
            // ModifierKeys reflects the keyboard state at the moment this is read, not at the time
            // of the mouse event being handled.
            get { return (ModifierKeys & Keys.Shift) == Keys.Shift; }
        }

        /// <summary>
        /// Gets a value indicating whether control is down.
        /// </summary>
        /// <value><c>true</c> if control is down; otherwise, <c>false</c>.</value>
        public bool IsControlDown
        {
            get { return (ModifierKeys & Keys.Control) == Keys.Control; }
        }

        /// <summary>
        /// Gets or sets the selection rectangle.
        /// </summary>
        /// <value>The selection rectangle.</value>
        public Rectangle SelectedRectangle
        {
            // Returns the last committed rectangle, or Rectangle.Empty when there is none; the
            // setter clamps the value to the image and replaces all rectangles with it.
            get { return selectedRect.Rectangle; }
            set
            {
                selectedRect.Rectangle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the hotspot is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if the hotspot is visible; otherwise, <c>false</c>.
        /// </value>
        public bool HotSpotVisible
        {
            get { return hotSpotVisible; }
            set
            {
                hotSpotVisible = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the current tool.
        /// </summary>
        /// <value>The current tool.</value>
        internal ImageTool CurrentTool
        {
            get { return currentTool; }
            set
            {
                currentTool = value;
                // Any other tool value leaves the cursor unchanged.
                if (value == ImageTool.SelectRegion || value == ImageTool.IgnoreRegion)
                    Cursor = selectRegionCursor;
                else if (ImageTool.SetHotSpot == value)
                    Cursor = Cursors.Cross;
                else if (ImageTool.AutoSelect == value)
                    Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Selects everything.
        /// </summary>
        public void SelectAll()
        {
            // With the ignore tool active this does nothing; otherwise the selection becomes the
            // whole image, e.g. (0, 0, 640, 480) for a 640x480 image.
            if (currentTool != ImageTool.IgnoreRegion)
                SelectedRectangle = new Rectangle(0, 0, iw, ih);
        }

        /// <summary>
        /// Releases the unmanaged resources used and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The two SelectorRectangles own the brushes and pens created in the constructor, so
            // they are disposed here.
            base.Dispose(disposing);
            if (disposing)
            {
                selectedRect.Dispose();
                ignoredRect.Dispose();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.PictureBox.Paint"/> event.
        /// </summary>
        /// <param name="pe">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            Graphics g = pe.Graphics;

            // Without an image, a themed background and a centered "No image." message are drawn,
            // and no rectangles or hotspot are painted.
            if (Image == null)
            {
                g.FillRectangle(
                    WinFormsThemeManager.Get(ThemeColors.PanelBackground).Brush,
                    0,
                    0,
                    Width,
                    Height);

                String message = "No image.";
                SizeF size = g.MeasureString(message, Font);
                // The text is measured in the control's font; if it is not narrower than the
                // control, a 6-point font is used and its width is taken as three quarters of the
                // measured width when centering.
                if (size.Width < Width)
                {
                    g.DrawString(
                        message, new Font(Font.FontFamily, 8), Brushes.Gray,
                        (Width - size.Width) / 2f, (Height - size.Height) / 2f);
                }
                else
                {
                    g.DrawString(
                        message, new Font(Font.FontFamily, 6), Brushes.Gray,
                        (Width - (size.Width * 3 / 4)) / 2f, (Height - size.Height) / 2f);
                }

                return;
            }

            // Ignore rectangles are painted after the selection, so they appear on top of it.
            selectedRect.Draw(g);
            ignoredRect.Draw(g);

            if (hotSpotVisible)
            {
                var m = HotSpot;
                // The hotspot is kept in image pixels and scaled to control pixels with integer
                // division, e.g. X 50 in a 200-pixel-wide image shown 400 pixels wide becomes 100.
                m.X = (m.X * Width) / iw;
                m.Y = (m.Y * Height) / ih;
                Pen pen = new Pen(hotspotCrossColor);
                // A cross with arms hotspotCrossSize pixels long plus a 2x2 circle marks the
                // point.
                g.DrawLine(pen, m.X - hotspotCrossSize, m.Y, m.X + hotspotCrossSize, m.Y);
                g.DrawLine(pen, m.X, m.Y - hotspotCrossSize, m.X, m.Y + hotspotCrossSize);
                g.DrawEllipse(pen, new Rectangle(m.X - 1, m.Y - 1, 2, 2));
            }
        }

        private void SelectorPictureBox_LostFocus(object sender, EventArgs e)
        {
            IsMouseDown = false;
            Invalidate();
        }

        void SelectorPictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Only an active drag changes the in-progress rectangle; plain hovering does nothing.
            if (IsMouseDown)
            {
                UpdateRectFromMousePos(e, false);
                Invalidate();
            }
        }

        void SelectorPictureBox_MouseLeave(object sender, EventArgs e)
        {
            IsMouseDown = false;
            Invalidate();
        }

        void SelectorPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            // A Ctrl+left release removes the topmost ignore rectangle under the cursor; with any
            // other tool it goes to the selection, whose RemoveRect does nothing because it allows
            // only one rectangle. MouseDown ignores Ctrl presses, so no drag is running here.
            if (e.Button == MouseButtons.Left && IsControlDown)
            {
                (CurrentTool == ImageTool.IgnoreRegion ? ignoredRect : selectedRect).RemoveRect(e.Location);
                Invalidate();
                return;
            }

            // Releases of other buttons, or after a drag was cancelled by leaving the control or
            // losing focus, are ignored.
            if (e.Button != MouseButtons.Left || !IsMouseDown)
                return;

            // The final point is applied before IsMouseDown is cleared, because UpdateFromPoint
            // collapses the in-progress rectangle to zero size when no drag is active, and
            // TryApply would then reject it.
            UpdateRectFromMousePos(e, false);
            IsMouseDown = false;

            // The previous selection is captured before TryApply replaces it, so the hotspot can
            // follow the offset.
            var old = selectedRect.Rectangle;

            if (currentTool == ImageTool.IgnoreRegion)
            {
                Rectangle newRect;
                // Committing an ignore rectangle raises SelectionRectangleChanged as well.
                if (ignoredRect.TryApply(out newRect))
                {
                    SelectionRectangleChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            if (currentTool == ImageTool.SelectRegion)
            {
                Rectangle newRect;
                if (selectedRect.TryApply(out newRect))
                {
                    SelectionRectangleChanged?.Invoke(this, EventArgs.Empty);

                    if (hotSpotVisible)
                    {
                        // With a previous selection, the hotspot moves by the offset of the
                        // top-left corner, e.g. old (10,10), new (30,5), hotspot (15,15) becomes
                        // (35,10); otherwise it is centered, e.g. new (20,40,100,50) gives
                        // (70,65).
                        if (!wasRectEmpty)
                        {
                            // move locator with new rectangle
                            var hotSpot = HotSpot;
                            hotSpot.Offset(newRect.X - old.X, newRect.Y - old.Y);
                            HotSpot = hotSpot;
                            HotspotChanged?.Invoke(this, EventArgs.Empty);
                        }
                        else
                        {
                            HotSpot = new Point(newRect.X + newRect.Width / 2, newRect.Y + newRect.Height / 2);
                            HotspotChanged?.Invoke(this, EventArgs.Empty);
                        }
                    }
                }
            }

            Invalidate();
        }

        void SelectorPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Ctrl presses are left to MouseUp, which handles Ctrl+click removal.
            if (e.Button != MouseButtons.Left || IsControlDown)
                return;

            // Converts the click to image pixels, e.g. X 150 in a control 400 wide over a
            // 200-pixel image gives 75.
            var x = (e.Location.X * iw) / Width;
            var y = (e.Location.Y * ih) / Height;
            if (currentTool == ImageTool.SelectRegion)
            {
                // Begin records whether a selection existed and clears the in-progress rectangle;
                // since IsMouseDown is still false, the update with capture set makes a zero-size
                // rectangle at the start point, and only then does the drag begin.
                selectedRect.Begin(out wasRectEmpty);
                UpdateRectFromMousePos(e, true);
                IsMouseDown = true;
                Invalidate();
            }
            else if (currentTool == ImageTool.IgnoreRegion)
            {
                ignoredRect.Begin(out wasRectEmpty);
                UpdateRectFromMousePos(e, true);
                IsMouseDown = true;
                Invalidate();
            }
            else if (ImageTool.SetHotSpot == currentTool)
            {
                HotSpot = new Point(x, y);
                HotspotChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
            else if (ImageTool.AutoSelect == currentTool)
            {
                // Only Bitmap images are probed, using an 8x8 area centered on the click; if
                // nothing non-empty comes back, selection and hotspot stay unchanged.
                var bmp = Image as Bitmap;
                var r = Rectangle.Empty;
                if (bmp != null)
                    Ranorex.Imaging.Processing.DetectClickRegion(bmp, new Rectangle(x - 4, y - 4, 8, 8), out r);

                if (!r.IsEmpty)
                {
                    // The detected region becomes the only selection, clamped to the image by the
                    // setter, and the hotspot goes to the clicked point.
                    selectedRect.Rectangle = r;
                    HotSpot = new Point(x, y);
                    Invalidate();
                    SelectionRectangleChanged?.Invoke(this, EventArgs.Empty);
                    HotspotChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        void UpdateRectFromMousePos(MouseEventArgs e, bool capture)
        {
            // Only the two rectangle tools have an in-progress rectangle to update.
            if (CurrentTool != ImageTool.SelectRegion && CurrentTool != ImageTool.IgnoreRegion)
                return;

            var selRect = CurrentTool == ImageTool.SelectRegion ? selectedRect : ignoredRect;
            // Start is stored in control pixels and translated again on every update, so it
            // follows a change of control size.
            if (capture)
                selRect.Start = e.Location;

            selRect.UpdateFromPoint(e.Location);
        }

        private readonly SelectorRectangle selectedRect;
        private readonly SelectorRectangle ignoredRect;

        /// <summary>
        /// Image width and height in image pixels, set through ImageSize.
        /// </summary>
        int iw;
        bool wasRectEmpty;
        ImageTool currentTool;
        readonly Color selectionBorderColor = Color.FromArgb(0xff, 0x42, 0xaf, 0x6f); // dark green
        readonly Color selectionFillColor = Color.FromArgb(60, 0x42, 0xaf, 0x6f); // green, mostly transparent
        readonly Color ignoreBorderColor = Color.FromArgb(0xff, 0xab, 0x66, 0xa5); // purple
        readonly Color ignoreFillColor = Validate.IgnoreColor;
        readonly Color hotspotCrossColor = Color.OrangeRed;
        readonly int hotspotCrossSize = 8;
        int ih = 100;
        bool hotSpotVisible = true;

        /// <summary>
        /// Loaded once from resource bytes and shared by all instances.
        /// </summary>
        private static readonly Cursor selectRegionCursor = new Cursor(new MemoryStream(Properties.Resources.SelectRegion));
    }

    /// <summary>
    /// Holds a list of committed rectangles plus one in-progress rectangle, all in image pixels;
    /// while dragging up or left, the in-progress one can have a negative width or height.
    /// </summary>
    internal sealed class SelectorRectangle : IDisposable
    {
        private readonly SolidBrush brush;
        private readonly Pen pen;
        private readonly SelectorPictureBox selector;
        private readonly bool allowMultiple;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectorRectangle"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="allowMultiple">If set to <c>true</c> multiple regions can be selected.</param>
        public SelectorRectangle(SelectorPictureBox owner, SolidBrush brush, Pen pen, bool allowMultiple = false)
        {
            selector = owner;
            this.brush = brush;
            this.pen = pen;
            this.allowMultiple = allowMultiple;
        }

        /// <summary>
        /// The drag's anchor point in control pixels, set on mouse-down.
        /// </summary>
        public Point Start { get; set; }

        /// <summary>
        /// Gets the last rectangle, or sets the given rectangle as the only one.
        /// </summary>
        public Rectangle Rectangle
        {
            // Even when multiple rectangles are allowed, assigning here replaces the whole list
            // with one clamped rectangle.
            get { return choices.LastOrDefault(); }
            set { choices = new List<Rectangle> { FixRectangle(value) }; }
        }

        public List<Rectangle> Rectangles
        {
            get { return choices; }
            set { choices = value ?? new List<Rectangle>(); }
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="g">The graphics object.</param>
        public void Draw(Graphics g)
        {
            // While dragging, the in-progress rectangle is drawn in place of the last committed
            // one, except with Shift held on a multi-rectangle set, where it will be added
            // instead; this matches what TryApply does.
            bool hasEditingRect = !editing.IsEmpty && (!allowMultiple || !selector.IsShiftDown);
            for (int i = 0; i < choices.Count; i++)
            {
                if(i == choices.Count - 1 &&  hasEditingRect)
                    continue;

                DrawRect(choices[i], g);
            }

            // The in-progress rectangle is normalized before drawing, so drags up or left display
            // correctly; an empty one is skipped by DrawRect.
            DrawRect(FixRectangle(editing), g);
        }

        /// <summary>
        /// Updates the state of the Point.
        /// </summary>
        /// <param name="p">The state Point.</param>
        public void UpdateFromPoint(Point p)
        {
            // Negative positions are clamped to zero here; going past the right or bottom edge is
            // clamped later by FixRectangle.
            var mouse = Translate(p);
            if (mouse.X < 0)
                mouse.X = 0;

            if (mouse.Y < 0)
                mouse.Y = 0;

            var start = Translate(Start);
            // Without an active drag (the mouse-down call) this gives a zero-size rectangle at the
            // start; during a drag the size can be negative, e.g. start (50,50) and mouse (20,70)
            // give width -30 and height 20, which FixRectangle turns into (20,50,30,20).
            if (!selector.IsMouseDown)
            {
                editing.X = start.X;
                editing.Y = start.Y;
                editing.Width = 0;
                editing.Height = 0;
            }
            else
            {
                editing.Width = mouse.X - start.X;
                editing.Height = mouse.Y - start.Y;
            }
        }

        public void Begin(out bool wasEmpty)
        {
            // Reports empty when nothing is committed or the last rectangle is empty; this decides
            // whether the hotspot is moved or centered after the drag.
            wasEmpty = choices.IsEmpty() || Rectangle.IsEmpty;
            editing = Rectangle.Empty;
        }

        public bool TryApply(out Rectangle newRect)
        {
            newRect = Rectangle;
            // Drags of 2 image pixels or less in either direction are discarded; newRect then
            // holds the unchanged last rectangle.
            if (Math.Abs(editing.Width) <= 2 || Math.Abs(editing.Height) <= 2)
            {
                editing = Rectangle.Empty;
                return false;
            }

            var fixedRect = FixRectangle(editing);
            // For a multi-rectangle set, Shift or an empty list appends, and otherwise the last
            // rectangle is replaced; a single set is rebuilt with just the new one.
            if (allowMultiple)
            {
                if (selector.IsShiftDown || choices.IsEmpty())
                    choices.Add(fixedRect);

                else
                    choices[choices.Count - 1] = fixedRect;
            }
            else
                choices = new List<Rectangle> { fixedRect };

            newRect = choices.Last();
            editing = Rectangle.Empty;
            return true;
        }

        public void RemoveRect(Point p)
        {
            if (!allowMultiple)
                return;

            // The click is converted to image pixels, and the search runs from the end so the most
            // recently added one, which is drawn on top, is removed first; at most one rectangle
            // is removed.
            var s = Translate(p);
            // iterate backwards so we prefer the top one
            for (int i = choices.Count - 1; i >= 0; i--)
            {
                if (choices[i].Contains(s))
                {
                    choices.RemoveAt(i);
                    return;
                }
            }
        }

        void DrawRect(Rectangle r, Graphics g)
        {
            if(r.IsEmpty)
                return;

            // Scales image pixels to control pixels with integer division, e.g. X 10 and width 30
            // in a 200-pixel image shown 400 wide become 20 and 60.
            var iw = selector.ImageSize.Width;
            var ih = selector.ImageSize.Height;
            r = new Rectangle(
                r.Left * selector.Width / iw,
                r.Top * selector.Height / ih,
                r.Width * selector.Width / iw,
                r.Height * selector.Height / ih);

            g.FillRectangle(brush, r);
            g.DrawRectangle(pen, r);
        }

        Point Translate(Point m)
        {
            // The inverse of the scaling in DrawRect, mapping control pixels to image pixels.
            return new Point(
                m.X * selector.ImageSize.Width / selector.Width,
                m.Y * selector.ImageSize.Height / selector.Height);
        }

        Rectangle FixRectangle(Rectangle r)
        {
            var iw = selector.ImageSize.Width;
            var ih = selector.ImageSize.Height;
            // A negative width or height is flipped so the rectangle keeps the same area with its
            // origin at the top-left.
            if (r.Width < 0)
            {
                r.X += r.Width;
                r.Width *= -1;
            }

            if (r.Height < 0)
            {
                r.Y += r.Height;
                r.Height *= -1;
            }

            if (r.X < 0)
                r.X = 0;

            if (r.Y < 0)
                r.Y = 0;

            // Reaching or passing the right or bottom edge shrinks the size to end at the image
            // edge, e.g. width 100 and X 90 with width 20 give width 10.
            if (r.Right >= iw)
                r.Width = iw - r.X;

            if (r.Bottom >= ih)
                r.Height = ih - r.Y;

            return r;
        }

        /// <summary>
        /// Rectangle.Empty means no drag is in progress.
        /// </summary>
        Rectangle editing = Rectangle.Empty;
        List<Rectangle> choices = new List<Rectangle>();

        #region IDisposable Members

        public void Dispose()
        {
            // The brush and pen passed to the constructor belong to this object and are released
            // here.
            brush?.Dispose();
            pen?.Dispose();
        }

        #endregion
    }
}
