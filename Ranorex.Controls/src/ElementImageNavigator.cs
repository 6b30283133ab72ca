/*
 * Shows a zoomable screenshot of a root element with outlines for its parts, and lets the user
 * hover, click and pan to move around the element tree. Screenshot capture and the live lookup of
 * the element under the mouse run on a GuiWorker off the UI thread. The worker picks its job by a
 * token object and reports back through Invoke, either fitting the zoom or just repainting.
 * OnPaint reads the shared state (rootDrawInfo, fromPointDrawInfo, hoverDrawInfo, ScreenCap) and
 * rebuilds the regions list on every full paint; the mouse handlers then hit-test that list.
 * Changing the root clears rootDrawInfo, which makes the next paint start a new capture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Reflection = System.Reflection;
using System.Drawing;
using System.ComponentModel;
using Ranorex.Controls.Properties;
using NLog;
using Ranorex.Core.WinApi;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using static Ranorex.Core.Util;
using Ranorex.Libs;
using System.Threading;
using Ranorex.Libs.Threading;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using DateTime = System.DateTime;
    using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    /// <summary>
    /// Represents a custom control which combines multiple components to a screenshot viewer
    /// </summary>
    public class ElementImageNavigator : UserControl, IRxControl
    {

        /// <summary>
        /// Drives live mode from the UI thread every 50 ms. It is created outside the designer's
        /// components container, so Dispose has to stop it by hand.
        /// </summary>
        private readonly System.Windows.Forms.Timer fromPointUpdateTrigger;

        /// <summary>
        /// Only the CurrentElement getter reads this flag, and that getter resets it to false
        /// whenever it returns null.
        /// </summary>
        private bool isLeaf;

        /// <summary>
        /// Raised by OnCollapsed and OnExpanded after the collapsed flag has already changed, so
        /// handlers read the new Collapsed value.
        /// </summary>
        public event EventHandler CollapseStateChanged;
        
        /// <summary>
        /// Fires when the state bar internal information changed.
        /// </summary>
        public event EventHandler InternalStatusChanged;

        /// <summary>
        /// Task tokens passed to the worker and compared by reference in backgroundWorker_DoWork;
        /// only their identity matters, they carry no data.
        /// </summary>
        private static readonly object CollectScreenshotAndChildren = new object();
        private static readonly object LiveFromMousePoint = new object();

        /// <summary>
        /// A view-space rectangle tagged with a layer number. Painting uses 1 for the root, 2 for
        /// children and 3 for the live active element, and hit-testing prefers the highest layer.
        /// </summary>
        private struct ZRect : IComparable<ZRect>
        {
            int z;
            RectangleF rect;

            public ZRect(float x, float y, float w, float h, int z)
            {
                this.rect = new RectangleF(x, y, w, h);
                this.z = z;
            }

            public ZRect(RectangleF rect, int z)
            {
                this.rect = rect;
                this.z = z;
            }

            public float X { get { return rect.X; } }
            public float Y { get { return rect.Y; } }
            public int Z { get { return z; } }
            public float Width { get { return rect.Width; } }
            public float Height { get { return rect.Height; } }


            public bool Contains(PointF p)
            {
                return rect.Contains(p);
            }

            #region IComparable<ZRect> Members

            /// <summary>
            /// Orders higher Z first: for this.z = 3 and other.z = 1 the result is -2, so the
            /// layer-3 rectangle sorts ahead.
            /// </summary>
            public int CompareTo(ZRect other)
            {
                return other.z - z;
            }

            #endregion
        }

        /// <summary>
        /// Set by a left or right button press and cleared on release. While it is set, MouseMove
        /// pans instead of hit-testing and the timer skips live lookups.
        /// </summary>
        private bool isPanning;
        private bool collapsed = false;

        /// <summary>
        /// One-shot permission granted by clicking the retrieve prompt. The capture uses it to
        /// bring a partly hidden window to the front, then clears it.
        /// </summary>
        private bool allowForegroundScreenshot;
        /// <summary>
        /// Set by the capture when the window is not completely visible and no permission was
        /// given. OnPaint then draws only the click-to-retrieve prompt.
        /// </summary>
        private bool needForegroundScreenshot;

        private Element rootElement;
        /// <summary>
        /// Element found under the mouse by the last live lookup, or null when none was found.
        /// </summary>
        private Element fromPointElement;
        /// <summary>
        /// Geometry snapshot of the root, built only after a capture finishes; null means a capture
        /// is pending or failed, and OnPaint reacts to that.
        /// </summary>
        private ElementDrawInfo rootDrawInfo;
        /// <summary>
        /// Draw info of the live element under the mouse. When set, it replaces the root as the
        /// active element that is filled and outlined.
        /// </summary>
        private ElementDrawInfo fromPointDrawInfo;
        /// <summary>
        /// Region under the cursor, as found by GetRegionFromPoint or set by the live lookup. It
        /// drives the cursor shape, the hover fill, the header and the Touch menu item.
        /// </summary>
        private ElementDrawInfo hoverDrawInfo;
        /// <summary>
        /// Screen point computed on the UI thread by BeginAsyncFromPoint and read by the worker's
        /// FindFromPoint call.
        /// </summary>
        private Point fromPointPosition;
        private GuiWorker backgroundWorker;
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Claimed by the capture under contentLoaderLock so that only one capture runs; the timer
        /// and BeginAsyncFromPoint also skip their work while it is set.
        /// </summary>
        private bool isContentLoading;
        /// <summary>
        /// Claimed under fromPointLock so that overlapping timer ticks never run two lookups at
        /// once.
        /// </summary>
        private bool isFromPointRunning;

        readonly object contentLoaderLock = new object();
        readonly object fromPointLock = new object();

        /// <summary>
        /// Pixel height of the info strip at the top. The zoom math adds it so content is centred
        /// below the strip rather than under it.
        /// </summary>
        readonly int HeaderHeight = 30;

        /// <summary>
        /// Hit-test table rebuilt during each full paint in view coordinates. It therefore always
        /// matches the zoom and offset of the last painted frame.
        /// </summary>
        private readonly List<KeyValuePair<ZRect, ElementDrawInfo>> regions =
            new List<KeyValuePair<ZRect, ElementDrawInfo>>();

        /// <summary>
        /// Press position, used both for the pan delta and for telling a click apart from a drag.
        /// </summary>
        private Point initialMouseDownPoint;


        // GDI-ish resources for element-info header
        private readonly Brush headerBgBrush = WinFormsThemeManager.BackgroundLightLight.Brush;
        /// <summary>
        /// Header colours and fonts are created once and reused by DrawHoverElementHeader on every
        /// paint.
        /// </summary>
        private readonly Brush headerLabelFgBrush = WinFormsThemeManager.BackgroundDark.Brush;
        private readonly Brush headerCapFgBrush = WinFormsThemeManager.Black.Brush;
        private readonly Font headerFontCap = new Font("Segoe UI Semibold", 10);
        private readonly Font headerFontLabel = new Font("Segoe UI", 12);

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementImageNavigator"/> class.
        /// </summary>
        public ElementImageNavigator()
        {
            InitializeComponent();
            MouseWheel += Navigator_MouseWheel;
            // Disable flickering by selecting double buffering of this control
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            // The timer starts at once, before any root exists; its tick returns early while
            // rootDrawInfo is null.
            fromPointUpdateTrigger = new System.Windows.Forms.Timer();
            fromPointUpdateTrigger.Tick += fromPointUpdateTrigger_Tick;
            fromPointUpdateTrigger.Interval = 50;
            fromPointUpdateTrigger.Enabled = true;
            // The theme is applied to the context menu separately, as the menu is not one of the
            // control's child controls.
            WinFormsThemeManager.Apply(this);
            WinFormsThemeManager.Apply(contextMenuStrip1);
        }

        /// <summary>
        /// Gets if this Navigator is in Collapsed state
        /// </summary>
        public bool Collapsed
        {
            get { return collapsed; }
        }

        /// <summary>
        /// Gets or sets the root element
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Element RootElement
        {
            get { return rootElement; }
            set
            {
                // Assigning a root resets all view state through UpdateFromElementTreeExtern,
                // which does not raise InternalStatusChanged.
                rootElement = value;
                UpdateFromElementTreeExtern();
            }
        }

        /// <summary>
        /// Gets or sets the current element
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Element CurrentElement
        {
            get
            {
                // Priority order: first the live element under the mouse, then the root unless
                // isLeaf is set, otherwise null.
                if (fromPointDrawInfo != null) return fromPointDrawInfo.LiveElement;
                if (rootElement != null && !isLeaf) return rootElement;
                isLeaf = false;
                return null;
            }
            set
            {
                // Routes through RootElement, so assigning a current element makes it the new root
                // and resets the view.
                RootElement = value;
                // Cancels any pending foreground-capture request and clears the last mouse
                // position, so the next timer tick sees a moved mouse and looks up again.
                allowForegroundScreenshot = false;
                needForegroundScreenshot = false;
                lastFromPointMousePos = Point.Empty;
            }
        }

        public Element CurrentRoot
        {
            get { return rootElement; }
            set
            {
                // Same effect as the RootElement setter.
                rootElement = value;
                UpdateFromElementTreeExtern();
            }
        }

        Image screenCap;


        /// <summary>
        /// Replacing the image disposes the previous one, so no caller should keep a reference to
        /// an older capture.
        /// </summary>
        Image ScreenCap
        {
            get { return screenCap; }
            set
            {
                if (screenCap != null)
                    screenCap.Dispose();
                screenCap = value;
            }
        }

        /// <summary>
        /// Both default to true, matching the checked state the designer gives their menu items.
        /// </summary>
        bool showGeometry = true;
        bool isLiveModeActive = true;

        /// <summary>
        /// View pixels per screen pixel; a screen point p maps to the view as (p + zoomOffset) *
        /// zoomScale.
        /// </summary>
        float zoomScale = 1;

        /// <summary>
        /// Gets or sets the ZoomScale.
        /// </summary>
        float ZoomScale
        {
            get { return zoomScale; }
            // A NaN scale, for example 0/0 from ResetZoom on an empty bounding box, falls back to
            // 1.
            set { zoomScale = double.IsNaN(value) ? 1 : value; }
        }

        /// <summary>
        /// Gets or sets the ZoomOffset.
        /// </summary>
        PointF ZoomOffset
        {
            get { return zoomOffset; }
            // NaN components become 0, so a failed fit computation still leaves a usable offset.
            set { zoomOffset = AssureNewPointNotNaN(value); }
        }

        /// <summary>
        /// If the X and or Y components on 'oldP' are NaN, set the return contents to 0.
        /// </summary>
        /// <param name="oldP"></param>
        /// <returns></returns>
        private PointF AssureNewPointNotNaN(PointF oldP)
        {
            var pZoomOffset = PointF.Empty;
            pZoomOffset.X = double.IsNaN(oldP.X) ? 0 : oldP.X;
            pZoomOffset.Y = double.IsNaN(oldP.Y) ? 0 : oldP.Y;

            return pZoomOffset;
        }

        /// <summary>
        /// Handles the <see cref="E:System.Windows.Forms.UserControl.Load" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Forces the control and its handle to be created.
            CreateControl();
        }

        /// <summary>
        /// Updates the element data.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void UpdateModuleData(object sender, EventArgs e)
        {
            // Ignores senders that are not IRxControl or that have no root, and updates only what
            // differs. Example: a sender with root A and element B first resets to A, then the
            // CurrentElement setter makes B the root.
            IRxControl ic = sender as IRxControl;
            if (ic == null) return;
            if (ic.CurrentRoot == null) return;
            if (ic.CurrentRoot != rootElement)
                UpdateRootData(ic, e);

            if (ic.CurrentElement == null) return;
            // The element update is skipped when the sender's element is already the hovered
            // region, which avoids resetting the view for a change that is already shown.
            if (hoverDrawInfo == null || ic.CurrentElement != hoverDrawInfo.LiveElement)
                UpdateElementData(ic, e);
        }

        /// <summary>
        /// Updates the current element.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void UpdateElementData(object sender, EventArgs e)
        {
            IRxControl ic = sender as IRxControl;
            // Assigns CurrentElement, so the sender's element becomes the root and the view
            // resets.
            CurrentElement = ic.CurrentElement;
        }

        /// <summary>
        /// Updates the current RootElement.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void UpdateRootData(object sender, EventArgs e)
        {
            IRxControl ic = sender as IRxControl;
            // Uses CurrentRoot, so the view resets without changing the foreground-capture state.
            CurrentRoot = ic.CurrentRoot;
        }

        /// <summary>
        /// Updates the current element.
        /// </summary>
        /// <param name="element">The Element representing the current element.</param>
        public void UpdateElementData(Element element)
        {
            CurrentElement = element;
        }


        /// <summary>
        /// Updates the element capturesContent.
        /// </summary>
        public void UpdateFromElementTree()
        {
            // Clears the draw info so the next paint starts a capture. It also resets zoom, the
            // foreground flags and the last mouse position, then raises InternalStatusChanged;
            // user navigation (clicks, parent, F5) goes through here.
            rootDrawInfo = null;
            isContentLoading = false;
            allowForegroundScreenshot = false;
            needForegroundScreenshot = false;
            lastFromPointMousePos = Point.Empty;
            ZoomScale = 1;
            ZoomOffset = PointF.Empty;
            Invalidate();
            OnInternalStatusChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Resets the zoom to default value.
        /// </summary>
        public void ResetZoom()
        {
            // Fits the root's on-screen box into the control along its limiting axis, using at
            // most 7/8 of the space and magnifying at most 3 times. Example: a 800x630 control and
            // a box of 400x100 at (100,50) give 0.5 > 100/600, so dw = min(1200,700) = 700 and the
            // scale is 1.75.
            if (rootDrawInfo != null)
            {
                float newScale = 1;
                var dstRect = new RectangleF();
                var boundingBox = GetRootAndChildrenBoundingBox();
                // The available height excludes the header and is floored at 10 so a tiny control
                // does not divide by zero or a negative value.
                if (boundingBox.Width / (float)Width >
                    boundingBox.Height / (float)Math.Max(Height - HeaderHeight, 10))
                {
                    float dw = Math.Min(boundingBox.Width * 3, Width * 7 / 8);
                    newScale = dw / boundingBox.Width;
                    dstRect.Width = dw;
                    dstRect.Height = boundingBox.Height * newScale;
                }
                else
                {
                    float dw = Math.Min(boundingBox.Height * 3, (Height - HeaderHeight) * 7 / 8);
                    newScale = dw / boundingBox.Height;
                    dstRect.Height = dw;
                    dstRect.Width = boundingBox.Width * newScale;
                }

                // The scale is kept within 0.01 to 100. A NaN scale from an empty box (0/0) fails
                // both tests and is then turned into 1 by the ZoomScale setter.
                if (newScale < 0.01f)
                    newScale = 0.01f;
                if (newScale > 100)
                    newScale = 100f;

                ZoomScale = newScale;
                // Centres the scaled box horizontally and below the header. Continuing the
                // example: X = -100 + (400 - 350)/1.75 ≈ -71.43, so the box's left edge lands at
                // (100 - 71.43) * 1.75 = 50 and its right edge at 750.
                ZoomOffset = new PointF(-boundingBox.X + (Width / 2 - dstRect.Width / 2f) / newScale,
                    -boundingBox.Y + ((Height + HeaderHeight) / 2 - dstRect.Height / 2f) / newScale);
            }
            else
            {
                ZoomScale = 1;
                ZoomOffset = Point.Empty;
            }
        }

        /// <summary>
        /// Sets the zoom to 1:1 relation of the screenshot and the element size.
        /// </summary>
        public void ZoomToPixels()
        {
            // One view pixel per screen pixel. Each axis is centred when the box fits; otherwise
            // it starts one eighth of the control in. Example: Width 800 and a box at x=100 of
            // width 300 give offset X = -100 + 250 = 150, so the box spans 250 to 550.
            ZoomScale = 1;
            if (rootDrawInfo != null)
            {
                var boundingBox = GetRootAndChildrenBoundingBox();

                if (boundingBox.Width < 7 * Width / 8)
                {
                    ZoomOffset = new PointF(-boundingBox.X + (Width / 2 - boundingBox.Width / 2),
                        ZoomOffset.Y);
                }
                else
                {
                    ZoomOffset = new PointF(-boundingBox.X + Width / 8, ZoomOffset.Y);
                }

                // The vertical test uses 6/8 rather than 7/8, and the centring adds HeaderHeight
                // so the box sits below the header strip.
                if (boundingBox.Height < 6 * Height / 8)
                {
                    ZoomOffset = new PointF(ZoomOffset.X,
                        -boundingBox.Y + (Height + HeaderHeight) / 2 - boundingBox.Height / 2);
                }
                else
                {
                    ZoomOffset = new PointF(ZoomOffset.X, -boundingBox.Y + Height / 8);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="InternalStatusChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected internal virtual void OnInternalStatusChanged(EventArgs e)
        {
            try
            {
                // Exceptions from subscribers are logged and swallowed, so a failing listener
                // cannot break painting or navigation.
                if (InternalStatusChanged != null)
                    InternalStatusChanged(this, e);
            }
            catch (Exception gex)
            {
                logger.Warn(() => "InternalStatusChanged in ElementImageNavigator threw an Exception: " + gex);
            }
        }

        /// <summary>
        /// Processes window messages and ignores an ObjectDisposedException raised
        /// while the control is being torn down.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException ex)
            {
                logger.Debug(() => "Ignored ObjectDisposedException while draining marshaled callbacks during teardown: " + ex.Message);
            }
        }


        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics gfx = e.Graphics;
                var punkt = new PointF();
                punkt.X = 3 * Width / 8;
                punkt.Y = 7 * Height / 16;
                // The whole client area is filled here because OnPaintBackground draws nothing.
                gfx.FillRectangle(WinFormsThemeManager.Window.Brush, 0, 0, Width, Height);
                using (Pen p = new Pen(ForeColor))
                {
                    gfx.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                }

                // When collapsed, only a caption is drawn and nothing else is evaluated.
                if (collapsed)
                {
                    using (Font font = new Font("Segoe UI", 9f, FontStyle.Bold))
                    {
                        String txt = Ranorex.Controls.Properties.Resources.ScreenshotText;
                        var mess = gfx.MeasureString(txt, font);
                        gfx.DrawString(txt, font, WinFormsThemeManager.Text.Brush, 8, (int)(Height - mess.Height) / 2);
                    }

                    return;
                }

                if (rootElement == null) return;

                // The worker takes this same lock to claim isContentLoading. Holding it here keeps
                // the check below and the start of a capture from overlapping that claim.
                lock (contentLoaderLock)
                {

                    if (needForegroundScreenshot)
                    {
                        using (Font font = new Font("Segoe UI", 9f, FontStyle.Regular))
                        {
                            String txt = Ranorex.Controls.Properties.Resources.ElementImageNavigatorClickToRetrieveScreenshot;
                            var mess = gfx.MeasureString(txt, font);
                            // Centres the icon and the text as one block: 16 px of icon plus a 4
                            // px gap make up the 20 subtracted from the width.
                            int messWidth = (int)(Width - mess.Width - 20) / 2;
                            int messHeight = (int)(Height - mess.Height) / 2;
                            gfx.DrawImageUnscaled(Images.Spy_Refresh16, messWidth, (Height - 16) / 2); //NOTTRANSLATABLE
                            gfx.DrawString(txt, font, WinFormsThemeManager.Text.Brush, messWidth + 20, messHeight + 1);
                            Cursor = Cursors.Hand;
                        }

                        return;
                    }

                    // No geometry yet. Host roots have no screenshot and invisible top-level
                    // windows cannot be captured; otherwise a capture is started unless one is
                    // already running, and the completion callback repaints.
                    if (rootDrawInfo == null)
                    {
                        using (Font font = new Font("Segoe UI", 12f, FontStyle.Regular))
                        {
                            if (rootElement.Role == Role.Host)
                            {
                                DrawCenteredMessage(gfx, font,
                                    Ranorex.Controls.Properties.Resources.ElementImageNavigatorNoScreenshotAvailable);
                                Cursor = Cursors.Default;
                            }
                            else if (rootElement.TopLevelAncestor.Visible)
                            {
                                DrawCenteredMessage(gfx, font, Ranorex.Controls.Properties.Resources.ElementImageNavigatorProcessing);
                                if (!isContentLoading)
                                    BeginAsyncCollectScreenshotAndChildren();
                            }
                            else
                            {
                                DrawCenteredMessage(gfx, font,
                                    Ranorex.Controls.Properties.Resources.ElementImageNavigatorElementInvisible);
                                Cursor = Cursors.Default;
                            }
                        }

                        return;
                    }
                }

                // Fast settings are used for the overlays; only the screenshot itself is drawn
                // with higher-quality interpolation below.
                gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                gfx.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

                using (new CacheSessionContext())
                {
                    var boundingBox = GetRootAndChildrenBoundingBox();

                    // Regions are rebuilt from scratch so hit-testing always matches the frame
                    // just drawn.
                    regions.Clear();

                    Rectangle rootScreenRect = rootDrawInfo.ScreenRectangle;
                    // With a capture, the root rectangle takes the image's pixel size, so the
                    // image is scaled only by the zoom and is not stretched to the element's
                    // reported size.
                    if (ScreenCap != null)
                    {
                        rootScreenRect.Width = ScreenCap.Width;
                        rootScreenRect.Height = ScreenCap.Height;
                    }

                    RectangleF rootRect = TransformScreenToView(rootScreenRect);


                    if (ScreenCap != null)
                    {
                        gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                        gfx.DrawImage(ScreenCap, rootRect);
                        gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                    }
                    else
                    {
                        // Without a capture, a grey placeholder still shows where the root is, and
                        // the outlines are drawn over it.
                        gfx.FillRectangle(WinFormsThemeManager.Gainsboro.Brush, rootRect);
                    }

                    Color penColor = WinFormsThemeManager.CustomOrange.Color;
                    var pen = new Pen(penColor);

                    // A hand cursor signals that clicking would navigate into the hovered region;
                    // hovering over the root itself would not navigate anywhere.
                    Cursor = hoverDrawInfo != null && hoverDrawInfo != rootDrawInfo ? Cursors.Hand : Cursors.Default;

                    if (showGeometry)
                    {
                        gfx.DrawRectangle(Pens.Gray, rootRect.X, rootRect.Y, rootRect.Width, rootRect.Height);
                    }

                    ElementDrawInfo hoveredChild = null;

                    // Children are filled only by a capture made with live mode off; in live mode
                    // the list is cleared, so only the root and the active element are drawn.
                    foreach (var child in rootDrawInfo.Children)
                    {
                        RectangleF cRect = TransformScreenToView(child.ScreenRectangle);

                        try
                        {
                            bool hovered = child == hoverDrawInfo;

                            // A hovered child is outlined even when geometry is hidden, and it
                            // gets a light fill with alpha 50.
                            if (showGeometry || hovered)
                            {
                                gfx.DrawRectangle(pen, cRect.X, cRect.Y, cRect.Width, cRect.Height);
                            }

                            if (hovered)
                            {
                                using (var hover = new SolidBrush(Color.FromArgb(50, penColor)))
                                {
                                    gfx.FillRectangle(hover, cRect);
                                }

                                hoveredChild = child;
                            }

                            regions.Add(new KeyValuePair<ZRect, ElementDrawInfo>(new ZRect(cRect, 2), child));
                        }
                        catch (OverflowException)
                        {
                            // need this for zooming to infinity
                            return;
                        }
                    }

                    // The active element is the live element under the mouse when one was found,
                    // otherwise the root; a live element also takes over the header.
                    var activeElemDrawInfo = fromPointDrawInfo ?? rootDrawInfo;
                    var activeIsFromPoint = fromPointDrawInfo != null;
                    if (fromPointDrawInfo != null)
                        hoveredChild = fromPointDrawInfo;

                    if (activeElemDrawInfo != null)
                    {
                        RectangleF fRect =
                            TransformScreenToView(activeElemDrawInfo.ScreenRectangle);


                        if (activeIsFromPoint)
                        {
                            // The live element gets a stronger fill (alpha 80) than a merely
                            // hovered child.
                            using (var hover = new SolidBrush(Color.FromArgb(80, penColor)))
                            {
                                gfx.FillRectangle(hover, fRect);
                            }
                        }

                        gfx.DrawRectangle(pen, fRect.X, fRect.Y, fRect.Width, fRect.Height);

                        if (activeElemDrawInfo == hoverDrawInfo)
                            hoveredChild = activeElemDrawInfo;
                        // The active region sits on layer 3 only in live mode, so it wins
                        // hit-testing over overlapping children and the root.
                        if (isLiveModeActive)
                        {
                            regions.Add(new KeyValuePair<ZRect, ElementDrawInfo>(new ZRect(fRect, 3),
                                activeElemDrawInfo));
                        }
                    }

                    // The header shows the hovered or live element, falling back to the root.
                    if (hoveredChild == null) DrawHoverElementHeader(gfx, rootDrawInfo);
                    else DrawHoverElementHeader(gfx, hoveredChild);

                    // The root is registered last, on the lowest layer, so it is picked only where
                    // no other region covers the point.
                    regions.Add(new KeyValuePair<ZRect, ElementDrawInfo>(new ZRect(rootRect, 1), rootDrawInfo));

                    pen.Dispose();
                }

                // The border is drawn again last so the image and overlays cannot cover it.
                using (Pen p = new Pen(ForeColor))
                {
                    gfx.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                }
            }
            catch (Exception gex)
            {
                // Any paint error is logged and the frame is abandoned instead of taking the
                // control down.
                logger.Warn(() => "Unexpected error in ElementImageNavigator.OnPaint: " + gex);
                return;
            }
        }


        /// <summary>
        /// Unites the rectangles that have a positive width and height; an empty list, or one with
        /// no such rectangle, gives an empty Rectangle. Example: (10,10,20,20) and (50,0,10,5) give
        /// (10,0,50,30).
        /// </summary>
        private static Rectangle GetBoundingBox(IList<ElementDrawInfo> elements)
        {
            var minY = int.MaxValue;
            var maxY = int.MinValue;
            var minX = int.MaxValue;
            var maxX = int.MinValue;

            if (elements.Count == 0) return new Rectangle();

            var valid = 0;

            foreach (var ec in elements)
            {
                var rc = ec.ScreenRectangle;
                if (rc.Width <= 0 || rc.Height <= 0) continue;
                if (rc.X < minX) minX = rc.X;
                if (rc.X + rc.Width > maxX) maxX = rc.X + rc.Width;
                if (rc.Y < minY) minY = rc.Y;
                if (rc.Y + rc.Height > maxY) maxY = rc.Y + rc.Height;
                valid++;
            }

            if (valid > 0)
                return new Rectangle(minX, minY, maxX - minX, maxY - minY);

            return new Rectangle();
        }


        /// <summary>
        /// Same reset as UpdateFromElementTree but without raising InternalStatusChanged; the
        /// property setters use it.
        /// </summary>
        private void UpdateFromElementTreeExtern()
        {
            rootDrawInfo = null;
            isContentLoading = false;
            needForegroundScreenshot = false;
            allowForegroundScreenshot = false;
            lastFromPointMousePos = Point.Empty;
            ZoomScale = 1;
            ZoomOffset = PointF.Empty;
            Invalidate();
        }

        private void backgroundWorker_DoWork(object sender, EventArgs e)
        {
            // Dispatches on token identity; any other task token does nothing.
            if (backgroundWorker.CurrentTask == CollectScreenshotAndChildren)
                OnCollectScreenshotAndChildren();
            else if (backgroundWorker.CurrentTask == LiveFromMousePoint)
                OnLiveFromMousePoint();
        }

        private void OnLiveFromMousePoint()
        {
            // Claims the lookup under the lock; a lookup already in progress makes this call
            // return at once.
            lock (fromPointLock)
            {
                if (isFromPointRunning) return;
                isFromPointRunning = true;
            }

            try
            {
                try
                {
                    // Remote roots are searched directly, local ones from their top-level window.
                    // BeginAsyncFromPoint has already limited the point to the root's rectangle.
                    var fpEl = (rootElement.IsRemote ? rootElement : rootElement.TopLevelAncestor).FindFromPoint(fromPointPosition);
                    // A Host result counts as nothing found. A real element also becomes the
                    // hovered region, so the header follows the mouse.
                    if (fpEl != null && fpEl.Role != Role.Host)
                    {
                        fromPointDrawInfo = ElementDrawInfo.Create(fpEl);
                        fromPointElement = fpEl;
                        hoverDrawInfo = fromPointDrawInfo;
                    }
                    else
                    {
                        fromPointDrawInfo = null;
                        fromPointElement = null;
                    }
                }
                catch (ThreadAbortException)
                {
                    isFromPointRunning = false;
                }
                catch (Exception ex)
                {
                    logger.Warn(()=>"Error while loading content. " + ex);
                    fromPointElement = null;
                }

                isFromPointRunning = false;

                try
                {
                    // The completion time is stamped before the UI thread is asked to repaint, so
                    // the timer's 50 ms throttle counts from here.
                    lastFromPointUpdate = DateTime.Now;
                    // Invoke runs the repaint on the UI thread and waits for it; a failure there,
                    // for example a destroyed handle, is only logged.
                    Invoke(new MethodInvoker(OnFromPointComplete));
                }
                catch (Exception ex)
                {
                    logger.Warn(()=>"Failed to invoke OnFromPointComplete() because "+ex);
                }
            }
            catch (ThreadAbortException)
            {
                isFromPointRunning = false;
            }
        }

        private void OnCollectScreenshotAndChildren()
        {
            // Claims the capture under the lock that OnPaint holds while it decides whether to
            // start one.
            lock (contentLoaderLock)
            {
                if (isContentLoading)
                    return;

                isContentLoading = true;
            }

            // Trace which capture path was taken.
            string capturePath = "none";
            try
            {
                // The prompt flag is cleared first; only the not-completely-visible branch sets it
                // again.
                needForegroundScreenshot = false;
                var toBeScreenShot = rootElement;
                var win = toBeScreenShot.TopLevelAncestor;

                var isHost = toBeScreenShot.Role == Role.Host;
                var remote = toBeScreenShot.IsRemote;
                var snapshot = toBeScreenShot.IsSnapshot;
                var visible = toBeScreenShot.Visible;
                var valid = toBeScreenShot.Valid;
                var size = toBeScreenShot.Size;

                // A direct capture needs an ordinary local element that is visible, valid and has
                // a non-zero size. Snapshot and remote elements use the auto capture, and anything
                // else gets no image.
                if (!isHost && !snapshot && !remote && visible && valid && size.Width > 0 && size.Height > 0)
                {
                    // a) Try hidden capture first
                    var hiddenCap = Configuration.Current.Imaging.UseHiddenImageCapture
                        ? Imaging.CaptureImageHidden(toBeScreenShot)
                        : null;

                    if (hiddenCap == null)
                    {
                        bool isCompletelyVisible = ControlsUtil.IsWindowCompletelyVisible(win);
                        nint preFgHwnd = Win32.GetForegroundWindow();

                        if (!isCompletelyVisible)
                        {
                            // b) Foreground capture only when the user requested it.
                            if (allowForegroundScreenshot)
                            {
                                capturePath = "foreground-capture(hidden-window)";
                                // The foreground path covers the window's screen rectangle (the
                                // host element's when there is no window) with a HideFormsContext,
                                // brings the window to the front and waits 300 ms before
                                // capturing.
                                using (new Core.Util.HideFormsContext((win ?? Host.Local.Element).ScreenRectangle))
                                {
                                    toBeScreenShot.TopLevelAncestor.EnsureVisible();
                                    ThreadOps.TracedSleep(300);
                                    ScreenCap = Imaging.CaptureImage(toBeScreenShot, 0, false);
                                }
                                // Gives focus back to the window that was in front before the
                                // capture, then uses up the one-shot permission.
                                if (preFgHwnd != IntPtr.Zero)
                                    Win32.BringToForeground(preFgHwnd);
                                allowForegroundScreenshot = false;
                            }
                            else
                            {
                                // User clicks to retrieve.
                                capturePath = "needs-foreground(not-completely-visible, click-to-retrieve)";
                                // No image yet; the paint shows the prompt, and a click on it sets
                                // allowForegroundScreenshot and runs this method again.
                                needForegroundScreenshot = true;
                                ScreenCap = null;
                            }
                        }
                        else
                        {
                            // Element is fully visible on screen – normal screen capture is safe here
                            capturePath = "foreground-capture(completely-visible)";
                            ScreenCap = Imaging.CaptureImage(toBeScreenShot, 0, false);
                        }
                    }
                    else
                    {
                        // c) Hidden capture succeeded – no focus needed
                        capturePath = "hidden-capture";
                        ScreenCap = hiddenCap;
                    }
                }
                else if (toBeScreenShot.IsSnapshot || toBeScreenShot.IsRemote)
                {
                    capturePath = "auto-capture(snapshot/remote)";
                    ScreenCap = Imaging.CaptureImageAuto(toBeScreenShot);
                }
                else
                {
                    // No drawable geometry — skip capture.
                    capturePath = $"gate-failed(host={isHost} remote={remote} snapshot={snapshot} visible={visible} valid={valid} size={size.Width}x{size.Height})";
                    ScreenCap = null;
                }

                bool captureIsNull = ScreenCap == null;
                logger.Debug(() => $"OnCollectScreenshotAndChildren done path={capturePath} ScreenCap={(captureIsNull ? "NULL" : "ok")} needForeground={needForegroundScreenshot}");

                if (toBeScreenShot.Role == Role.Desktop)
                {
                    var rect = System.Windows.Forms.SystemInformation.VirtualScreen;
                    // A null window handle makes InvalidateRect repaint all windows across the
                    // virtual screen rectangle after a desktop capture.
                    Win32.InvalidateRect(IntPtr.Zero, rect, false);
                }

                var newRootElemD = ElementDrawInfo.Create(toBeScreenShot);
                // Publishing rootDrawInfo is what lets OnPaint switch from the processing message
                // to the content.
                rootDrawInfo = newRootElemD;

                // Outside live mode the visible direct children on the same remote or local side
                // are collected as outlines; in live mode they stay empty.
                if (!isLiveModeActive)
                {
                    foreach (var elem in toBeScreenShot.Children)
                    {
                        if (elem.Visible && elem.IsRemote == toBeScreenShot.IsRemote)
                            newRootElemD.Children.Add(ElementDrawInfo.Create(elem));
                    }
                }
            }
            catch (ThreadAbortException)
            {
                logger.Debug(() => "OnCollectScreenshotAndChildren aborted (ThreadAbort) at path=" + capturePath);
                isContentLoading = false;
            }
#pragma warning disable CS0618 // Type or member is obsolete
            catch (Exception ex) when (ElementEngine.IsThreadAbort(ex))
#pragma warning restore CS0618
            {
                logger.Debug(() => "OnCollectScreenshotAndChildren aborted (interrupt) at path=" + capturePath);
                isContentLoading = false;
                // An interrupt-type exception releases the loading flag and is rethrown, so the
                // worker sees the abort.
                throw;
            }
            catch (Exception ex)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                logger.Debug(() => $"OnCollectScreenshotAndChildren exception at path={capturePath} isInterrupt={ElementEngine.IsThreadAbort(ex)} ex={ex.GetType().Name}");
#pragma warning restore CS0618
                logger.Warn(()=>"Error while loading content. " + ex);
                // After any other error the engine's root becomes the root and the draw info is
                // cleared, so the next paint tries a capture of that root.
                rootElement = ElementEngine.Instance.RootElement;
                rootDrawInfo = null;
            }

            // The live element belongs to the previous geometry, so it is dropped, and the loading
            // flag is released before the completion is marshalled.
            fromPointDrawInfo = null;
            fromPointElement = null;
            isContentLoading = false;

            try
            {
                // On the UI thread the zoom is fitted to the new geometry and the control
                // repaints.
                Invoke(new MethodInvoker(OnRetrieveComplete));
            }
            catch (Exception ex)
            {
                logger.Warn(()=>"Failed to invoke OnRetrieveComplete() because "+ex);
            }
        }


        private void OnFromPointComplete()
        {
            Invalidate();
        }

        private void OnRetrieveComplete()
        {
            ResetZoom();
            Invalidate();
        }

        /// <summary>
        /// Throttle state: a lookup starts only after 50 ms since the last completion and once the
        /// mouse has moved; resetting the position to Point.Empty forces the next tick through.
        /// </summary>
        DateTime lastFromPointUpdate = DateTime.Now;
        Point lastFromPointMousePos = Point.Empty;

        private void fromPointUpdateTrigger_Tick(object sender, EventArgs e)
        {
            // No lookups while capturing, panning, with no geometry, outside live mode, or while
            // the context menu is open.
            if (isContentLoading || isPanning || rootDrawInfo == null
                || !isLiveModeActive || contextMenuStrip1.Visible) return;
            if ((DateTime.Now - lastFromPointUpdate).TotalMilliseconds > 50 &&
                lastFromPointMousePos != Ranorex.Mouse.Position)
            {
                BeginAsyncFromPoint();
            }
        }

        private void DrawCenteredMessage(Graphics g, Font font, string txt)
        {
            // The text is centred on the client size, which includes the header area.
            var sz = g.MeasureString(txt, font);
            g.DrawString(txt, font, SystemBrushes.ControlDark,
                (ClientSize.Width - sz.Width) / 2, (ClientSize.Height - sz.Height) / 2);
        }

        private void BeginAsyncCollectScreenshotAndChildren()
        {
            // The worker is created lazily on first use; CreateControl runs first so the control
            // exists before work is queued.
            CreateControl();
            EnsureWorkerCreated();
            backgroundWorker.Run(true, CollectScreenshotAndChildren);
        }


        private void BeginAsyncFromPoint()
        {
            // The worker check means live lookups begin only after a capture has created the
            // worker.
            if (isContentLoading)
                return;
            if (rootElement == null || backgroundWorker == null || IsDisposed)
                return;

            var viewPos = PointToClient(Ranorex.Mouse.Position);
            if (!this.ClientRectangle.Contains(viewPos))
                return;

            // Converts the cursor from view to screen coordinates through the inverse zoom.
            fromPointPosition = TransformViewToScreen(viewPos);

            // A point outside the root clears the live element and returns without recording the
            // mouse position, so each following tick tries again.
            if (!rootElement.ScreenRectangle.Contains(fromPointPosition))
            {
                fromPointDrawInfo = null;
                fromPointElement = null;
                return;
            }

            // The position is recorded before the run so the timer does not queue the same point
            // again.
            lastFromPointMousePos = Ranorex.Mouse.Position;
            CreateControl();
            EnsureWorkerCreated();
            backgroundWorker.Run(false, LiveFromMousePoint);
        }


        private void EnsureWorkerCreated()
        {
            // Created once; the DoWork handler is attached only at creation, so it is never
            // subscribed twice.
            if (backgroundWorker == null)
            {
                backgroundWorker = new GuiWorker(this);
                backgroundWorker.DoWork += backgroundWorker_DoWork;
            }
        }

        /// <summary>
        /// Lays out the header as a 16 px icon at x=8, the capability name from x=32, then the
        /// quoted label 20 px after the measured name, keeping 16 px free on the right and never
        /// wrapping.
        /// </summary>
        private void DrawHoverElementHeader(Graphics g, ElementDrawInfo child)
        {
            var rect = ClientRectangle;

            g.FillRectangle(this.headerBgBrush, 0, 0, rect.Width, HeaderHeight);
            g.DrawImage(child.LiveElement.PreferredCapability.Icon, 8, (HeaderHeight - 16) / 2, 16, 16);

            var label = child.Label;
            // An empty or null label draws as an empty string, without quotes.
            label = string.IsNullOrEmpty(label) ? string.Empty : "'" + label + "'";
            var capability = child.LiveElement.PreferredCapability.DisplayName;
            var format = new StringFormat(StringFormatFlags.NoWrap);

            var capSize = g.MeasureString(capability, headerFontCap, rect.Width, format);
            g.DrawString(capability, headerFontCap, headerCapFgBrush, new RectangleF(32, (HeaderHeight - (int)capSize.Height) / 2, Width-32-16, HeaderHeight), format);

            var offsetX = (int)(capSize.Width) + 32 + 20;
            var lblSize = g.MeasureString(label, headerFontLabel, rect.Width, format);
            g.DrawString(label, headerFontLabel, headerLabelFgBrush, new RectangleF(offsetX,  (HeaderHeight - (int)lblSize.Height) / 2, rect.Width - offsetX -16, lblSize.Height), format);
        }

        /// <summary>
        /// Offset in screen pixels, added before scaling; oldZoomOffset is the snapshot taken at
        /// mouse down that panning adds to.
        /// </summary>
        PointF zoomOffset;
        private PointF oldZoomOffset;


        /// <summary>
        /// View = (screen + offset) * scale. Example: x=100 with offset -71.43 and scale 1.75 gives
        /// 50.
        /// </summary>
        private RectangleF TransformScreenToView(Rectangle childRect)
        {
            float ox = childRect.X;
            float oy = childRect.Y;
            float ow = childRect.Width;
            float oh = childRect.Height;

            float newx = (ox + ZoomOffset.X) * ZoomScale;
            float newy = (oy + ZoomOffset.Y) * ZoomScale;
            float neww = ow * ZoomScale;
            float newh = oh * ZoomScale;

            return new RectangleF(newx, newy, neww, newh);
        }

        private Point TransformViewToScreen(Point viewPoint)
        {
            // Inverse of TransformScreenToView, rounded to whole pixels. Example: view 50 gives
            // 50/1.75 + 71.43 = 100.
            float ox = (viewPoint.X / ZoomScale) - ZoomOffset.X;
            float oy = (viewPoint.Y / ZoomScale) - ZoomOffset.Y;
            return new Point((int)Math.Round(ox), (int)Math.Round(oy));
        }

        private Rectangle GetRootAndChildrenBoundingBox()
        {
            var boundingBox = GetBoundingBox(new List<ElementDrawInfo>() {rootDrawInfo});
            // Live elements are clipped to their virtual screen so off-screen parts do not affect
            // fitting; a box that lies wholly off-screen becomes empty.
            if (!rootDrawInfo.LiveElement.IsSnapshot)
                boundingBox.Intersect(rootDrawInfo.LiveElement.Screen.VirtualScreen);

            return boundingBox;
        }

        /// <summary>
        /// Collects the regions under the point, finds the highest layer among them, then returns
        /// the smallest region on that layer. Example: the root on layer 1 and two children on
        /// layer 2 of area 100 and 400 give the area-100 child. Returns null when nothing is hit.
        /// </summary>
        private ElementDrawInfo GetRegionFromPoint(Point p)
        {
            var candidates = new List<KeyValuePair<ZRect, ElementDrawInfo>>();
            float minArea = float.MaxValue;
            ElementDrawInfo ret = null;
            int maxz = -1;
            foreach (var pair in regions)
            {
                if (pair.Key.Contains(p))
                {
                    candidates.Add(pair);
                    if (pair.Key.Z > maxz)
                        maxz = pair.Key.Z;
                }
            }

            foreach (var pair in candidates)
            {
                float area = pair.Key.Width * pair.Key.Height;
                // The strict < keeps the first region when two candidates have equal area.
                if (area < minArea)
                {
                    if (pair.Key.Z >= maxz)
                    {
                        ret = pair.Value;
                        minArea = area;
                    }
                }
            }

            return ret;
        }


        private void Navigator_MouseMove(object sender, MouseEventArgs e)
        {
            // When not panning, the hover target is updated, and the control repaints only if the
            // target changed.
            if (!isPanning)
            {
                var descendant = this.GetRegionFromPoint(e.Location);
                var oldhover = hoverDrawInfo;
                hoverDrawInfo = descendant;
                if (oldhover != hoverDrawInfo)
                    Invalidate();
            }
            else
            {
                // Pans by the mouse travel divided by the scale, so the image follows the cursor
                // exactly. Example: at scale 2, moving 40 px shifts the offset by 20 screen px,
                // which is 40 view px.
                ZoomOffset = new PointF(oldZoomOffset.X + ((e.Location.X - initialMouseDownPoint.X) / ZoomScale),
                    oldZoomOffset.Y + ((e.Location.Y - initialMouseDownPoint.Y) / ZoomScale));
                Invalidate();
            }
        }

        private void Navigator_MouseClick(object sender, MouseEventArgs e)
        {
            bool ctrl = (ModifierKeys & Keys.Control) > 0;
            if (e.Button == MouseButtons.Left && !ctrl)
            {
                // A press and release more than 5 px apart (Manhattan distance) counts as a drag,
                // not a click. Example: moving 3 px right and 3 px down gives 6 and is ignored.
                if (Math.Abs(initialMouseDownPoint.X - e.Location.X)
                    + Math.Abs(initialMouseDownPoint.Y - e.Location.Y) > 5)
                    return;

                if (needForegroundScreenshot)
                {
                    // A click on the prompt grants the one-shot foreground permission and
                    // recaptures; otherwise the clicked region becomes the new root.
                    needForegroundScreenshot = false;
                    allowForegroundScreenshot = true;
                    BeginAsyncCollectScreenshotAndChildren();
                }
                else
                {
                    var region = GetRegionFromPoint(e.Location);
                    this.OnElementClicked(region);
                }
            }
            else if (e.Button == MouseButtons.Left && ctrl)
            {
                // Ctrl+left click asks for a live lookup at once instead of waiting for the timer.
                BeginAsyncFromPoint();
            }
            else if (e.Button == MouseButtons.Middle)
            {
                GotoParent();
            }
        }

        private void GotoParent()
        {
            // Stops at an element with no parent.
            if (rootElement != null && rootElement.Parent != null)
            {
                rootElement = rootElement.Parent;
                UpdateFromElementTree();
            }
        }

        private void OnElementClicked(ElementDrawInfo elem)
        {
            // Clicks on empty space or on the root itself do nothing.
            if (elem != null && elem != rootDrawInfo)
            {
                rootElement = elem.LiveElement;
                UpdateFromElementTree();
            }
        }

        private void Navigator_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 forces a new capture of the current root; Backspace moves to the parent.
            if (e.KeyCode == Keys.F5)
            {
                this.UpdateFromElementTree();
            }
            else if (e.KeyCode == Keys.Back)
            {
                GotoParent();
            }
        }

        private void Navigator_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta != 0)
            {
                // Zooms in 1.2 times per notch while the scale is below 10, so the result can
                // reach one step past 10. The offset change keeps the screen point under the
                // cursor fixed: x/s - o equals x/(1.2s) - o + 0.2x/(1.2s).
                if (e.Delta > 0 && ZoomScale < 10)
                {
                    this.ZoomScale *= 1.2f;
                    ZoomOffset = new PointF(ZoomOffset.X - (e.X * (1.2f - 1)) / ZoomScale,
                        ZoomOffset.Y - (e.Y * (1.2f - 1)) / ZoomScale);
                    Invalidate();
                }
                else if (e.Delta < 0 && ZoomScale > 0.1)
                {
                    // Zooms out by the same factor while the scale is above 0.1, moving the offset
                    // the opposite way.
                    this.ZoomScale /= 1.2f;
                    ZoomOffset = new PointF(ZoomOffset.X + (e.X * (1.2f - 1)) / ZoomScale,
                        ZoomOffset.Y + (e.Y * (1.2f - 1)) / ZoomScale);
                    Invalidate();
                }
            }
        }

        private void Navigator_MouseDown(object sender, MouseEventArgs e)
        {
            // Any left or right press starts panning, so a click also passes briefly through
            // panning mode; MouseClick tells the two apart by distance.
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                oldZoomOffset = ZoomOffset;
                initialMouseDownPoint = e.Location;
                isPanning = true;
            }
        }

        private void Navigator_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends panning for the same buttons that start it.
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                isPanning = false;
        }

        private void ElementImageNavigator_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Double-clicking the root or empty space goes to the parent; double-clicking a
                // child is left to the single-click handler.
                var region = GetRegionFromPoint(e.Location);
                if (region == null || region == rootDrawInfo)
                    GotoParent();
            }
        }

        private void ElementImageNavigator_Resize(object sender, EventArgs e)
        {
            // Refits the zoom to the new size and pins both toggle buttons to the top-right corner
            // with 7 px padding; they share a location because only one of them is visible at a
            // time.
            ResetZoom();
            int padding = 7;
            imageButtonExpand.Location =
                imageButtonCollapse.Location = new Point(ClientSize.Width - imageButtonExpand.Width - padding, padding);
            Invalidate();
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saving needs a capture, and Touch applies only when the hovered element is remote.
            saveImageAsToolStripMenuItem.Enabled = this.screenCap != null;

            bool remoteSelected = hoverDrawInfo != null && hoverDrawInfo.LiveElement != null && hoverDrawInfo.LiveElement.IsRemote;
            toolStripMenuItemTouch.Visible = remoteSelected;
            toolStripSeparatorUpper.Visible = remoteSelected;
        }

        private void zoom11ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ZoomToPixels does not repaint on its own, so this handler does.
            ZoomToPixels();
            Invalidate();
        }

        private void showGeometryToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            showGeometry = this.showGeometryToolStripMenuItem.Checked;
            Invalidate();
        }

        private void saveImageAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.screenCap != null)
            {
                // The default file name is the root's label with a suffix, or a plain name when
                // there is no geometry.
                ControlsUtil.SaveImageWithDialog(this, this.screenCap,
                    this.rootDrawInfo != null
                        ? StringTools.BuildElementLabel(rootDrawInfo.LiveElement, true) + "_Screenshot"
                        : "Screenshot",
                    false);
            }
        }

        private void toolStripMenuItemZoomToFit_Click(object sender, EventArgs e)
        {
            ResetZoom();
            Invalidate();
        }

        private void imageButtonExpand_Click(object sender, EventArgs e)
        {
            // Exactly one toggle button is visible at a time, and it shows the action still
            // available.
            imageButtonCollapse.Visible = true;
            imageButtonExpand.Visible = false;
            OnExpanded();
        }

        private void imageButtonCollapse_Click(object sender, EventArgs e)
        {
            imageButtonCollapse.Visible = false;
            imageButtonExpand.Visible = true;
            OnCollapsed();
        }

        private void OnCollapsed()
        {
            // The flag is set before the event so subscribers read the new state; the repaint then
            // draws the collapsed caption.
            collapsed = true;
            if (CollapseStateChanged != null)
                CollapseStateChanged(this, EventArgs.Empty);
            Invalidate();
        }

        private void OnExpanded()
        {
            // Mirrors OnCollapsed for the expanded state.
            collapsed = false;
            if (CollapseStateChanged != null)
                CollapseStateChanged(this, EventArgs.Empty);
            Invalidate();
        }

        private void toolStripMenuItemLive_CheckedChanged(object sender, EventArgs e)
        {
            isLiveModeActive = toolStripMenuItemLive.Checked;
            // Turning live mode off drops the live element and recaptures so that children are
            // collected; turning it on clears the children so only the active element is shown.
            if (!isLiveModeActive)
            {
                this.fromPointDrawInfo = null;
                BeginAsyncCollectScreenshotAndChildren();
            }
            else if (rootDrawInfo != null) rootDrawInfo.Children.Clear();

            Invalidate();
        }

        private void toolStripMenuItemTouch_Click(object sender, EventArgs e)
        {
            if (hoverDrawInfo == null || hoverDrawInfo.LiveElement == null) 
                return;
            try
            {
                // After a tap the screenshot is captured again; a failure is shown to the user and
                // logged, and the current view stays as it was.
                Touch.Tap(hoverDrawInfo.LiveElement);
                // refresh the displayed screenshot after successful tap
                BeginAsyncCollectScreenshotAndChildren();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Ranorex.Controls.Properties.Resources.ElementImageNavigatorTouchTapFailedError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                logger.Warn(ex, Ranorex.Controls.Properties.Resources.ElementImageNavigatorTouchTapFailedError);
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The timer is not in components, so it is stopped here before the control is torn
                // down.
                fromPointUpdateTrigger.Enabled = false;
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(
                    typeof(global::Ranorex.Controls.ElementImageNavigator));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemTouch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorUpper = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemZoomToFit = new System.Windows.Forms.ToolStripMenuItem();
            this.zoom11ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveImageAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showGeometryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLive = new System.Windows.Forms.ToolStripMenuItem();
            this.imageButtonCollapse = new Ranorex.Controls.ImageButton();
            this.imageButtonExpand = new Ranorex.Controls.ImageButton();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemTouch,
            this.toolStripSeparatorUpper,
            this.toolStripMenuItemZoomToFit,
            this.zoom11ToolStripMenuItem,
            this.toolStripSeparator1,
            this.saveImageAsToolStripMenuItem,
            this.showGeometryToolStripMenuItem,
            this.toolStripMenuItemLive});
            this.contextMenuStrip1.Name = "contextMenuStrip1"; //NOTTRANSLATABLE
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening +=
                new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // toolStripMenuItemTouch
            // 
            this.toolStripMenuItemTouch.Image = global::Ranorex.Controls.Images.Action_TouchActionMenu16;
            this.toolStripMenuItemTouch.Name = "toolStripMenuItemTouch"; //NOTTRANSLATABLE
            resources.ApplyResources(this.toolStripMenuItemTouch, "toolStripMenuItemTouch");
            this.toolStripMenuItemTouch.Click +=
                new System.EventHandler(this.toolStripMenuItemTouch_Click);
            // 
            // toolStripSeparatorUpper
            // 
            this.toolStripSeparatorUpper.Name = "toolStripSeparatorUpper"; //NOTTRANSLATABLE
            resources.ApplyResources(this.toolStripSeparatorUpper, "toolStripSeparatorUpper");
            // 
            // toolStripMenuItemZoomToFit
            // 
            this.toolStripMenuItemZoomToFit.Image = global::Ranorex.Controls.Images.IconSearch16;
            this.toolStripMenuItemZoomToFit.Name = "toolStripMenuItemZoomToFit";
            //NOTTRANSLATABLE
            resources.ApplyResources(this.toolStripMenuItemZoomToFit, "toolStripMenuItemZoomToFit");
            this.toolStripMenuItemZoomToFit.Click += new System.EventHandler(this.toolStripMenuItemZoomToFit_Click);
            // 
            // zoom11ToolStripMenuItem
            // 
            this.zoom11ToolStripMenuItem.Image = global::Ranorex.Controls.Images.Recorder_100Zoom16;
            this.zoom11ToolStripMenuItem.Name = "zoom11ToolStripMenuItem"; //NOTTRANSLATABLE
            resources.ApplyResources(this.zoom11ToolStripMenuItem, "zoom11ToolStripMenuItem");
            this.zoom11ToolStripMenuItem.Click += new System.EventHandler(this.zoom11ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1"; //NOTTRANSLATABLE
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // saveImageAsToolStripMenuItem
            // 
            this.saveImageAsToolStripMenuItem.Image = global::Ranorex.Controls.Images.SaveAs16;
            this.saveImageAsToolStripMenuItem.Name = "saveImageAsToolStripMenuItem"; //NOTTRANSLATABLE
            resources.ApplyResources(this.saveImageAsToolStripMenuItem, "saveImageAsToolStripMenuItem");
            this.saveImageAsToolStripMenuItem.Click += new System.EventHandler(this.saveImageAsToolStripMenuItem_Click);
            // 
            // showGeometryToolStripMenuItem
            // 
            this.showGeometryToolStripMenuItem.Checked = true;
            this.showGeometryToolStripMenuItem.CheckOnClick = true;
            this.showGeometryToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showGeometryToolStripMenuItem.Name = "showGeometryToolStripMenuItem"; //NOTTRANSLATABLE
            resources.ApplyResources(this.showGeometryToolStripMenuItem, "showGeometryToolStripMenuItem");
            this.showGeometryToolStripMenuItem.CheckedChanged +=
                new System.EventHandler(this.showGeometryToolStripMenuItem_CheckedChanged);
            // 
            // toolStripMenuItemLive
            // 
            this.toolStripMenuItemLive.Checked = true;
            this.toolStripMenuItemLive.CheckOnClick = true;
            this.toolStripMenuItemLive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemLive.Name = "toolStripMenuItemLive"; //NOTTRANSLATABLE
            resources.ApplyResources(this.toolStripMenuItemLive, "toolStripMenuItemLive");
            this.toolStripMenuItemLive.CheckedChanged +=
                new System.EventHandler(this.toolStripMenuItemLive_CheckedChanged);
            // 
            // imageButtonCollapse
            // 
            resources.ApplyResources(this.imageButtonCollapse, "imageButtonCollapse");
            this.imageButtonCollapse.BackColor = System.Drawing.Color.Transparent;
            this.imageButtonCollapse.ImageDisabled = null;
            this.imageButtonCollapse.ImageHover = global::Ranorex.Controls.Images.ExpanderVertOpenHover16;
            this.imageButtonCollapse.ImageSelected = global::Ranorex.Controls.Images.ExpanderVertOpen16;
            this.imageButtonCollapse.ImageStandard = global::Ranorex.Controls.Images.ExpanderVertOpen16;
            this.imageButtonCollapse.Name = "imageButtonCollapse"; //NOTTRANSLATABLE
            this.imageButtonCollapse.PreferSelectedOverHover = false;
            this.imageButtonCollapse.Click += new System.EventHandler(this.imageButtonCollapse_Click);
            // 
            // imageButtonExpand
            // 
            resources.ApplyResources(this.imageButtonExpand, "imageButtonExpand");
            this.imageButtonExpand.BackColor = System.Drawing.Color.Transparent;
            this.imageButtonExpand.ImageDisabled = null;
            this.imageButtonExpand.ImageHover = global::Ranorex.Controls.Images.ExpanderVertClosedHover16;
            this.imageButtonExpand.ImageSelected = global::Ranorex.Controls.Images.ExpanderVertClosed16;
            this.imageButtonExpand.ImageStandard = global::Ranorex.Controls.Images.ExpanderVertClosed16;
            this.imageButtonExpand.Name = "imageButtonExpand"; //NOTTRANSLATABLE
            this.imageButtonExpand.PreferSelectedOverHover = false;
            this.imageButtonExpand.Click += new System.EventHandler(this.imageButtonExpand_Click);
            // 
            // ElementImageNavigator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.imageButtonCollapse);
            this.Controls.Add(this.imageButtonExpand);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "ElementImageNavigator"; //NOTTRANSLATABLE
            this.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.Navigator_KeyDown);
            this.MouseClick +=
                new System.Windows.Forms.MouseEventHandler(this.Navigator_MouseClick);
            this.MouseDoubleClick +=
                new System.Windows.Forms.MouseEventHandler(this.ElementImageNavigator_MouseDoubleClick);
            this.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.Navigator_MouseDown);
            this.MouseMove +=
                new System.Windows.Forms.MouseEventHandler(this.Navigator_MouseMove);
            this.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.Navigator_MouseUp);
            this.Resize +=
                new System.EventHandler(this.ElementImageNavigator_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zoom11ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showGeometryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemZoomToFit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private ImageButton imageButtonExpand;
        private ImageButton imageButtonCollapse;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLive;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemTouch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorUpper;


        /// <summary>
        /// Snapshot of an element's label and screen rectangle taken at creation, plus the live
        /// element for capability, role and parent queries; later movement of the element is not
        /// reflected.
        /// </summary>
        private class ElementDrawInfo
        {
            public Rectangle ScreenRectangle { get; private set; }
            public string Label { get; private set; }
            public Element LiveElement { get; private set; }
            public List<ElementDrawInfo> Children { get; private set; }


            /// <summary>
            /// Reads the rectangle and label once. Children start empty and only the capture fills
            /// them.
            /// </summary>
            public static ElementDrawInfo Create(Element src)
            {
                return new ElementDrawInfo
                {
                    LiveElement = src,
                    Label = StringTools.BuildElementLabel(src, false),
                    ScreenRectangle = src.ScreenRectangle,
                    Children = new List<ElementDrawInfo>()
                };
            }

            #region Equals* + Comparer

            /// <summary>
            /// See <see cref="object.Equals(object)"/> for general documentation.
            /// </summary>
            /// <remarks>
            /// This method checks if the other instance has a
            /// Label, ScreenRectangle and ChildIndex equal to
            /// this instance.
            /// </remarks>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                // Equal when label, rectangle and child index match, not by element identity. The
                // == comparisons in this class still compare references, since no operator is
                // overloaded.
                var item = obj as ElementDrawInfo;
                return item != null &&
                       item.Label == Label &&
                       item.ScreenRectangle == ScreenRectangle &&
                       item.LiveElement.ChildIndex == LiveElement.ChildIndex;
            }

            /// <summary>
            /// See <see cref="object.GetHashCode"/> for general documentation.
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // Hashes the rectangle only, which stays consistent with Equals because equal
                // items always share a rectangle.
                return (ScreenRectangle).GetHashCode();
            }

            #endregion

            public override string ToString()
            {
                // Formats as {label@rectangle}.
                return "{" + this.Label + "@" + this.ScreenRectangle.ToString() + "}";
            }
        }
    }
}
