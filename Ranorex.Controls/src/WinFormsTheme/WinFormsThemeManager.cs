/*
 * Supplies theme colors, applies them to WinForms control trees, and draws replacement scroll bars
 * over native ones. Color lookups go through a per-key cache filled from WinFormsTheme and emptied
 * whenever a theme is activated. While theming is off, the color properties return entries for the
 * caller's own colors instead. Apply runs each control through the registered strategies in order,
 * then sets its back and fore colors and recurses into its children. SetupScrolly builds a Scrolly
 * whose ScrollyControl overlays sit in the target's parent above the native bars, read their
 * geometry through user32 and repaint it, with updates throttled by a stopwatch and a timer.
 */
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;
using Aga.Controls.Tree;
using Ranorex.Controls.Telemetry;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Controls.WinFormsTheme.Strategies;
using Ranorex.Controls.Wpf;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Libs.LightInject;


#nullable enable

// ReSharper disable

namespace Ranorex.Controls.WinFormsTheme;
using Button = System.Windows.Forms.Button;
using RadioButton = System.Windows.Forms.RadioButton;
using ScrollBar = System.Windows.Forms.ScrollBar;
using WinFormsTheme = Ranorex.Libs.FormsTheme.WinFormsTheme;
using Services = Ranorex.Libs.Services;

public static class WinFormsThemeManager
{
    /// <summary>
    /// ApplyInternal tries these strategies in list order, so the order set in the static
    /// constructor decides which one can claim a control exclusively or abort it.
    /// </summary>
    private static readonly IList<IControlThemeStrategy> controlThemes =
        new List<IControlThemeStrategy>();

    /// <summary>
    /// Holds entries for untranslated colors, keyed by color value, so every call with the same
    /// original while theming is off returns the same ColorEntry instance.
    /// </summary>
    private static readonly Dictionary<Color, ColorEntry> originalColors = new();
    /// <summary>
    /// Get returns this when the active theme has no value for a key. It is not cached, so each
    /// such lookup asks the theme again and writes another trace warning.
    /// </summary>
    private static readonly ColorEntry Fallback = new(Color.Fuchsia);
    /// <summary>
    /// Per-key cache of resolved theme colors, valid only until the next theme activation.
    /// </summary>
    private static Dictionary<string, ColorEntry> themeColors = new();

    static WinFormsThemeManager()
    {
        // Emptying the cache on activation makes the next Get for each key read the newly active
        // theme instead of returning the previous theme's colors.
        WinFormsTheme.ThemeActivated += (s, e) => themeColors.Clear();

        controlThemes.Add(new ButtonStrategy());
        controlThemes.Add(new TextBoxStrategy());
        controlThemes.Add(new ToolstripStrategy());
        controlThemes.Add(new ListViewHeaderStrategy());
        controlThemes.Add(new CustomTabControlStrategy());
        controlThemes.Add(new PropertyGridStrategy());
        controlThemes.Add(new SplitContainerStrategy());
        controlThemes.Add(new ComboBoxStrategy());
        controlThemes.Add(new DataGridStrategy());
    }

    /// <summary>
    /// Each property below resolves on every read. With theming enabled it returns the theme color
    /// for its key, otherwise an entry for the listed system or fixed color. Several share a key,
    /// so they can differ while theming is off and be equal while it is on.
    /// </summary>
    public static ColorEntry Text => Get(ThemeColors.ControlForeground, SystemColors.ControlText);

    public static ColorEntry InactiveText =>
        Get(ThemeColors.ControlForegroundDisabled, SystemColors.InactiveCaption);

    public static ColorEntry HighlightText =>
        Get(ThemeColors.ControlForegroundHighlight, SystemColors.HighlightText);

    public static ColorEntry Highlight =>
        Get(ThemeColors.ControlBackgroundHighlight, SystemColors.Highlight);

    public static ColorEntry InactiveBorder =>
        Get(ThemeColors.ControlBorderDisabled, SystemColors.InactiveBorder);

    public static ColorEntry ActiveBorder =>
        Get(ThemeColors.ControlBorder, SystemColors.ActiveBorder);

    public static ColorEntry GrayText =>
        Get(ThemeColors.ControlForegroundDisabled, SystemColors.GrayText);

    /// <summary>
    /// BackgroundDark and BackgroundLightLight both map to PanelBackground, so with theming enabled
    /// they return the same entry.
    /// </summary>
    public static ColorEntry BackgroundDark =>
        Get(ThemeColors.PanelBackground, SystemColors.ControlDark);

    public static ColorEntry BackgroundLightLight =>
        Get(ThemeColors.PanelBackground, SystemColors.ControlLightLight);

    public static ColorEntry HotTrack => Get(ThemeColors.AccentB, SystemColors.HotTrack);

    public static ColorEntry Window => Get(ThemeColors.ControlBackground, SystemColors.Window);

    public static ColorEntry InactiveCaption =>
        Get(ThemeColors.ForegroundSecondary, SystemColors.InactiveCaption);

    public static ColorEntry InactiveCaptionText =>
        Get(ThemeColors.ForegroundTertiary, SystemColors.InactiveCaptionText);

    public static ColorEntry Info => Get(ThemeColors.ChromeBackground, SystemColors.Info);

    /// <summary>
    /// A fixed color that ignores both the theme and the enabled state.
    /// </summary>
    public static Color HighlightInactiveText { get; } = Color.FromArgb(202, 202, 202);

    // For group box header
    public static ColorEntry GroupHeaderText =>
        Get(ThemeColors.AccentB, Color.FromArgb(0, 50, 153));

    public static ColorEntry GroupHeaderLine =>
        Get(ThemeColors.AccentB, Color.FromArgb(178, 193, 224));

    public static ColorEntry Black => Get(ThemeColors.ControlForeground, Color.Black);

    public static ColorEntry SeaGreen => Get(ThemeColors.H, Color.SeaGreen);

    public static ColorEntry LightGray => Get(ThemeColors.F, Color.LightGray);

    public static ColorEntry Gray => Get(ThemeColors.F, Color.Gray);

    public static ColorEntry Red => Get(ThemeColors.I, Color.Red);

    public static ColorEntry DarkRed => Get(ThemeColors.I, Color.DarkRed);

    public static ColorEntry Gainsboro => Get(ThemeColors.B, Color.Gainsboro);

    public static ColorEntry WorkspaceBackground =>
        Get(ThemeColors.WorkspaceBackground, SystemColors.Window);

    public static ColorEntry TestSuiteNodeBackground =>
        Get(ThemeColors.WorkspaceItemBackground1, SystemColors.ControlLight);

    public static ColorEntry TestCaseNodeBackground =>
        Get(ThemeColors.ControlBackground, SystemColors.Control);

    public static ColorEntry TreeViewGridLineColor =>
        Get(ThemeColors.ControlBackground, SystemColors.ControlText);

    /// <summary>
    /// Scales each channel of the system window color by 29/30 using integer division: a white
    /// window channel of 255 gives 29 * 255 / 30 = 246.
    /// </summary>
    public static ColorEntry DarkerWindow =>
        Get(ThemeColors.PanelBackground,
            Color.FromArgb(29 * SystemColors.Window.R / 30, 29 * SystemColors.Window.G / 30,
                29 * SystemColors.Window.B / 30));

    public static ColorEntry Folder =>
        Get(ThemeColors.PanelBackground, Color.FromArgb(246, 246, 246));

    public static ColorEntry CustomOrange => Get(ThemeColors.A, Color.FromArgb(255, 120, 80));
    public static ColorEntry CustomGreen => Get(ThemeColors.B, Color.FromArgb(120, 255, 80));
    public static ColorEntry SearchHighlight => Get(ThemeColors.F, Color.Thistle);

    public static ColorEntry PathEditorHeaderBack =>
        Get(ThemeColors.PanelBackground, Color.FromArgb(248, 248, 252));

    public static ColorEntry PathEditorHeaderText =>
        Get(ThemeColors.PanelForeground, Color.FromArgb(72, 72, 72));

    public static ColorEntry PathEditorBack =>
        Get(ThemeColors.PanelBackground, Color.FromArgb(252, 252, 255));

    /// <summary>
    /// When WPF can be loaded, asks for telemetry consent and then activates a WPF theme. With the
    /// feature flag set, that is the IDE's theme followed by every registered IThemeInitializer.
    /// Otherwise it is the default theme.
    /// </summary>
    public static void SetupTheming()
    {
        if (!WpfAvailable)
        {
            return;
        }
        TelemetryControlsService.AskForConfirmation();
        if (FeatureFlags.TurnOffTheLights)
        {
            // The theme is activated before the initializers run, so they see it as active.
            WpfThemeManager.ActivateTheme(Services.Locator.GetInstance<IIdeService>().GetTheme());
            foreach (var themeInitializer in Services.Locator.GetAllInstances<IThemeInitializer>())
            {
                themeInitializer.Init();
            }
        }
        else
        {
            WpfThemeManager.ActivateTheme(Themes.Default);
        }
    }

    // The consent window and the WPF theme need WPF, which not every runtime has (Mono has none).
    private static bool WpfAvailable =>
        System.Type.GetType("System.Windows.Window, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null;

    /// <summary>
    /// Themes a control and, by default, all its descendants, skipping each control in toIgnore
    /// together with its whole subtree. Does nothing while IsEnabled is false.
    /// </summary>
    public static void Apply(Control c, bool recursive = true, params Control[] toIgnore)
    {
        var ignore = new HashSet<Control>(toIgnore);
        if (IsEnabled)
        {
            // The root's layout is deferred until ResumeLayout while the whole tree is recolored.
            c.SuspendLayout();
            ApplyInternal(c, recursive, ignore);
            c.ResumeLayout();
        }
    }

    /// <summary>
    /// Returns null when theming is disabled, so callers must allow for a null ownerRef. A drawing
    /// Scrolly is built only for the dark theme with the ThemedScroll flag set. In every other case
    /// the result just ignores NotifyScroll calls.
    /// </summary>
    public static void SetupScrolly(Control target, out IScrolly ownerRef)
    {
        if (!IsEnabled)
        {
            ownerRef = null;
            return;
        }

        try
        {
            if (WinFormsTheme.Active == Themes.Dark && FeatureFlags.ThemedScroll)
            {
                ownerRef = new Scrolly(target);
            }
            else
            {
                ownerRef = new DisabledScrolly();
            }
        }
        catch
        {
            // Any exception while building the overlays falls back to the inert implementation.
            // One example is a PropertyGrid that does not have exactly one PropertyGridView child.
            ownerRef = new DisabledScrolly();
        }
    }

    /// <summary>
    /// Swaps the resource manager of a generated resource class for a themed wrapper. Reading the
    /// static ResourceManager property first makes the class create its manager. That manager is
    /// wrapped and written into the private static resourceMan field, so later reads of
    /// ResourceManager return the wrapper.
    /// </summary>
    public static void InstallResManager<TRes>()
    {
        if (!IsEnabled)
        {
            return;
        }

        var rr = typeof(TRes);
        var current = (ResourceManager)rr.GetProperty(
                                            "ResourceManager",
                                            System.Reflection.BindingFlags.Static |
                                            System.Reflection.BindingFlags.Public |
                                            System.Reflection.BindingFlags.NonPublic)
                                        .GetValue(null);
        var resMan = ThemeResourceManager.FromStdManager<TRes>(current);
        var f = rr.GetField("resourceMan", System.Reflection.BindingFlags.NonPublic |
                                           System.Reflection.BindingFlags.Static);
        // A resource class without a resourceMan field cannot be patched, so this throws instead
        // of keeping the plain manager.
        if (f == null)
        {
            throw new InvalidOperationException("Oh no");
        }

        f.SetValue(null, resMan);
    }

    /// <summary>
    /// Resolves a theme key without checking IsEnabled. It looks in the cache first, then asks the
    /// active WinFormsTheme, and caches only values that were found.
    /// </summary>
    public static ColorEntry Get(ThemeColor c)
    {
        if (themeColors.TryGetValue(c.Key, out var result))
        {
            return result;
        }

        var color = WinFormsTheme.Get(c.Key);
        if (color.HasValue)
        {
            // Stores and returns in one expression. Later calls with the same key get this entry
            // until the next theme activation.
            return themeColors[c.Key] = new ColorEntry(color.GetValueOrDefault());
        }

        System.Diagnostics.Trace.WriteLine($"Warning: Using color fallback for '{c.Key}'.");
        return Fallback;
    }

    /// <summary>
    /// IsEnabled stays false until the returned object is disposed. A second call before disposal
    /// throws, so scopes cannot nest; use the result in a using statement.
    /// </summary>
    public static IDisposable DisableThemingTemporarily()
    {
        return new DisableTemporarilyContext();
    }

    /// <summary>
    /// Repaints the text part of a radio button. The area right of the glyph is filled with the
    /// parent's back color, and the text is drawn in the themed foreground or disabled color. The
    /// glyph area is left untouched. The colors come from the unconditional Get, so they are themed
    /// even while theming is off.
    /// </summary>
    public static void InstallCustomPaint(RadioButton radioButton)
    {
        void Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            var rb = (RadioButton)sender;
            var radioButtonSize = RadioButtonRenderer.GetGlyphSize(g, RadioButtonState.UncheckedNormal);
            using var brush = new SolidBrush(rb.Parent.BackColor);
            // The rectangle starts at the glyph width and covers the rest of the client area. A
            // 13-pixel glyph in a 100 by 20 button gives x 13, width 87 and height 20.
            var rect = new Rectangle(radioButtonSize.Width, 0, rb.ClientRectangle.Width - radioButtonSize.Width,
                rb.ClientRectangle.Height);
            e.Graphics.FillRectangle(brush, rect);
            var textColor = rb.Enabled ? Get(ThemeColors.ControlForeground).Color :
                Get(ThemeColors.ControlForegroundDisabled).Color;
            TextRenderer.DrawText(e.Graphics, rb.Text, rb.Font, rect, textColor,
                rb.Parent.BackColor);
        }

        radioButton.Paint += Paint;
    }

    /// <summary>
    /// Gate used by the public color properties. With theming off, it returns an entry for the
    /// caller's own color, created once per distinct value.
    /// </summary>
    internal static ColorEntry Get(ThemeColor c, Color original)
    {
        if (!IsEnabled)
        {
            if (!originalColors.ContainsKey(original))
            {
                originalColors[original] = new ColorEntry(original);
            }

            return originalColors[original];
        }


        return Get(c);
    }

    /// <summary>
    /// All three must hold: the feature flag, the theme library's own switch, and no active
    /// DisableThemingTemporarily scope.
    /// </summary>
    internal static bool IsEnabled =>
        FeatureFlags.TurnOffTheLights && WinFormsTheme.IsEnabled &&
        !DisableTemporarilyContext.IsDisabled;

    /// <summary>
    /// Picks the back color that ApplyInternal assigns. Transparent stays transparent, buttons and
    /// text boxes get the control background, and every other control gets the panel background.
    /// </summary>
    private static Color GetBColor(Control c)
    {
        if (c.BackColor == Color.Transparent)
        {
            return Color.Transparent;
        }

        if (c is Button or TextBox)
        {
            return Get(ThemeColors.ControlBackground).Color;
        }

        return Get(ThemeColors.PanelBackground).Color;
    }

    /// <summary>
    /// Runs the strategies, then sets colors, then recurses. A Failed result stops all work for
    /// this control and its subtree: no colors are set and no children are visited.
    /// ExclusiveApplied only skips the later strategies; colors and recursion still follow.
    /// </summary>
    private static void ApplyInternal(Control c, bool recursive, HashSet<Control> toIgnore)
    {
        if (toIgnore.Contains(c))
        {
            return;
        }

        foreach (var controlTheme in controlThemes)
        {
            var result = controlTheme.Apply(c);
            if (result == ThemeStratApplyResult.Failed)
            {
                return;
            }

            if (result == ThemeStratApplyResult.ExclusiveApplied)
            {
                break;
            }
        }

        // Back and fore colors are set after the strategies, so they overwrite any value a
        // strategy gave these two properties.
        c.BackColor = GetBColor(c);
        c.ForeColor = Get(ThemeColors.ControlForeground).Color;
        if (!recursive)
        {
            return;
        }

        // Children are visited with the same ignore set, so an ignored control at any depth is
        // skipped along with its descendants.
        foreach (Control innerControl in c.Controls)
        {
            ApplyInternal(innerControl, recursive, toIgnore);
        }
    }

    /// <summary>
    /// Holds the single process-wide disabled flag. Constructing an instance sets it, and disposing
    /// any instance clears it.
    /// </summary>
    private sealed class DisableTemporarilyContext : IDisposable
    {
        public DisableTemporarilyContext()
        {
            if (IsDisabled)
            {
                throw new InvalidOperationException("Cannot disable theme as it is disabled already.");
            }

            IsDisabled = true;
        }

        public static bool IsDisabled { get; private set; }

        public void Dispose()
        {
            IsDisabled = false;
        }
    }


    /// <summary>
    /// Stands in when themed scroll bars are off or could not be built; it draws nothing.
    /// </summary>
    private sealed class DisabledScrolly : IScrolly
    {
        public void NotifyScroll()
        {
        }
    }

    /// <summary>
    /// Owns up to three ScrollyControl overlays plus the colors they paint with. Which overlays
    /// exist depends on the kind of control, and NotifyScroll forwards to each one that exists.
    /// </summary>
    private sealed class Scrolly : IScrolly
    {
        private readonly ScrollyControl vert;
        private readonly ScrollyControl horz;
        private readonly ScrollyControl ctl;
        /// <summary>
        /// These colors are read from the theme once, when the Scrolly is created, and a later
        /// theme change does not update them.
        /// </summary>
        public Color ScrollbarBackColor { get; set; } = Get(ThemeColors.Chrome2Background).Color;
        public Color ThumbNormalColor { get; set; } = Get(ThemeColors.Chrome2Foreground).Color;
        public Color ThumbHoverColor { get; set; } = Get(ThemeColors.Chrome2ForegroundPressed).Color;
        public Color ArrowNormalBackColor { get; set; } = Get(ThemeColors.Chrome2Background).Color;
        public Color ArrowHoverBackColor { get; set; } = Get(ThemeColors.Chrome2BackgroundHover).Color;
        public Color ArrowNormalColor { get; set; } = Get(ThemeColors.Chrome2Foreground).Color;
        public Color ArrowHoverColor { get; set; } = Get(ThemeColors.Chrome2ForegroundHover).Color;
        /// <summary>
        /// Inset of the thumb from both long edges of the bar, in pixels.
        /// </summary>
        public int ThumbMarginPx { get; set; } = 3;

        public Scrolly(Control control)
        {
            // A standalone scroll bar gets one overlay in Control mode that copies the bar's
            // bounds. Its Scroll event updates only that overlay.
            if (control is ScrollBar bar)
            {
                ctl = new ScrollyControl(this);
                ctl.AttachToControl(control, ScrollyControl.Orientation.Control);

                bar.Scroll += (s, e) => ctl.NotifyScroll();
            }
            else if (control is TreeViewAdv || control is PropertyGrid)
            {
                var grid = control;
                if (control is PropertyGrid)
                {
                    grid = control.Controls.Cast<Control>().Single(c => c.GetType().Name == "PropertyGridView");
                }

                var vScrollBar = grid.Controls.Cast<Control>()
                    .FirstOrDefault(c => c is VScrollBar) as VScrollBar;
                var hScrollBar = grid.Controls.Cast<Control>()
                    .FirstOrDefault(c => c is HScrollBar) as HScrollBar;
                if (vScrollBar is not null)
                {
                    vert = new ScrollyControl(this);
                    vert.AttachToControl(vScrollBar,
                        ScrollyControl.Orientation.Control);
                    vScrollBar.Scroll += (s, e) => NotifyScroll();
                }

                if (hScrollBar is not null)
                {
                    horz = new ScrollyControl(this);
                    horz.AttachToControl(hScrollBar,
                        ScrollyControl.Orientation.Control);
                    hScrollBar.Scroll += (s, e) => NotifyScroll();
                }

                // Size changes and invalidation of the host also refresh the overlays, in addition
                // to scrolling.
                control.SizeChanged += (s, e) => NotifyScroll();
                control.Invalidated += (s, e) => NotifyScroll();
            }
            else
            {
                // Any other control gets two overlays that track the control's own native window
                // scroll bars. Updates are triggered by mouse and key events and, if the control
                // implements IScrollNotify, by its Scrolled event.
                vert = new ScrollyControl(this);
                vert.AttachToControl(control, ScrollyControl.Orientation.Vertical);
                horz = new ScrollyControl(this);
                horz.AttachToControl(control, ScrollyControl.Orientation.Horizontal);
                control.MouseEnter += (s, e) => NotifyScroll();
                control.MouseLeave += (s, e) => NotifyScroll();
                control.KeyUp += (s, e) => NotifyScroll();
                control.MouseCaptureChanged += (s, e) => NotifyScroll();
                control.MouseUp += (s, e) => NotifyScroll();
                if (control is IScrollNotify notify)
                {
                    notify.Scrolled += (s, e) => NotifyScroll();
                }
            }

            control.MouseWheel += (s, e) => NotifyScroll();

            // The overlays are disposed when the host's window handle is destroyed, which also
            // unhooks them from its events.
            control.HandleDestroyed += (s, e) =>
            {
                horz?.Dispose();
                vert?.Dispose();
                ctl?.Dispose();
            };
        }


        /// <summary>
        /// Uses null-conditional calls because each constructor branch creates a different subset
        /// of the three overlays.
        /// </summary>
        public void NotifyScroll()
        {
            horz?.NotifyScroll();
            vert?.NotifyScroll();
            ctl?.NotifyScroll();
        }
    }

    /// <summary>
    /// A child control placed above a native scroll bar in the same parent and painted in its
    /// owner's colors. It is updated through NotifyScroll, through the attached control's events
    /// and through a debounce timer.
    /// </summary>
    private class ScrollyControl : Control
    {
        private readonly Scrolly owner;

        /// <summary>
        /// Ignored once disposal has begun. Exceptions are swallowed, so a failed update never
        /// reaches the event that triggered it.
        /// </summary>
        public void NotifyScroll()
        {
            if (Disposing || IsDisposed)
            {
                return;
            }

            try
            {
                NotifyScrollDebounced();
            }
            catch (Exception)
            {
                return;
            }
        }

        [System.Security.SuppressUnmanagedCodeSecurity]
        internal static class NativeMethods
        {
            /// <summary>
            /// Index passed to GetWindowLong to read the window style bits.
            /// </summary>
            internal const Int32 GWL_STYLE = -16;

            /// <summary>
            /// Object ids for GetScrollBarInfo. They name the horizontal bar, the vertical bar, or
            /// the window itself when that window is a scroll bar control.
            /// </summary>
            internal const UInt32 OBJID_HSCROLL = 0xFFFFFFFA;
            internal const UInt32 OBJID_VSCROLL = 0xFFFFFFFB;
            internal const UInt32 OBJID_CLIENT = 0xFFFFFFFC;


            /// <summary>
            /// Style bits that are set while the window shows a horizontal or vertical scroll bar.
            /// </summary>
            internal const UInt32 WS_HSCROLL = 0x0010_0000;
            internal const UInt32 WS_VSCROLL = 0x0020_0000;

            /// <summary>
            /// Returns nonzero on success, and the struct's cbSize must be filled in before the
            /// call.
            /// </summary>
            [DllImport("user32.dll", SetLastError = true)]
            internal static extern int GetScrollBarInfo(IntPtr hWnd, uint idObject, ref SCROLLBARINFO psbi);


            /// <summary>
            /// Bound to the 32-bit GetWindowLong entry point; the caller narrows the result with
            /// ToInt32.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
            internal static extern IntPtr GetWindowLongPtr(IntPtr hWnd, Int32 nIndex);

            /// <summary>
            /// Edge-based rectangle in the form user32 returns it, here in screen coordinates.
            /// </summary>
            internal struct RECT
            {
                public int left;
                public int top;
                public int right;
                public int bottom;

                public Rectangle AsRectangle()
                {
                    // Converts edges to a size: left 10 and right 27 give a width of 17.
                    return new Rectangle(left, top, right - left, bottom - top);
                }
            }

            /// <summary>
            /// Follows the user32 SCROLLBARINFO layout. xyThumbTop and xyThumbBottom are thumb
            /// offsets along the bar, and dxyLineButton is the length of an arrow button.
            /// </summary>
            internal struct SCROLLBARINFO
            {
                public Int32 cbSize;
                public RECT rcScrollBar;
                public Int32 dxyLineButton;
                public Int32 xyThumbTop;
                public Int32 xyThumbBottom;
                public Int32 reserved;

                /// <summary>
                /// Marshaled inline as six ints so that the struct size and field offsets match the
                /// native struct.
                /// </summary>
                [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
                public Int32[] rgstate;
            }
        }


        /// <summary>
        /// Measures the time since the last immediate geometry update, which NotifyScrollDebounced
        /// uses for throttling.
        /// </summary>
        private readonly Stopwatch paintWatch = Stopwatch.StartNew();

        internal ScrollyControl(Scrolly owner)
        {
            this.owner = owner;
            // OnPaint draws the whole surface with double buffering. The control is not
            // selectable, so it never takes focus from the control beneath.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);
            SetStyle(ControlStyles.Selectable, false);
            // Fires 100 ms after an update was throttled, runs the deferred update, and then
            // switches itself off again.
            debounceTimer = new System.Windows.Forms.Timer { Interval = 100, Enabled = false };
            debounceTimer.Tick += (s, e) =>
            {
                TryUpdateScrollGeometry();
                debounceTimer.Enabled = false;
            };
        }

        /// <summary>
        /// Horizontal and Vertical track a window's own scroll bars. Control copies the bounds of a
        /// control that is itself a scroll bar.
        /// </summary>
        internal enum Orientation
        {
            Horizontal,
            Vertical,
            Control
        }

        /// <summary>
        /// The control must already have a parent, because the overlay is inserted into that
        /// parent's collection. Geometry is updated once at the end so the overlay is placed before
        /// any event fires.
        /// </summary>
        internal void AttachToControl(Control control, Orientation orientation)
        {
            attached = control;
            this.orientation = orientation;
            EnsureAttachedToParent();
            control.SizeChanged += EventWrapper;
            control.ParentChanged += EventWrapper;
            control.VisibleChanged += EventWrapper;
            control.Invalidated += EventWrapper;
            control.HandleCreated += EventWrapper;
            TryUpdateScrollGeometry();
        }

        /// <summary>
        /// Draws the background, both arrow boxes, the thumb and both chevrons, choosing hover
        /// colors from the current mouse position. Only the background is drawn when the bar info
        /// cannot be read.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
            using (var brushBk = new SolidBrush(owner.ScrollbarBackColor))
            {
                e.Graphics.FillRectangle(brushBk, 0, 0, Width, Height);
            }

            if (!GetScrollBar(out var info))
            {
                return;
            }

            // In Control mode the longer side decides the direction, so a 200 by 17 overlay counts
            // as horizontal.
            var horz = orientation == Orientation.Horizontal ||
                       orientation == Orientation.Control && Width > Height;
            var mousePos = PointToClient(MousePosition);
            var ml = IsMouseHovering;
            // Arrow boxes are squares as wide as the bar is thick, one at each end. On a
            // horizontal bar 17 high, a mouse X below 17 hovers the first arrow. With the grip,
            // the second box sits one thickness further left, and X must also be left of the grip
            // square.
            var arrow1Hovering = ml &&
                                 (horz
                                     ? mousePos.X < Height
                                     : mousePos.Y < Width);
            var arrow2Hovering = ml && (horz
                ? mousePos.X > Width - Height - (withHorzGrip ? Height : 0) &&
                  (!withHorzGrip || mousePos.X < Width - Height)
                : mousePos.Y > Height - Width);
            // Tests thumb hover against the native thumb offsets along the bar.
            var ml1 = ml && (horz
                ? mousePos.X > info.xyThumbTop && mousePos.X < info.xyThumbBottom
                : mousePos.Y > info.xyThumbTop && mousePos.Y < info.xyThumbBottom);
            var arrow1Color = arrow1Hovering ? owner.ArrowHoverColor : owner.ArrowNormalColor;
            var arrow1BackColor =
                arrow1Hovering ? owner.ArrowHoverBackColor : owner.ArrowNormalBackColor;
            var arrow2Color = arrow2Hovering ? owner.ArrowHoverColor : owner.ArrowNormalColor;
            var arrow2BackColor =
                arrow2Hovering ? owner.ArrowHoverBackColor : owner.ArrowNormalBackColor;
            var thumbColor = ml1 ? owner.ThumbHoverColor : owner.ThumbNormalColor;


            using (var brush = new SolidBrush(owner.ScrollbarBackColor))
            {
                e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
            }

            DrawFirstArrowBackground(e, horz, arrow1BackColor);
            DrawSecondArrowBackground(e, horz, arrow2BackColor);
            DrawScrollThumb(e, info, horz, thumbColor);
            DrawFirstArrow(e, horz, arrow1Color);
            DrawSecondArrow(e, horz, arrow2Color);
            // When the native info reports a zero arrow button length, another throttled geometry
            // update is requested.
            if (info.dxyLineButton == 0)
            {
                NotifyScrollDebounced();
            }
        }

        /// <summary>
        /// Answering WM_NCHITTEST with HTTRANSPARENT (-1) passes mouse input through to the native
        /// scroll bar beneath. The overlay only paints, while the real bar handles clicks and
        /// drags. Each hit test also schedules an update, which keeps the hover colors current.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // WM_NCHITTEST
            if (m.Msg == 0x0084)
            {
                m.Result = new IntPtr(-1);
                NotifyScrollDebounced();
                return;
            }

            base.WndProc(ref m);
        }

        private Control? attached;
        private Orientation orientation;
        private bool withHorzGrip;
        private readonly System.Windows.Forms.Timer debounceTimer;

        /// <summary>
        /// If anything during disposal throws, only the attached reference is cleared, and the
        /// exception does not escape.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                debounceTimer.Dispose();
                DetachFromControl();
            }
            catch
            {
                attached = null;
            }
        }

        /// <summary>
        /// Removes exactly the handlers that AttachToControl added and forgets the control; a
        /// second call does nothing.
        /// </summary>
        private void DetachFromControl()
        {
            if (attached != null)
            {
                attached.SizeChanged -= EventWrapper;
                attached.ParentChanged -= EventWrapper;
                attached.VisibleChanged -= EventWrapper;
                attached.Invalidated -= EventWrapper;
                attached.HandleCreated -= EventWrapper;
                attached = null;
            }
        }

        /// <summary>
        /// Draws a two-stroke chevron pointing to the start of the bar. On a horizontal bar 17
        /// high, d1 is 4 and d2 is 8, giving lines from (5,8) to (9,4) and to (9,12).
        /// </summary>
        private void DrawFirstArrow(PaintEventArgs e, bool horz, Color arrow1Color)
        {
            using (var arrow1Pen = new Pen(arrow1Color, 2))
            {
                arrow1Pen.SetLineCap(LineCap.Square, LineCap.Flat, DashCap.Round);
                if (horz)
                {
                    var d1 = Height / 4;
                    var d2 = Height / 2;
                    e.Graphics.DrawLine(arrow1Pen, d1 + 1, d2, d1 + d1 + 1, d2 - d1);
                    e.Graphics.DrawLine(arrow1Pen, d1 + 1, d2, d1 + d1 + 1, d2 + d1);
                }
                else
                {
                    var d1 = Width / 4;
                    var d2 = Width / 2;
                    e.Graphics.DrawLine(arrow1Pen, d2, d1 + 1, d2 - d1, d1 + d1 + 1);
                    e.Graphics.DrawLine(arrow1Pen, d2, d1 + 1, d2 + d1, d1 + d1 + 1);
                }
            }
        }


        /// <summary>
        /// Mirrors the first arrow at the far end. On a horizontal bar 200 wide and 17 high with no
        /// grip, d3 is 199, and the lines run from (194,8) to (190,4) and to (190,12). The grip
        /// moves the whole arrow one thickness to the left.
        /// </summary>
        private void DrawSecondArrow(PaintEventArgs e, bool horz, Color arrow2Color)
        {
            using (var arrow2Pen = new Pen(arrow2Color, 2))
            {
                arrow2Pen.SetLineCap(LineCap.Square, LineCap.Flat, DashCap.Round);
                if (horz)
                {
                    var d1 = Height / 4;
                    var d2 = Height / 2;
                    var d3 = Width - (withHorzGrip ? Height : 0) - 1;
                    e.Graphics.DrawLine(arrow2Pen, d3 - d1 - 1, d2, d3 - d1 - d1 - 1,
                        d2 - d1);
                    e.Graphics.DrawLine(arrow2Pen, d3 - d1 - 1, d2, d3 - d1 - d1 - 1,
                        d2 + d1);
                }
                else
                {
                    var d1 = Width / 4;
                    var d2 = Width / 2;
                    var d3 = Height - 1;

                    e.Graphics.DrawLine(arrow2Pen, d2, d3 - d1 - 1, d2 - d1, d3 - d1 - d1 - 1);
                    e.Graphics.DrawLine(arrow2Pen, d2, d3 - d1 - 1, d2 + d1, d3 - d1 - d1 - 1);
                }
            }
        }

        /// <summary>
        /// Fills the thumb between the native offsets, inset by ThumbMarginPx across the bar. A bar
        /// 17 high with a margin of 3 gets a thumb 11 high starting at y 3.
        /// </summary>
        private void DrawScrollThumb(PaintEventArgs e, NativeMethods.SCROLLBARINFO info, bool horz,
            Color thumbColor)
        {
            using (var brush = new SolidBrush(thumbColor))
            {
                var d1 = owner.ThumbMarginPx;
                if (horz)
                {
                    e.Graphics.FillRectangle(brush, info.xyThumbTop, d1,
                        info.xyThumbBottom - info.xyThumbTop, Height - 2 * d1);
                }
                else
                {
                    e.Graphics.FillRectangle(brush, d1, info.xyThumbTop, Width - 2 * d1,
                        info.xyThumbBottom - info.xyThumbTop);
                }
            }
        }

        /// <summary>
        /// The grip moves this box left by one thickness: with Width 200 and Height 17 it sits at x
        /// 166 instead of 183.
        /// </summary>
        private void DrawSecondArrowBackground(PaintEventArgs e, bool horz, Color arrow2BackColor)
        {
            using (var arrow2BackBrush = new SolidBrush(arrow2BackColor))
            {
                if (horz)
                {
                    e.Graphics.FillRectangle(arrow2BackBrush,
                        Width - Height - (withHorzGrip ? Height : 0),
                        0,
                        Height, Height);
                }
                else
                {
                    e.Graphics.FillRectangle(arrow2BackBrush, 0,
                        Height - Width,
                        Width, Width);
                }
            }
        }

        private void DrawFirstArrowBackground(PaintEventArgs e, bool horz, Color arrow1BackColor)
        {
            using (var arrow1BackBrush = new SolidBrush(arrow1BackColor))
            {
                if (horz)
                {
                    e.Graphics.FillRectangle(arrow1BackBrush, 0, 0, Height, Height);
                }
                else
                {
                    e.Graphics.FillRectangle(arrow1BackBrush, 0, 0, Width, Width);
                }
            }
        }

        /// <summary>
        /// Updates at once if more than 10 ms have passed since the last immediate update while the
        /// mouse is over the overlay, or 20 ms otherwise. Inside that window it only arms the
        /// timer, so a burst of calls ends in one deferred update.
        /// </summary>
        private void NotifyScrollDebounced()
        {
            if (paintWatch.ElapsedMilliseconds > (IsMouseHovering ? 10 : 20))
            {
                paintWatch.Restart();
                UpdateScrollGeometry();
            }
            else
            {
                debounceTimer.Enabled = true;
            }
        }

        /// <summary>
        /// A single shared handler, so DetachFromControl can remove the same delegate from every
        /// event.
        /// </summary>
        private void EventWrapper(object sender, EventArgs e)
        {
            TryUpdateScrollGeometry();
        }

        /// <summary>
        /// Keeps the overlay in the attached control's parent at a child index no greater than the
        /// attached control's. A lower index is higher in the WinForms z-order, so the overlay
        /// stays on top.
        /// </summary>
        private void EnsureAttachedToParent()
        {
            var cIndex = attached.Parent.Controls.GetChildIndex(attached, false);
            if (!attached.Parent.Controls.Contains(this))
            {
                attached.Parent.Controls.Add(this);
            }

            if (attached.Parent.Controls.GetChildIndex(this, false) > cIndex)
            {
                attached.Parent.Controls.SetChildIndex(this, cIndex);
            }
        }

        private bool IsMouseHovering => new Rectangle(0, 0, Width, Height)
                                       .Contains(PointToClient(MousePosition));

        /// <summary>
        /// On any failure the overlay disposes itself, and from then on NotifyScroll and
        /// UpdateScrollGeometry ignore it.
        /// </summary>
        private void TryUpdateScrollGeometry()
        {
            try
            {
                UpdateScrollGeometry();
            }
            catch
            {
                Dispose();
            }
        }

        /// <summary>
        /// In Control mode the overlay copies the attached control's visibility and bounds.
        /// Otherwise the native bar rectangle is converted from screen to parent coordinates, and
        /// the style bits decide visibility. A horizontal bar with a visible vertical bar gets the
        /// grip flag and a width of attached.Width - 2. If the bar info cannot be read, the overlay
        /// is hidden.
        /// </summary>
        private void UpdateScrollGeometry()
        {
            if (attached == null || !attached.IsHandleCreated || IsDisposed || Disposing)
            {
                return;
            }

            if (orientation == Orientation.Control)
            {
                Visible = attached.Visible;
                Location = attached.Location;
                Size = attached.Size;
            }
            else if (GetScrollBar(out var info))
            {
                var rect = Parent.RectangleToClient(info.rcScrollBar.AsRectangle());
                var style = NativeMethods.GetWindowLongPtr(attached.Handle, NativeMethods.GWL_STYLE)
                   .ToInt32();
                var horzVis = (style & NativeMethods.WS_HSCROLL) > 0;
                var vertVis = (style & NativeMethods.WS_VSCROLL) > 0;
                withHorzGrip = false;
                if (orientation == Orientation.Vertical)
                {
                    Visible = vertVis;
                }
                else if (orientation == Orientation.Horizontal)
                {
                    Visible = horzVis;
                    withHorzGrip = vertVis;
                }

                Location = rect.Location;
                Size = new Size(withHorzGrip ? attached.Width - 2 : rect.Width, rect.Height);
            }
            else
            {
                Visible = false;
                return;
            }

            // The z-order is checked again after the overlay moves. The repaint is then queued
            // with BeginInvoke on the attached control rather than run inside the current event.
            EnsureAttachedToParent();
            attached.BeginInvoke(new Action(() => Refresh()));
        }

        /// <summary>
        /// Picks the object id from the orientation and sets cbSize from the marshaled struct size
        /// before the native call.
        /// </summary>
        private bool GetScrollBar(out NativeMethods.SCROLLBARINFO info)
        {
            info = new NativeMethods.SCROLLBARINFO();
            info.cbSize = Marshal.SizeOf(info);
            uint model;
            if (orientation == Orientation.Horizontal)
            {
                model = NativeMethods.OBJID_HSCROLL;
            }
            else if (orientation == Orientation.Vertical)
            {
                model = NativeMethods.OBJID_VSCROLL;
            }
            else
            {
                model = NativeMethods.OBJID_CLIENT;
            }

            return NativeMethods.GetScrollBarInfo(attached.Handle, model, ref info) != 0;
        }
    }
}
