using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;
using Ranorex.Core.Recorder.PostProcessor;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Records the user's mouse and keyboard input on the desktop into a <see cref="RecordTable"/>.
    /// Input comes from the global input hooks (<see cref="Mouse"/>/<see cref="Keyboard"/> events); every
    /// action is resolved to its UI element and post-processed (clicks, key sequences, ...) before it is
    /// reported with <see cref="ItemRecorded"/>. Remote endpoints add their items with <see cref="AddRecordItem"/>.
    /// </summary>
    public sealed class Recorder : IDisposable
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>How recorded mouse positions inside an element are stored.</summary>
        public enum CoordinateMode
        {
            /// <summary>As pixel offsets from the upper left corner of the element.</summary>
            Pixel,
            /// <summary>As proportional positions, recalculated for every action.</summary>
            CalculateFrequently
        }

        /// <summary>What the recorder does with user input.</summary>
        public enum RecordingMode
        {
            /// <summary>Actions are recorded.</summary>
            Normal,
            /// <summary>Clicks select elements to validate.</summary>
            Validation,
            /// <summary>Nothing is recorded.</summary>
            Paused,
            /// <summary>The recording has ended.</summary>
            Stopped,
            Validate = Validation
        }

        private readonly Control host;
        private readonly Element root;
        private readonly object syncRoot = new object();
        private readonly HashSet<IntPtr> filteredWindows = new HashSet<IntPtr>();
        private readonly List<RecordItem> rawItems = new List<RecordItem>();
        private readonly RecordItemPostProcessor postProcessor;

        private RecordingMode recMode = RecordingMode.Stopped;
        private RecordingMode modeBeforePause = RecordingMode.Normal;
        private bool captureImages;
        private bool captureMouseMove;
        private bool masterKeyHot;
        private int recordStartIndex;
        private System.DateTime lastRecordedItemTime = System.DateTime.Now;
        private Action suspendTracker = () => { };
        private Action resumeTracker = () => { };
        private Action<Element> updateHighlighter = _ => { };
        private bool disposed;

        /// <summary>Creates a recorder that records into <paramref name="recordTable"/>.</summary>
        /// <param name="host">Control whose thread receives the events (may be <c>null</c>).</param>
        /// <param name="recordTable">Table the actions are recorded into.</param>
        /// <param name="root">Root element the recorded elements are searched from.</param>
        public Recorder(Control host, RecordTable recordTable, Element root)
        {
            if (recordTable == null) throw new ArgumentNullException("recordTable");
            this.host = host;
            this.root = root ?? ElementEngine.Instance.RootElement;
            RecordTable = recordTable;
            postProcessor = new RecordItemPostProcessor(() => RecordTable, () => rawItems);
        }

        #region events

        /// <summary>Raised after an action was recorded (and post-processed).</summary>
        public event EventHandler<ItemRecordedEventArgs> ItemRecorded;
        /// <summary>Raised when the recording starts.</summary>
        public event EventHandler RecordingStarted;
        /// <summary>Raised before the recording ends.</summary>
        public event EventHandler<RecordingStoppedEventArgs> RecordingStopping;
        /// <summary>Raised after the recording ended.</summary>
        public event EventHandler<RecordingStoppedEventArgs> RecordingStopped;
        /// <summary>Raised when <see cref="RecMode"/> changes.</summary>
        public event EventHandler RecordingModeChanged;
        /// <summary>Raised when <see cref="CaptureImages"/> changes.</summary>
        public event EventHandler CaptureImagesChanged;
        /// <summary>Raised when <see cref="CaptureMouseMove"/> changes.</summary>
        public event EventHandler CaptureMouseMoveChanged;
        /// <summary>Raised when <see cref="MasterKeyHot"/> changes.</summary>
        public event EventHandler MasterKeyChanged;
        /// <summary>Raised before the image of a recorded element is captured.</summary>
        public event EventHandler BeforeElementImageCaptured;
        /// <summary>Raised after the image of a recorded element was captured.</summary>
        public event EventHandler AfterElementImageCaptured;
        /// <summary>Raised while the recorder resolves an element (may take a while).</summary>
        public event EventHandler EnterBusyState;
        /// <summary>Raised when the recorder is done resolving an element.</summary>
        public event EventHandler LeaveBusyState;
        /// <summary>Raised when a recorded element reports a technology limitation.</summary>
        public event EventHandler<TechnologyLimitation> TechLimitationEncountered;

        #endregion

        #region properties

        /// <summary>Gets the table the actions are recorded into.</summary>
        public RecordTable RecordTable { get; }

        /// <summary>Gets the current mode.</summary>
        public RecordingMode RecMode
        {
            get { return recMode; }
            private set
            {
                if (recMode == value)
                    return;
                recMode = value;
                Raise(RecordingModeChanged, EventArgs.Empty);
            }
        }

        /// <summary>Gets or sets whether images of the recorded elements are captured (image based recording).</summary>
        public bool CaptureImages
        {
            get { return captureImages; }
            set
            {
                if (captureImages == value)
                    return;
                captureImages = value;
                Raise(CaptureImagesChanged, EventArgs.Empty);
            }
        }

        /// <summary>Gets or sets whether mouse movements are recorded.</summary>
        public bool CaptureMouseMove
        {
            get { return captureMouseMove; }
            set
            {
                if (captureMouseMove == value)
                    return;
                captureMouseMove = value;
                Raise(CaptureMouseMoveChanged, EventArgs.Empty);
            }
        }

        /// <summary>Gets or sets whether local desktop input is ignored (e.g. while recording on a remote endpoint).</summary>
        public bool DesktopRecordingDisabled { get; set; }

        /// <summary>Gets or sets whether the master key (for image based selection) is held down.</summary>
        public bool MasterKeyHot
        {
            get { return masterKeyHot; }
            set
            {
                if (masterKeyHot == value)
                    return;
                masterKeyHot = value;
                Raise(MasterKeyChanged, EventArgs.Empty);
            }
        }

        /// <summary>Gets or sets the image of the element recorded last.</summary>
        public Image CurrentElementImage { get; set; }

        /// <summary>Gets or sets the handler asked for validation items in validation mode.</summary>
        public ValidationRequestHandler ValidationHandler { get; set; }

        /// <summary>Gets or sets the handler that resolves the element at a screen point (default: search from the root).</summary>
        public FromPointRequestHandler FromPointHandler { get; set; }

        /// <summary>Gets or sets the handler that captures the helper screenshot of a recorded element.</summary>
        public HelperScreenshotRequestHandler HelperScreenshotHandler { get; set; }

        #endregion

        #region control

        /// <summary>Sets what the recorder calls to hide and show the element highlighter while it resolves elements.</summary>
        public void SetTrackerCallbacks(Action suspend, Action resume, Action<Element> updateHighlighter)
        {
            suspendTracker = suspend ?? (() => { });
            resumeTracker = resume ?? (() => { });
            this.updateHighlighter = updateHighlighter ?? (_ => { });
        }

        /// <summary>Starts recording; new items are inserted at <paramref name="startIndex"/> of the record table.</summary>
        public void Start(int startIndex)
        {
            lock (syncRoot)
            {
                recordStartIndex = Math.Max(0, Math.Min(startIndex, RecordTable.RecordedItems.Count));
                rawItems.Clear();
                rawItems.AddRange(RecordTable.RecordedItems);
                lastRecordedItemTime = System.DateTime.Now;
            }

            Mouse.Down += OnMouseDown;
            Mouse.Up += OnMouseUp;
            Mouse.Wheel += OnMouseWheel;
            Mouse.Move += OnMouseMove;
            Keyboard.KeyDown += OnKeyDown;
            Keyboard.KeyUp += OnKeyUp;

            RecMode = RecordingMode.Normal;
            Raise(RecordingStarted, EventArgs.Empty);
        }

        /// <summary>Ends the recording.</summary>
        public void Stop()
        {
            Stop(null);
        }

        /// <summary>Ends the recording because of <paramref name="reason"/> (<c>null</c>: stopped by the user).</summary>
        public void Stop(Exception reason)
        {
            if (RecMode == RecordingMode.Stopped)
                return;

            var args = new RecordingStoppedEventArgs(RecordTable, reason);
            Raise(RecordingStopping, args);
            UnhookInput();
            lock (syncRoot)
            {
                PostProcess(true);
            }
            RecMode = RecordingMode.Stopped;
            Raise(RecordingStopped, args);
        }

        /// <summary>Stops recording input until <see cref="Continue"/> is called.</summary>
        public void Pause()
        {
            if (RecMode == RecordingMode.Paused || RecMode == RecordingMode.Stopped)
                return;
            modeBeforePause = RecMode;
            RecMode = RecordingMode.Paused;
        }

        /// <summary>Continues a paused recording.</summary>
        public void Continue()
        {
            if (RecMode != RecordingMode.Paused)
                return;
            RecMode = modeBeforePause;
            ResetLastRecordedItemTime();
        }

        /// <summary>Switches to validation mode (clicks select elements to validate).</summary>
        public void SetValidateMode()
        {
            if (RecMode != RecordingMode.Stopped)
                RecMode = RecordingMode.Validation;
        }

        /// <summary>Switches back to recording actions.</summary>
        public void SetNormalMode()
        {
            if (RecMode != RecordingMode.Stopped)
                RecMode = RecordingMode.Normal;
        }

        /// <summary>Input into these windows (and their child windows) is not recorded.</summary>
        public void AddFilteredWindows(IEnumerable<IntPtr> windowHandles)
        {
            lock (filteredWindows)
                foreach (var h in windowHandles.Where(h => h != IntPtr.Zero))
                    filteredWindows.Add(h);
        }

        /// <summary>Records input into these windows again.</summary>
        public void RemoveFilteredWindows(IEnumerable<IntPtr> windowHandles)
        {
            lock (filteredWindows)
                foreach (var h in windowHandles)
                    filteredWindows.Remove(h);
        }

        /// <summary>The next item's delay is measured from now (e.g. after a pause).</summary>
        public void ResetLastRecordedItemTime()
        {
            lastRecordedItemTime = System.DateTime.Now;
        }

        #endregion

        #region items

        /// <summary>Adds an item recorded elsewhere (e.g. by a remote endpoint).</summary>
        public void AddRecordItem(RecordItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (RecMode == RecordingMode.Stopped || RecMode == RecordingMode.Paused)
                return;
            AddRecordItemInternal(item, true);
        }

        /// <summary>Adds an item; with <paramref name="postProcess"/> the raw items are post-processed again.</summary>
        internal void AddRecordItemInternal(RecordItem item, bool postProcess)
        {
            lock (syncRoot)
            {
                item.Owner = RecordTable;
                rawItems.Add(item);
                if (postProcess)
                    PostProcess(false);
                else
                    RecordTable.RecordedItems.Add(item);
            }
            Raise(ItemRecorded, new ItemRecordedEventArgs(item, RecordTable));
        }

        /// <summary>Removes an item (from the recorded items and from the raw input).</summary>
        internal void DeleteRecordItemInternal(RecordItem item)
        {
            lock (syncRoot)
            {
                foreach (var original in postProcessor.GetOriginalItemsFor(item).ToList())
                    rawItems.Remove(original);
                rawItems.Remove(item);
                RecordTable.RecordedItems.Remove(item);
            }
        }

        /// <summary>Whether the item was created by the post-processing of the last action.</summary>
        internal bool IsNew(RecordItem item)
        {
            return postProcessor.IsNewCreatedByProcessor(item);
        }

        private void PostProcess(bool fixDurations)
        {
            try
            {
                postProcessor.Process(recordStartIndex, rawItems.Count, fixDurations, !fixDurations);
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Post-processing the recorded items failed; the raw items are kept.");
                RecordTable.RecordedItems = new List<RecordItem>(rawItems);
            }
        }

        private Duration TakeDelay()
        {
            var now = System.DateTime.Now;
            var delay = now - lastRecordedItemTime;
            lastRecordedItemTime = now;
            return Duration.FromTimeSpan(delay < TimeSpan.Zero ? TimeSpan.Zero : delay);
        }

        #endregion

        #region input

        private bool ShouldRecord(Point screenLocation, bool simulated)
        {
            if (simulated || DesktopRecordingDisabled)
                return false;
            if (RecMode != RecordingMode.Normal && RecMode != RecordingMode.Validation)
                return false;
            return !IsFiltered(WindowFromPoint(new POINT { X = screenLocation.X, Y = screenLocation.Y }));
        }

        private bool IsFiltered(IntPtr window)
        {
            lock (filteredWindows)
            {
                if (filteredWindows.Count == 0)
                    return false;
                for (var h = window; h != IntPtr.Zero; h = GetParent(h))
                {
                    if (filteredWindows.Contains(h))
                        return true;
                }
                return filteredWindows.Contains(GetAncestor(window, 2 /* GA_ROOT */));
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (ShouldRecord(e.Location, e.Simulated))
                RecordMouse(e, MouseAction.Down);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (ShouldRecord(e.Location, e.Simulated))
                RecordMouse(e, MouseAction.Up);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (CaptureMouseMove && RecMode == RecordingMode.Normal && ShouldRecord(e.Location, e.Simulated))
                RecordMouse(e, MouseAction.Move);
        }

        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (!ShouldRecord(e.Location, e.Simulated) || RecMode != RecordingMode.Normal)
                return;
            var element = ResolveElement(e.Location);
            if (element == null)
                return;
            var info = CreateInfo(element);
            AddRecordItemInternal(new MouseWheelRecordItem(TakeDelay(), e.Delta, Orientation.Vertical, string.Empty, RecordTable), true);
        }

        private void RecordMouse(MouseEventArgs e, MouseAction action)
        {
            var element = ResolveElement(e.Location);
            if (element == null)
                return;

            if (RecMode == RecordingMode.Validation)
            {
                if (action != MouseAction.Up || ValidationHandler == null)
                    return;
                var validationItems = ValidationHandler(CreateInfo(element));
                if (validationItems == null)
                    return;
                foreach (var validation in validationItems)
                    AddRecordItemInternal(validation, true);
                return;
            }

            ReportLimitations(element);
            var info = CreateInfo(element);
            var rect = element.ScreenRectangle;
            var elementLocation = rect.Width > 0 && rect.Height > 0
                ? new Location(new Point(e.X - rect.Left, e.Y - rect.Top))
                : Location.Center;

            var item = new MouseRecordItem(TakeDelay(), e.Button, Configuration.Current.Recorder.MouseMoveTime,
                e.Location, elementLocation, info, action, string.Empty, RecordTable, null, Rectangle.Empty);
            if (CaptureImages && HelperScreenshotHandler != null && action != MouseAction.Move)
            {
                Raise(BeforeElementImageCaptured, EventArgs.Empty);
                try
                {
                    CurrentElementImage = HelperScreenshotHandler(element, e.Location, Color.Red);
                }
                catch (Exception ex)
                {
                    logger.Debug(ex, "Capturing the helper screenshot failed.");
                }
                Raise(AfterElementImageCaptured, EventArgs.Empty);
            }
            AddRecordItemInternal(item, true);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            RecordKey(e, KeyAction.Down);
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            RecordKey(e, KeyAction.Up);
        }

        private void RecordKey(KeyEventArgs e, KeyAction action)
        {
            if (e.Simulated || DesktopRecordingDisabled || RecMode != RecordingMode.Normal)
                return;
            var focus = GetForegroundWindow();
            if (IsFiltered(focus))
                return;

            ElementInfo info = null;
            var element = ResolveFocusedElement();
            if (element != null)
                info = CreateInfo(element);
            AddRecordItemInternal(new KeyboardRecordItem(TakeDelay(), e, action, RecordTable, info, e.Time), true);
        }

        private Element ResolveElement(Point location)
        {
            Raise(EnterBusyState, EventArgs.Empty);
            suspendTracker();
            Element result = null;
            try
            {
                RxPath path;
                if (FromPointHandler != null && FromPointHandler(root, location, out result, out path))
                    return result;
                return result = root.FindFromPoint(location, out path);
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Resolving the element at " + location + " failed.");
                return null;
            }
            finally
            {
                resumeTracker();
                updateHighlighter(result);
                Raise(LeaveBusyState, EventArgs.Empty);
            }
        }

        private Element ResolveFocusedElement()
        {
            try
            {
                var info = new GUITHREADINFO { cbSize = Marshal.SizeOf(typeof(GUITHREADINFO)) };
                if (!GetGUIThreadInfo(0, ref info))
                    return null;
                var window = info.hwndFocus != IntPtr.Zero ? info.hwndFocus : info.hwndActive;
                if (window == IntPtr.Zero)
                    return null;
                RECT r;
                if (!GetWindowRect(window, out r))
                    return null;
                return ResolveElement(new Point((r.Left + r.Right) / 2, (r.Top + r.Bottom) / 2));
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Resolving the focused element failed.");
                return null;
            }
        }

        private ElementInfo CreateInfo(Element element)
        {
            return ElementInfo.Create(element, CaptureImages, true, "recorder");
        }

        private void ReportLimitations(Element element)
        {
            var handler = TechLimitationEncountered;
            if (handler == null)
                return;
            try
            {
                foreach (var limitation in element.Limitations)
                    Raise(handler, limitation);
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Reading the technology limitations failed.");
            }
        }

        private void UnhookInput()
        {
            Mouse.Down -= OnMouseDown;
            Mouse.Up -= OnMouseUp;
            Mouse.Wheel -= OnMouseWheel;
            Mouse.Move -= OnMouseMove;
            Keyboard.KeyDown -= OnKeyDown;
            Keyboard.KeyUp -= OnKeyUp;
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler == null)
                return;
            Invoke(() => handler(this, args));
        }

        private void Raise(EventHandler handler, EventArgs args)
        {
            if (handler == null)
                return;
            Invoke(() => handler(this, args));
        }

        private void Invoke(Action action)
        {
            try
            {
                if (host != null && !host.IsDisposed && host.IsHandleCreated && host.InvokeRequired)
                    host.BeginInvoke(action);
                else
                    action();
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "A recorder event handler failed.");
            }
        }

        #endregion

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            UnhookInput();
        }

        #region native

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct GUITHREADINFO
        {
            public int cbSize;
            public int flags;
            public IntPtr hwndActive;
            public IntPtr hwndFocus;
            public IntPtr hwndCapture;
            public IntPtr hwndMenuOwner;
            public IntPtr hwndMoveSize;
            public IntPtr hwndCaret;
            public RECT rcCaret;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(POINT point);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, uint flags);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool GetGUIThreadInfo(uint idThread, ref GUITHREADINFO info);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        #endregion
    }
}
