/*
 * Implements an image-button control that, once started, follows the mouse across the desktop,
 * resolves the UI element under the cursor from CurrentRoot, highlights it and, after a pause,
 * shows a summary popup. Tracking starts by clicking the button, by dragging off it, or by
 * pressing Ctrl with a Windows key. Global mouse and keyboard hooks then drive the Disabled,
 * Running and Suspended states: F12 key down suspends and its key up resumes, while Escape or a
 * click ends tracking. Mouse moves only record the position and rearm two one-shot threading
 * timers; the update tick marshals to the UI thread and hands resolution to a GuiWorker, whose
 * completion shows the highlight and rearms the timers. Resolution runs inside a per-tracker cache
 * session that is cleared on start, stop, suspension, top-level window changes, plugin reconnects
 * and elements with limitations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Ranorex.Controls.Dialogs;
using Ranorex.Core;
using Ranorex.Core.Ipc;
using Ranorex.Core.ProcessHandling;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;
using Ranorex.Libs;

using Util = Ranorex.Core.Util;

namespace Ranorex.Controls
{
    using DateTime = System.DateTime;
    using Form = System.Windows.Forms.Form;
    public partial class TrackerCheckBox : ImageButton, IRxControl
    {
        /// <summary>
        /// Lifecycle of the tracker. Disabled applies before Start and after EndTracking. Running
        /// means the mouse hooks are attached and elements are being resolved. Suspended is entered
        /// on F12 key down; hooks are detached, but the state is not Disabled, so Escape and the
        /// F12 key up are still handled.
        /// </summary>
        public enum TrackerState
        {
            Disabled,
            Running,
            Suspended,
        }

        // the logger for this class
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised on Start, on every EndTracking, on click handling and, when asked, after a Track
        /// pass; handler exceptions are logged by OnInternalStatusChanged.
        /// </summary>
        public event EventHandler InternalStatusChanged;
        /// <summary>
        /// Raised from Track when the resolved element changes, but only while the state is
        /// Running.
        /// </summary>
        public event EventHandler CurrentElementChanged;
        /// <summary>
        /// Raised before Ctrl+Windows instant tracking; a handler that sets Cancel prevents the
        /// pass.
        /// </summary>
        public event CancelEventHandler InstantTrackingStarting;

        /// <summary>
        /// Used to marshal SetHighlight onto the UI thread.
        /// </summary>
        private delegate void SetHighlightInvoker(Element elem);

        /// <summary>
        /// Shared by all instances. It is set when tracking resumes and cleared on F12 suspension
        /// and on end. Key down checks it so that Ctrl+Windows does not start instant tracking
        /// while any tracker is tracking.
        /// </summary>
        private static bool isInTrackingMode;
        /// <summary>
        /// Tracker that last resumed tracking; cleared by EndTracking and by Dispose.
        /// </summary>
        private static TrackerCheckBox currentTracker;
        /// <summary>
        /// When true, a click during tracking is swallowed and ends tracking with success, the
        /// summary tooltip timer is used, and TrackFromCurrentMousePoint resolves the element.
        /// </summary>
        private bool stopAfterClick = true;
        /// <summary>
        /// Read by UpdateModuleData to decide whether the element taken from another control gets
        /// highlighted.
        /// </summary>
        private readonly bool highlightElement;
        /// <summary>
        /// Forms whose screen area is excluded from tracking; IsPointInIgnoredForm adds the
        /// limitation dialog's form here on demand.
        /// </summary>
        private readonly List<IWin32Window> ignoredForms = new List<IWin32Window>();
        /// <summary>
        /// Border window drawn around the current element.
        /// </summary>
        private readonly Highlighter hf = new Highlighter();
        private readonly GuiWorker trackWorker; // async worker thread to avoid UI blocking calls
        private bool enableInstantTracking = true;
        /// <summary>
        /// Gates mouse-wheel ancestor navigation. It is turned off on F12 suspension and set back
        /// to true on resume and on end.
        /// </summary>
        private bool enableMouseWheelParentCounterChange = true;
        /// <summary>
        /// Latest cursor position, written on the UI thread by OnMouseMoveAsync and copied into
        /// trackLocation when a worker pass starts.
        /// </summary>
        private Point mouseLocation;
        /// <summary>
        /// Position of the last completed pass. DoTracking compares against it to skip resolution
        /// while the cursor rests; abort resets it to Empty so the next tick tracks again.
        /// </summary>
        private Point oldLocation;
        /// <summary>
        /// Element shown and highlighted: currentOriginalElement walked up parentElementCounter
        /// ancestors.
        /// </summary>
        private Element currentElement;
        /// <summary>
        /// Element actually resolved under the cursor; wheel navigation always starts from it.
        /// </summary>
        private Element currentOriginalElement;
        /// <summary>
        /// Path built only when tracking ends with success; set to null whenever the shown element
        /// changes by wheel or from another control.
        /// </summary>
        private RxPath currentElementPath;
        private Element currentRoot;
        private TrackerState currentState;
        /// <summary>
        /// True between a left press on the button and the next global mouse up.
        /// </summary>
        private bool isMouseDown;
        private bool isDragDropTracking; // don't leave tracking mode on mouse down if drag and drop is enabled

        private bool enableKbShortcuts;


        private readonly ElementSummaryForm summaryForm = ElementSummaryForm.Instance;
        /// <summary>
        /// Number of ancestors above the resolved element to select. It is driven by the mouse
        /// wheel, and GetElementAncestor lowers it when the tree has fewer ancestors.
        /// </summary>
        private int parentElementCounter;
        /// <summary>
        /// Both timers are one-shot and fire on thread-pool threads, so their callbacks marshal to
        /// the UI thread before touching controls.
        /// </summary>
        private System.Threading.Timer updateTimer;
        private System.Threading.Timer tooltipTimer;
        private volatile bool suspended = false; // if tracker should perform operations (no need for synchronization)
        private Point lastMouseDownPoint;
        /// <summary>
        /// Set when a worker pass starts; DoTracking uses it to decide the argument passed to Run.
        /// </summary>
        private DateTime lastTrackStartTime;
        /// <summary>
        /// Read from hook threads by OnMouseMove to avoid posting another OnMouseMoveAsync while
        /// one is executing on the UI thread.
        /// </summary>
        private bool mouseMoveAsyncRunning;
        private Point trackLocation; // mouse location specific for updateTimer
        /// <summary>
        /// Cache made active by every Track pass through CacheSessionContext; all invalidation in
        /// this control goes through Clear.
        /// </summary>
        private readonly CacheSession trackerCacheSession = new CacheSession(true);
        private nint handleCopy = IntPtr.Zero; // Carry the handle as this one is missing after window is closed
        // Last top-level window the tracker saw the cursor inside. Compared against the
        // current point on every track pass to drop the cache when the cursor crosses
        // onto a different top-level window. Starting handle is zero, so the first track
        // always captures the current window.
        private nint currentTrackHwnd = IntPtr.Zero;
        // Carries the tracker's last-seen plugin-connection generation. Each track pass
        // reads the current generation and, if it differs from this field, calls
        // trackerCacheSession.Clear() before resolving.
        private long lastSeenPluginConnectionGeneration;
        // same guard like keyDown, but for key Up, so that repeated invokation will be ignored until keyUp happened
        private bool instantTrackKeysDown;
        // No-instrumentation reason discovered while resolving the tracked element. Set on a
        // black/whitelisted host-element hit during every track pass; null while the last
        // resolution proceeded normally.
        private TechnologyLimitation processBlackOrWhitelistedLimitation;
        /// <summary>
        /// Container disposed in Dispose when not null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Order matters: the summary form and this control get window handles first, so handleCopy
        /// is valid and Invoke/BeginInvoke work from timer and hook threads. The timers are then
        /// created unarmed, the worker events are wired, and setting EnableKeyboardShortcuts last
        /// attaches the global keyboard handlers.
        /// </summary>
        public TrackerCheckBox()
        {
            this.InitializeComponent();
            this.Disposed += this.TrackerCheckBox_Disposed;
            // Keeps handleCopy in step if the window handle is recreated later.
            this.HandleCreated += delegate { this.handleCopy = this.Handle; };

            this.summaryForm.CreateControl();
            this.CreateControl();
            this.handleCopy = this.Handle;
            this.MouseDown += this.TrackerCheckBox_MouseDown;
            var h = this.Handle; // Enforces to call onCreateControl !
            // Both timers start with an Infinite due time and period, so nothing fires until
            // StartTimers arms them.
            this.updateTimer = new System.Threading.Timer(this.updateTimer_Tick, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            this.tooltipTimer = new System.Threading.Timer(this.tooltipTimer_Tick, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            this.trackWorker = new GuiWorker(this);
            this.trackWorker.DoWork += this.trackWorker_DoWork;
            this.trackWorker.Completed += this.trackWorker_Completed;
            this.trackWorker.Aborted += this.trackWorker_Aborted;
            this.trackWorker.Started += this.trackWorker_Started;
            this.EnableKeyboardShortcuts = true;
        }

        // Swallow MarshaledInvoke feedback callbacks that race the ControlCollection's
        // disposed state during teardown. Scoped narrowly to ObjectDisposedException —
        // any other exception type propagates normally so real faults are still surfaced.
        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException ex)
            {
                logger.Debug(() => $"Ignored ObjectDisposedException while draining marshaled callbacks during teardown: {ex.Message}");
            }
        }

        /// <summary>
        /// The image properties are overridden only to keep them out of designer serialization;
        /// InitializeComponent assigns the actual images.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image BackgroundImage
        {
            get => base.BackgroundImage;
            set => base.BackgroundImage = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image ImageHover
        {
            get => base.ImageHover;
            set => base.ImageHover = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image ImageDisabled
        {
            get => base.ImageDisabled;
            set => base.ImageDisabled = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image ImageSelected
        {
            get => base.ImageSelected;
            set => base.ImageSelected = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image ImageStandard
        {
            get => base.ImageStandard;
            set => base.ImageStandard = value;
        }

        /// <summary>
        /// Null when no tracker is resumed.
        /// </summary>
        public static TrackerCheckBox Current
        {
            get { return currentTracker; }
        }

        public TrackerState CurrentState
        {
            get { return currentState; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableInstantTracking
        {
            get { return this.enableInstantTracking; }
            set { this.enableInstantTracking = value; }
        }

        /// <summary>
        /// True from a Ctrl+Windows start until the end of the next Track call, which records usage
        /// telemetry and clears it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsInInstantTrackingMode
        {
            get;
            private set;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableMouseWheelParentCounterChange
        {
            get { return this.enableMouseWheelParentCounterChange; }
            set { this.enableMouseWheelParentCounterChange = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ParentElementCounter
        {
            get { return this.parentElementCounter; }
            // Recomputes currentElement from the original element, which may lower the counter,
            // then drops the path and rehighlights. Example: with two non-host ancestors, setting
            // 5 selects the upper one and leaves the counter at 2.
            set
            {
                this.parentElementCounter = value;
                this.currentElement = this.GetElementAncestor(this.currentOriginalElement);
                this.currentElementPath = null;
                this.SetHighlight(this.currentElement);
            }
        }

        public bool EnableKeyboardShortcuts
        {
            get { return this.enableKbShortcuts; }
            // Always unsubscribes first, so repeated sets never attach the handlers twice.
            // Disabling also clears the instant-tracking key guard so it cannot stay stuck without
            // key up events.
            set
            {
                this.enableKbShortcuts = value;

                Keyboard.KeyDown -= this.Keyboard_KeyDown;
                Keyboard.KeyUp -= this.Keyboard_KeyUp;

                if (this.enableKbShortcuts)
                {
                    Keyboard.KeyDown += this.Keyboard_KeyDown;
                    Keyboard.KeyUp += this.Keyboard_KeyUp;
                }
                else
                {
                    this.instantTrackKeysDown = false;
                }
            }
        }

        /// <summary>
        /// Write-only; forwarded to the highlighter border.
        /// </summary>
        public Color HighlighterColor
        {
            set { this.hf.SetBorderColor(value); }
        }

        public bool HighlighterThinBorder
        {
            set { this.hf.ThinBorder = value; }
        }

        public bool EnableHighlighterAutoUpdate
        {
            get => this.hf.EnableAutoUpdate;
            set => this.hf.EnableAutoUpdate = value;
        }

        /// <summary>
        /// Root from which FindFromPoint resolves elements. Start throws while it is null, and
        /// Track returns without work.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Element CurrentRoot
        {
            get { return this.currentRoot; }
            set { this.currentRoot = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Element CurrentElement
        {
            get { return this.currentElement; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RxPath CurrentElementPath
        {
            get { return this.currentElementPath; }
        }

        /// <summary>
        /// Returns the live list, so callers add and remove forms directly.
        /// </summary>
        public IList<IWin32Window> IgnoredForms
        {
            get { return this.ignoredForms; }
        }

        public bool StopAfterClick
        {
            get => this.stopAfterClick;
            set => this.stopAfterClick = value;
        }

        /// <summary>
        /// Unlike F12 suspension, this keeps currentState and the hooks. The volatile flag makes
        /// SetHighlight, HideHighlightAndSummary, DoTracking, Track and the tooltip tick return
        /// early.
        /// </summary>
        public void Suspend()
        {
            this.suspended = true;
            this.trackerCacheSession.Clear();
        }

        /// <summary>
        /// Hooks and timers are restarted only if the state is still Running. DoTracking stops
        /// rearming the update timer while suspended, so ResumeTracking is what restarts the tick.
        /// </summary>
        public void Resume()
        {
            this.suspended = false;
            if (this.currentState == TrackerState.Running)
            {
                this.ResumeTracking();
            }
        }

        /// <summary>
        /// Handler for the global mouse move hook; OnMouseMoveAsync reads Mouse.Position itself.
        /// </summary>
        public void tracker_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.Location;
            this.OnMouseMove();
        }

        /// <summary>
        /// Checks the suspended flag, then marshals to the UI thread, where the flag is checked
        /// again at entry. Null hides the highlighter; otherwise the highlighter is moved onto the
        /// element and shown.
        /// </summary>
        public void SetHighlight(Element elem)
        {
            if (this.suspended)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new SetHighlightInvoker(this.SetHighlight), elem);
                return;
            }

            if (elem == null)
            {
                this.hf.Hide();
                return;
            }

            if (!this.suspended)
            {
                this.hf.UpdateFromElement(elem);
                this.hf.Show(0);
            }
        }

        public void HideHighlighter()
        {
            this.hf.Hide();
        }

        public void ShowHighlighter()
        {
            if (this.currentElement != null)
            {
                this.hf.Show(0);
            }
        }

        /// <summary>
        /// Instant-tracking entry. With StopAfterClick it resolves synchronously at the cursor,
        /// raising InternalStatusChanged but without highlighting; either way it shows any
        /// limitation dialog owned by this control.
        /// </summary>
        public void TrackFromCurrentMousePoint()
        {
            if (this.StopAfterClick)
            {
                this.Track(Mouse.Position, false, true);
            }

            this.ShowTechLimitation(this.Handle);
        }

        /// <summary>
        /// The sender must implement IRxControl. Root and element are copied only when the
        /// references differ, so an unchanged element keeps its wheel offset.
        /// </summary>
        public void UpdateModuleData(object sender, EventArgs e)
        {
            var source = sender as IRxControl;
            if (source.CurrentRoot != this.currentRoot)
            {
                this.UpdateRootData(source, e); // update only if reference did change
            }
            if (source.CurrentElement != this.currentElement)
            {
                this.UpdateElementData(source, e); // update only if reference did change
            }

            if (this.highlightElement)
            {
                this.SetHighlight(source.CurrentElement);
            }
        }

        public void UpdateRootData(object sender, EventArgs e)
        {
            var source = sender as IRxControl;
            this.currentRoot = source.CurrentRoot;
        }

        /// <summary>
        /// Resets both element fields, so wheel navigation restarts from the new element, and drops
        /// the path.
        /// </summary>
        public void UpdateElementData(object sender, EventArgs e)
        {
            var source = sender as IRxControl;
            this.currentElement = source.CurrentElement;
            this.currentOriginalElement = this.currentElement;
            this.currentElementPath = null;
        }

        /// <summary>
        /// Unlike SetHighlight, this ignores the suspended flag and the calling thread, and it
        /// refreshes the window without calling Show.
        /// </summary>
        public void UpdateHighlighter(Element elem)
        {
            this.hf.UpdateFromElement(elem);
            this.hf.RefreshHlWindow();
        }

        /// <summary>
        /// The root check runs before marshaling, so the exception is thrown on the caller's
        /// thread. Calling Start while Running only clears the suspended flag. Otherwise it clears
        /// the cache and the stored plugin generation before the hooks attach.
        /// </summary>
        public void Start()
        {
            if (this.currentRoot == null)
            {
                throw new ArgumentException("Tracker started without setting the CurrentRoot and HostForm properties.");
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.Start));
                return;
            }

            this.suspended = false;
            if (this.currentState != TrackerState.Running)
            {
                this.trackerCacheSession.Clear();
                this.lastSeenPluginConnectionGeneration = 0;
                this.ResumeTracking();
                this.currentState = TrackerState.Running;
                isInTrackingMode = true;
                this.OnInternalStatusChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Ends without success, which discards the current elements and the path.
        /// </summary>
        public void Stop()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.Stop));
                return;
            }

            this.EndTracking(false);
        }

        /// <summary>
        /// Does nothing while suspended; otherwise it runs on the UI thread.
        /// </summary>
        internal void HideHighlightAndSummary()
        {
            if (this.suspended)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.HideHighlightAndSummary));
                return;
            }

            if (this.summaryForm != null)
            {
                this.summaryForm.Hide();
            }

            this.hf.Hide();
        }

        /// <summary>
        /// A point counts as ignored when Util.IsSameUiThreadProcess matches its window with
        /// handleCopy, or when the form of that window or of its root owner, or that form's parent
        /// form, is in ignoredForms. handleCopy is used because Handle can be gone after closing.
        /// </summary>
        internal bool IsPointInIgnoredForm(Point p)
        {
            // Always ignore the own technology limitation window to prevent self-references
            if (!this.ignoredForms.Contains(Form.FromHandle(TechLimitDialog.WindowHandle)))
            {
                this.ignoredForms.Add(Form.FromHandle(TechLimitDialog.WindowHandle));
            }

            nint topHwnd = Win32.WindowFromPoint(p, false);

            return Ranorex.Core.Util.IsSameUiThreadProcess(topHwnd, this.handleCopy)
                || this.IsControlIgnored(topHwnd)
                || this.IsControlIgnored(Win32.GetAncestor(topHwnd, Win32.GetAncestorFlag.GetRootOwner));
        }

        /// <summary>
        /// Subscriber exceptions are logged as warnings and not rethrown, so a failing handler
        /// cannot interrupt state changes such as EndTracking.
        /// </summary>
        protected internal virtual void OnInternalStatusChanged(EventArgs e)
        {
            try
            {
                if (this.InternalStatusChanged != null)
                {
                    this.InternalStatusChanged(this, e);
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "OnInternalStatusChanged Error: " + ex);
            }
        }

        /// <summary>
        /// Fires only in the Running state.
        /// </summary>
        protected internal virtual void OnCurrentElementChanged(EventArgs e)
        {
            try
            {
                if (this.CurrentElementChanged != null && this.currentState == TrackerState.Running)
                {
                    this.CurrentElementChanged(this, e);
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "CurrentElementChanged Error: " + ex);
            }
        }

        /// <summary>
        /// One-shot handler that unsubscribes itself on the first mouse up and suppresses it.
        /// Together with the suppressed down in Mouse_Down, the target window receives neither half
        /// of the click.
        /// </summary>
        private static void SuppressMouseUp(object sender, MouseEventArgs e)
        {
            Mouse.Up -= SuppressMouseUp;
            e.SuppressMouseAction = true;
        }
        /// <summary>
        /// Returns null for a null element or when path building throws; the failure is only logged
        /// at debug level.
        /// </summary>
        private RxPath TryBuildPath(Element element)
        {
            if (element == null)
            {
                return null;
            }
            try
            {
                return element.GetPath(PathBuildMode.Default);
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Path of the tracked element not built.");
                return null;
            }
        }

        /// <summary>
        /// Records a usage telemetry event; called on a successful end and after an
        /// instant-tracking pass.
        /// </summary>
        private static void TrackSpyUsage()
        {
            Ranorex.Core.RxTelemetry.Client.CoreEvents.Track(Contracts.Core.Telemetry.CoreEvent.RanorexSpy);
        }

        /// <summary>
        /// Walks up at most parentElementCounter parents but stops at the top or below a host-role
        /// parent. Unused steps are subtracted from the counter, so the wheel cannot climb past the
        /// reachable ancestor. Example: counter 3 with one non-host parent returns that parent and
        /// sets the counter to 1.
        /// </summary>
        private Element GetElementAncestor(Element elem)
        {
            if (elem == null)
            {
                return null;
            }

            var i = this.parentElementCounter;
            for (; i > 0; --i)
            {
                Element p = elem.Parent;
                if (p == null || p.Role == Role.Host)
                {
                    break;
                }
                elem = p;
            }

            if (i > 0)
            {
                this.parentElementCounter -= i;
            }

            return elem;
        }

        /// <summary>
        /// Handler exceptions are not caught here; they reach Keyboard_KeyDown's catch, and instant
        /// tracking is then skipped.
        /// </summary>
        private void OnInstantTrackingStarting(CancelEventArgs e)
        {
            if (this.InstantTrackingStarting != null)
            {
                this.InstantTrackingStarting(this, e);
            }
        }

        /// <summary>
        /// Common end path for Stop, Escape and a successful click. SuspendTracking runs first, so
        /// hooks are detached and the worker aborted before fields are reset. On success the
        /// element is kept and its path built; otherwise both elements and the path are null.
        /// InternalStatusChanged is raised with the state already Disabled.
        /// </summary>
        private void EndTracking(bool success)
        {
            if (success)
            {
                TrackSpyUsage();
            }

            this.SuspendTracking(success);

            this.currentElementPath = success ? this.TryBuildPath(this.currentElement) : null;

            this.hf.Hide();
            this.isDragDropTracking = false; // if the tracker was stopped by e.g. pressing ESC while drag and drop operation was still in process (mouse not up yet)
            this.isMouseDown = false;
            this.currentState = TrackerState.Disabled;
            isInTrackingMode = false;
            this.enableMouseWheelParentCounterChange = true;
            this.parentElementCounter = 0;
            this.Selected = false;
            this.OnInternalStatusChanged(EventArgs.Empty); // moved outside of if condition to set the tracker state!
            currentTracker = null;
            this.mouseMoveAsyncRunning = false;
        }

        /// <summary>
        /// Records the start time and snapshots mouseLocation, so the worker and the Completed
        /// handler use one point even if the mouse keeps moving.
        /// </summary>
        private void trackWorker_Started(object sender, EventArgs e)
        {
            this.lastTrackStartTime = DateTime.Now;
            this.trackLocation = this.mouseLocation; // to be thread-consistent
        }

        /// <summary>
        /// Requires CurrentRoot to be set, because its Valid flag is read. Presses are ignored
        /// unless the button is enabled, the button is left and the root is valid; an
        /// elevated-privileges requirement shows an error instead. The press then waits for either
        /// leaving the button (drag start) or a global mouse up (click toggle).
        /// </summary>
        private void TrackerCheckBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!this.Enabled || this.currentRoot.Valid == false || e.Button != MouseButtons.Left)
            {
                return;
            }

            if (SapBridgeManager.HasElevatedPrivilegesRequired())
            {
                MessageBox.Show(RestartWarning.ElevatedPrivilegesMessage,
                                RestartWarning.ElevatedPrivilegesTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            this.isMouseDown = true;
            this.lastMouseDownPoint = Mouse.Position;

            this.Capture = false; // do not capture; by this, MouseLeave and MouseUp events,
                                  // since they are normally bound to this control,
                                  // will be suppressed and replaced by the global events
                                  // see http://support.microsoft.com/kb/183660 for reference
            this.Selected = true;
            // MouseLeave detects dragging off the button; the global Mouse.Up catches the release
            // anywhere, since capture is off.
            this.MouseLeave += this.TrackerCheckBox_MouseLeave;
            Mouse.Up += this.TrackerCheckBox_MouseUp;
        }

        /// <summary>
        /// Drag start: if the button is still pressed, tracking is not Running, and Geometry.MDist
        /// from the press point exceeds 10, the control captures the mouse, shows a cross cursor
        /// and starts in drag mode. Example: a distance of 12 starts tracking; 8 does not.
        /// </summary>
        private void TrackerCheckBox_MouseLeave(object sender, EventArgs e)
        {
            this.MouseLeave -= this.TrackerCheckBox_MouseLeave;

            if (this.isMouseDown && this.currentState != TrackerState.Running)
            {
                Point p = Mouse.Position;
                if (Geometry.MDist(this.lastMouseDownPoint, p) > 10) // distance threshold
                {
                    this.Capture = true;
                    this.Cursor = Cursors.Cross;
                    this.isDragDropTracking = true;
                    this.Start();
                }
            }
        }

        /// <summary>
        /// In drag mode the release ends tracking through EndTracking_Invoke, posted with
        /// BeginInvoke when raised off the UI thread. Otherwise a plain click starts tracking when
        /// Disabled and stops it in any other state.
        /// </summary>
        private void TrackerCheckBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Mouse.Up -= this.TrackerCheckBox_MouseUp;

            if (this.isMouseDown && this.isDragDropTracking)
            {
                this.isMouseDown = false;
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MouseEventHandler(this.EndTracking_Invoke), sender, e);
                    return;
                }
            }
            else if (this.isMouseDown && !this.isDragDropTracking)
            {
                if (this.currentState == TrackerState.Disabled)
                {
                    this.Start();
                }
                else
                {
                    this.Stop();
                }
            }

            this.isMouseDown = false;
        }

        /// <summary>
        /// Rearms the update tick after 10 ms while Running, and clears oldLocation so DoTracking
        /// sees a changed position and tracks again.
        /// </summary>
        private void trackWorker_Aborted(object sender, EventArgs e)
        {
            if (this.currentState == TrackerState.Running)
            {
                this.updateTimer.Change(10, System.Threading.Timeout.Infinite);
            }

            this.oldLocation = Point.Empty;
        }

        /// <summary>
        /// Runs after a pass. It stores the tracked point as oldLocation so a resting cursor is not
        /// re-resolved, then shows the highlight and any limitation dialog unless suspended.
        /// Rearming the timers restarts the one-second tooltip delay.
        /// </summary>
        private void trackWorker_Completed(object sender, EventArgs e)
        {
            this.StopTimers();
            if (this.currentState == TrackerState.Running)
            {
                this.oldLocation = this.trackLocation;
                if (!this.suspended)
                {
                    this.SetHighlight(this.currentElement);
                    this.ShowTechLimitation(IntPtr.Zero);
                }
                this.StartTimers();
            }
        }

        /// <summary>
        /// Worker body: resolves at the snapshot point without highlighting or a status event;
        /// Completed does the highlighting on the UI thread.
        /// </summary>
        private void trackWorker_DoWork(object sender, EventArgs e)
        {
            this.Track(this.trackLocation, false, false);
        }

        /// <summary>
        /// Detaches the global keyboard handlers and disposes the timers. The timers are set to
        /// null so that the null-conditional calls in StopTimers skip them afterwards.
        /// </summary>
        private void TrackerCheckBox_Disposed(object sender, EventArgs e)
        {
            // unregister events
            Keyboard.KeyDown -= this.Keyboard_KeyDown;
            Keyboard.KeyUp -= this.Keyboard_KeyUp;

            this.trackWorker.DoWork -= this.trackWorker_DoWork;
            this.trackWorker.Completed -= this.trackWorker_Completed;

            if (this.tooltipTimer != null)
            {
                this.tooltipTimer.Dispose();
                this.tooltipTimer = null;
            }

            if (this.updateTimer != null)
            {
                this.updateTimer.Dispose();
                this.updateTimer = null;
            }
        }

        // tooltipTimer fires about 1 sec after the last mouse move
        // and shows the summary of the current element.
        private void tooltipTimer_Tick(object state)
        {
            try
            {
                if (this.suspended)
                {
                    return;
                }

                if (this.InvokeRequired)
                {
                    this.Invoke(new System.Threading.TimerCallback(this.tooltipTimer_Tick), state);
                    return;
                }

                // The summary shows only while Running, with no pass in progress, an element
                // resolved and the cursor outside ignored forms. It is placed 10 pixels right of
                // and below the cursor, and an already visible summary is reused.
                if (this.currentState == TrackerState.Running && !this.trackWorker.Running
                    && this.currentElement != null && !this.IsPointInIgnoredForm(this.mouseLocation))
                {
                    this.summaryForm.Element = this.currentElement;
                    this.summaryForm.Location = Mouse.Position + new Size(10, 10);
                    if (!this.summaryForm.Visible)
                    {
                        this.summaryForm.Show(this);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "tooltipTimer_Tick Error: " + ex);
            }
        }

        /// <summary>
        /// Global key-down hook. While Disabled, only keys with Ctrl or a Windows key pass, for the
        /// instant-tracking shortcut. Escape, and F12 while Running, are suppressed here on the
        /// hook thread, because the marshaled call runs only after this handler has returned.
        /// </summary>
        private void Keyboard_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.currentState == TrackerState.Disabled && !e.Control && e.KeyCode != Keys.LWin && e.KeyCode != Keys.RWin)
            {
                return;
            }

            if (this.currentState != TrackerState.Disabled)
            {
                if (e.KeyCode == Keys.Escape || (e.KeyCode == Keys.F12 && currentState == TrackerState.Running))
                {
                    e.SuppressKeyPress = true;
                }
            }

            // Auto-repeated F12 key downs while Suspended are swallowed, so tracking stays
            // suspended until F12 is released.
            if (this.currentState == TrackerState.Suspended && e.KeyData == Keys.F12)
            {
                e.SuppressKeyPress = true;
                return;
            }

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new KeyEventHandler(this.Keyboard_KeyDown), sender, e);
                return;
            }

            try
            {

                if (this.currentState != TrackerState.Disabled)
                {
                    // ESC always ends tracking
                    if (e.KeyCode == Keys.Escape)
                    {
                        this.EndTracking(false);
                        e.SuppressKeyPress = true;
                    }
                    // toggles tracker paused/running
                    else if (e.KeyCode == Keys.F12)
                    {
                        // Suspends: SuspendTracking(false) detaches the hooks and clears the
                        // elements, wheel navigation is blocked, and the static tracking flag
                        // drops.
                        if (this.currentState == TrackerState.Running)
                        {
                            this.currentState = TrackerState.Suspended;
                            isInTrackingMode = false;
                            this.enableMouseWheelParentCounterChange = false;
                            this.SuspendTracking(false);
                        }
                        e.SuppressKeyPress = true;
                    }
                }
                else if (this.Visible && this.EnableInstantTracking && !isInTrackingMode && e.Control && !e.Shift)
                {
                    // starts instant tracking if Mouse.Position is within this tracker if not already tracking
                    if (e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
                    {
                        var args = new CancelEventArgs();
                        this.OnInstantTrackingStarting(args);
                        // instantTrackKeysDown stops auto-repeat from starting again until a key
                        // up clears it: any key up while Disabled, or LWin up otherwise.
                        if (args.Cancel == false && !this.instantTrackKeysDown)
                        {
                            // instant track start allowed for first/only pressed ctrl+lwin or ctrl+rwin
                            this.instantTrackKeysDown = true;
                            this.IsInInstantTrackingMode = true;
                            this.trackerCacheSession.Clear(); // no cache yet, but guard against the "keyup-cache-set-miss-set" scenario on first invocation
                            this.TrackFromCurrentMousePoint();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Trackerboard KeyDown Handler Error: " + ex);
            }
        }

        /// <summary>
        /// While Disabled, every key up except F12 only clears the instant-tracking guard.
        /// Otherwise the handler runs on the UI thread: F12 up resumes a suspended tracker, LWin up
        /// clears the guard, and any other key clears the cache.
        /// </summary>
        private void Keyboard_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.currentState == TrackerState.Disabled && e.KeyCode != Keys.F12)
            {
                // filter additional keyup events due to auto-repeat of "ctrl+win" key during instant tracking
                this.instantTrackKeysDown = false;
                return;
            }

            // F12 key up event sometimes called asynchronously,
            // when tracking actually is suspended
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new KeyEventHandler(this.Keyboard_KeyUp), sender, e);
                return;
            }

            try
            {
                if (e.KeyCode == Keys.F12)
                {
                    if (this.currentState == TrackerState.Suspended)
                    {
                        // ResumeTracking already sets Running and the static flag; the lines after
                        // it also restore wheel navigation, which ResumeTracking does not touch.
                        this.ResumeTracking();
                        this.currentState = TrackerState.Running;
                        isInTrackingMode = true;
                        this.enableMouseWheelParentCounterChange = true;
                        e.SuppressKeyPress = true;
                    }
                }
                else if (e.KeyCode == Keys.LWin)
                {
                    this.instantTrackKeysDown = false;
                }
                else
                {
                    this.trackerCacheSession.Clear(); // guard against "first key down after ctrl+win" without preceding second ctrl+win again. E.g if spy has focus, this learning approach may not recognize the second ctrl+win repetition
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Trackerboard KeyUp Handler Error: " + ex);
            }
        }

        /// <summary>
        /// Global mouse-down hook. While Running, a click outside ignored forms and outside drag
        /// mode ends tracking through a posted EndTracking_Invoke. With StopAfterClick, the down
        /// and the following up are both suppressed.
        /// </summary>
        private void Mouse_Down(object sender, MouseEventArgs e)
        {
            if (this.currentState == TrackerState.Running && !this.IsPointInIgnoredForm(this.mouseLocation) && !this.isDragDropTracking)
            {
                if (this.StopAfterClick)
                {
                    // makes this tracker control the only control that has effect on mouse clicks
                    Mouse.Up += SuppressMouseUp;
                    e.SuppressMouseAction = true;
                }

                // EndTracking() should not be called from within this method,
                // because the event handlers will be unbound before these events
                // have been distributed to all handlers, which may cause in
                // VirtuosoException: Attempt to access invalid Ranorex Mouse object ...
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MouseEventHandler(this.EndTracking_Invoke), sender, e);
                    return;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after a click or drag release and leaves drag mode. With
        /// StopAfterClick it stops the timers and ends with success, so InternalStatusChanged is
        /// raised here and again inside EndTracking; without it, only the event is raised and
        /// tracking continues.
        /// </summary>
        private void EndTracking_Invoke(object sender, MouseEventArgs e)
        {
            if (this.isDragDropTracking)
            {
                this.Cursor = Cursors.Default;
                this.Capture = false;
                this.isDragDropTracking = false;
            }

            if (this.stopAfterClick)
            {
                this.StopTimers();
            }

            this.OnInternalStatusChanged(EventArgs.Empty);

            if (this.stopAfterClick)
            {
                this.EndTracking(true);
            }
        }

        /// <summary>
        /// Removes the hook handlers before adding them, so repeated resumes never subscribe twice.
        /// It resets wheel depth and path, arms the timers, becomes Current, clears the cache, and
        /// reads the current mouse position at once.
        /// </summary>
        private void ResumeTracking()
        {
            this.parentElementCounter = 0;
            this.currentElementPath = null;

            Mouse.Move -= this.tracker_MouseMove;
            Mouse.Down -= this.Mouse_Down;
            Mouse.Wheel -= this.Mouse_Wheel;

            Mouse.Move += this.tracker_MouseMove;
            Mouse.Wheel += this.Mouse_Wheel;
            Mouse.Down += this.Mouse_Down;
            this.StartTimers();
            this.Selected = true;
            this.currentState = TrackerState.Running;
            isInTrackingMode = true;

            currentTracker = this;
            this.trackerCacheSession.Clear();
            this.OnMouseMove();
        }

        /// <summary>
        /// Wheel up climbs one ancestor; wheel down moves back toward the original element, but the
        /// counter never goes below zero. The ParentElementCounter setter recomputes and
        /// rehighlights, and the event is suppressed so the window under the cursor does not
        /// scroll.
        /// </summary>
        private void Mouse_Wheel(object sender, MouseEventArgs e)
        {
            if (this.enableMouseWheelParentCounterChange && this.currentState == TrackerState.Running && this.currentOriginalElement != null)
            {
                if (e.Delta > 0)
                {
                    this.parentElementCounter++;
                }
                else if (e.Delta < 0 && this.parentElementCounter > 0)
                {
                    this.parentElementCounter--;
                }

                if (e.Delta != 0)
                {
                    this.ParentElementCounter = this.parentElementCounter;
                }

                e.SuppressMouseAction = true;
            }
        }

        /// <summary>
        /// Detaches the mouse hooks, aborts any running pass and stops the timers; without success
        /// both element fields are cleared. It then hides the highlight and summary, clears the
        /// cache and updates the limitation dialog with this control as owner.
        /// </summary>
        private void SuspendTracking(bool success)
        {
            Mouse.Move -= this.tracker_MouseMove;
            Mouse.Down -= this.Mouse_Down;
            Mouse.Wheel -= this.Mouse_Wheel;
            this.trackWorker.Abort();
            this.StopTimers();
            if (!success)
            {
                this.currentElement = null;
                this.currentOriginalElement = null;
            }
            this.HideHighlightAndSummary();
            this.trackerCacheSession.Clear();
            this.ShowTechLimitation(this.Handle);
        }

        /// <summary>
        /// The tooltip fires after 1000 ms only when StopAfterClick is true; the update tick fires
        /// after 1 ms. Each call restarts both delays, so continuous mouse movement keeps
        /// postponing the summary.
        /// </summary>
        private void StartTimers()
        {
            if (this.stopAfterClick)
            {
                this.tooltipTimer.Change(1000, System.Threading.Timeout.Infinite);
            }
            this.updateTimer.Change(1, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// The null-conditional calls allow use after Disposed has nulled the timers. The tooltip
        /// timer is left alone when StopAfterClick is false, matching StartTimers.
        /// </summary>
        private void StopTimers()
        {
            this.updateTimer?.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            if (this.stopAfterClick)
            {
                this.tooltipTimer?.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// From hook threads it posts OnMouseMoveAsync unless mouseMoveAsyncRunning is set; on the
        /// UI thread it runs it directly.
        /// </summary>
        private void OnMouseMove()
        {
            if (this.currentState != TrackerState.Running)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                if (!this.mouseMoveAsyncRunning)
                {
                    this.BeginInvoke(new MethodInvoker(this.OnMouseMoveAsync));
                }

                return;
            }
            else
            {
                this.OnMouseMoveAsync();
            }
        }

        /// <summary>
        /// Hides the summary, records the position for the next pass and restarts the timers. The
        /// running flag is cleared even after an exception, because the catch logs and falls
        /// through.
        /// </summary>
        private void OnMouseMoveAsync()
        {
            if (this.currentState != TrackerState.Running)
            {
                return;
            }

            this.mouseMoveAsyncRunning = true;
            try
            {
                if (this.summaryForm != null)
                {
                    this.summaryForm.Visible = false;
                }

                this.mouseLocation = Mouse.Position;
                this.StartTimers();
            }
            catch (Exception ex)
            {
                logger.Warn(() => "tracker_MouseMove Error: " + ex);
            }
            this.mouseMoveAsyncRunning = false;
        }

        /// <summary>
        /// Thread-pool callback; exceptions are logged instead of escaping the timer thread.
        /// </summary>
        private void updateTimer_Tick(object state)
        {
            try
            {
                this.DoTracking();
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Error in updateTimer_Tick: " + ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. When the cursor moved or no element is resolved, it starts a
        /// worker pass, or hides the highlight if the point is over an ignored form. Otherwise it
        /// rearms the 1 ms tick to poll again. In the other branches the worker's Completed or
        /// Aborted, or the next mouse move, arms the timer again.
        /// </summary>
        private void DoTracking()
        {
            if (this.suspended)
            {
                return;
            }

            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(this.DoTracking));
                    return;
                }

                if (this.oldLocation != this.mouseLocation || this.currentElement == null)
                {
                    if (!this.IsPointInIgnoredForm(this.mouseLocation))
                    {
                        // True once more than a second has passed since the last worker start: 1.2
                        // s after start gives true, 0.5 s gives false.
                        bool checkWorker = (DateTime.Now - this.lastTrackStartTime > TimeSpan.FromSeconds(1));
                        this.trackWorker.Run(checkWorker);
                    }
                    else
                    {
                        this.HideHighlighter();
                    }
                }
                else
                {
                    this.updateTimer.Change(1, System.Threading.Timeout.Infinite);
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => $"Error in DoTracking: {ex}");
            }
        }

        /// <summary>
        /// Runs on the worker thread from DoWork and on the UI thread for instant tracking. Within
        /// the tracker cache session and an interactive resolution scope it resolves the element at
        /// location, records a process limitation for host hits, and flushes the cache near
        /// limitations. The element fields are updated only when the resolved reference changes.
        /// </summary>
        private void Track(Point location, bool setHighlight, bool raiseInternalStatusChanged)
        {
            if (this.CurrentRoot == null)
            {
                return;
            }

            if (!this.suspended)
            {
                this.EnsureWin32TopLevelFreshness(location);

                using (new CacheSessionContext(this.trackerCacheSession))
                {
                    Element current;
                    using (new InteractiveResolutionScope())
                    {
                        current = this.currentRoot.FindFromPoint(location);
                    }

                    // The process limitation is looked up only for host-role hits; any other hit
                    // resets it to null, so ShowTechLimitation falls back to the element's own
                    // limitations.
                    this.processBlackOrWhitelistedLimitation = current?.Role == Role.Host
                        && ProcessLogic.IsBlackOrWhitelistedTrackedProcessAt(location, out var processLimit)
                        ? processLimit : null;

                    this.FlushCacheOnTechLimitation(current);

                    // The counter carries over to a new element; GetElementAncestor lowers it if
                    // the new element has fewer ancestors.
                    if (current != this.currentOriginalElement)
                    {
                        this.currentOriginalElement = current;
                        this.currentElement = this.GetElementAncestor(current);
                        this.OnCurrentElementChanged(EventArgs.Empty);
                    }

                    if (setHighlight)
                    {
                        this.SetHighlight(this.currentElement);
                    }

                    if (raiseInternalStatusChanged)
                    {
                        this.OnInternalStatusChanged(EventArgs.Empty);
                    }
                }
            }

            // Instant tracking is counted once per call, and the flag is cleared even when
            // suspension skipped resolution.
            if (this.IsInInstantTrackingMode)
            {
                TrackSpyUsage();
            }
            this.IsInInstantTrackingMode = false;
        }

        // Drops the cache when the cursor crosses onto a different top-level window or when
        // the plugin connection generation of the window's thread has changed since the
        // last track pass.
        private void EnsureWin32TopLevelFreshness(Point location)
        {
            var hwnd = Win32.WindowFromPoint(location, false);
            // Normalizing to the root window means moving between child windows of one top-level
            // window keeps the cache.
            hwnd = Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetRoot);
            if (hwnd != this.currentTrackHwnd)
            {
                this.trackerCacheSession.Clear();
                this.currentTrackHwnd = hwnd;
            }

            // The generation is read for the thread that owns that root window; ShouldFlush
            // decides and updates lastSeenPluginConnectionGeneration through the ref.
            Win32.GetWindowThreadProcessId(hwnd, out var tid);
            var gen = PluginConnectionSignal.GetGeneration(tid);
            if (PluginConnectionCacheGate.ShouldFlush(gen, ref this.lastSeenPluginConnectionGeneration))
            {
                this.trackerCacheSession.Clear();
            }
        }

        /// <summary>
        /// Walks from the element through all its parents and clears the cache if any of them has
        /// limitations, so the next pass does not reuse cached entries. A null element does
        /// nothing.
        /// </summary>
        private void FlushCacheOnTechLimitation(Element elem)
        {
            var hasLimitation = false;
            for (var item = elem; item != null; item = item.Parent)
            {
                if (item.Limitations.Count > 0)
                {
                    hasLimitation = true;
                    break;
                }
            }

            if (hasLimitation)
            {
                this.trackerCacheSession.Clear();
            }
        }

        /// <summary>
        /// Control.FromChildHandle maps only windows of this process, so foreign handles give null
        /// and are never ignored. For a managed control, the owning form or that form's ParentForm
        /// must be in ignoredForms.
        /// </summary>
        private bool IsControlIgnored(nint handle)
        {
            Control ctrl = Control.FromChildHandle(handle);
            if (ctrl != null)
            {
                Form form = ctrl.FindForm();
                if (this.ignoredForms.Contains(form))
                {
                    return true;
                }

                if (form != null && form.ParentForm != null && this.ignoredForms.Contains(form.ParentForm))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// owner is passed through to TechLimitDialog: Completed passes zero, while the suspend and
        /// instant-tracking paths pass this control's handle.
        /// </summary>
        private void ShowTechLimitation(IntPtr owner)
        {
            // Prefer the process black/whitelist limitation computed for the current track
            // over the limitation of the current element.
            if (this.processBlackOrWhitelistedLimitation != null)
            {
                TechLimitDialog.Show(this.processBlackOrWhitelistedLimitation, owner);
                return;
            }

            TechLimitDialog.Show(this.currentElement, owner);
        }

        /// <summary>
        /// Clears the static Current even when this instance was not the current tracker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            currentTracker = null;
        }

        /// <summary>
        /// Applies resources and assigns the disabled, hover, selected and inactive button images.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrackerCheckBox));
            this.SuspendLayout();
            // 
            // this
            // 
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.ImageDisabled = Images.Spy_TrackDisabled92x39;
            this.ImageHover = Images.Spy_TrackOver92x39;
            this.ImageSelected = Images.Spy_TrackSelected92x39;
            this.ImageStandard = Images.Spy_TrackInactive92x39;
            this.Name = "TrackerCheckBox";
            this.PreferSelectedOverHover = true;
            this.ResumeLayout(false);
        }
    }
}
