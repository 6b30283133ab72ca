using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Ranorex.Core.Repository;
using Duration = Ranorex.Duration;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Represents a stack of report activities.
    /// </summary>
    public sealed class ActivityStack : IActivityStack, IDisposable
    {
        /// <summary>
        /// Raised after an activity has begun executing.
        /// </summary>
        public event EventHandler BeginActivity;

        /// <summary>
        /// Raised while waiting for an activity to end.
        /// </summary>
        public event EventHandler UpdateActivity;

        /// <summary>
        /// Raised after an activity has concluded executing.
        /// </summary>
        public event EventHandler EndActivity;

        /// <summary>
        /// Raised after an activity has concluded executing,
        /// after the EndActivity handlers.
        /// </summary>
        public event EventHandler AfterEndActivity;


        /// <summary>
        /// Raised if ActivityStack was paused
        /// </summary>
        public event EventHandler Paused;

        /// <summary>
        /// Raised if ActivityStack was resumed
        /// </summary>
        public event EventHandler Resumed;


        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds one stack per managed thread id, created on first access. Nothing in this class
        /// removes an entry.
        /// </summary>
        private static readonly Dictionary<int, ActivityStack> stackMap =
            new Dictionary<int, ActivityStack>();

        private Activity currentActivity;
        private RootActivity rootActivity;
        private bool pauseRequested;
        private bool paused;
        private readonly AutoResetEvent pauseEvent = new AutoResetEvent(false);

        /// <summary>
        /// Shared by all stacks, so Clear on any thread empties it for every thread.
        /// </summary>
        private static readonly StringInternTable stringTable = new StringInternTable();

        /// <summary>
        /// Every stack starts with a begun default root as its current activity.
        /// </summary>
        private ActivityStack()
        {
            ClearInternal();
        }

        /// <summary>
        /// Returns the activity stack of the current thread.
        /// </summary>
        public static ActivityStack Instance
        {
            get { return GetInstance(Thread.CurrentThread); }
        }

        /// <summary>
        /// Returns the current activity on the active activity stack.
        /// </summary>
        public static Activity Current
        {
            get { return Instance.CurrentActivity; }
        }

        /// <summary>
        /// Returns true if the activity stack is paused,
        /// meaning that the user-code thread is blocked.
        /// </summary>
        public bool IsPaused
        {
            get { return paused; }
        }

        public Activity RootActivity
        {
            get { return rootActivity; }
        }

        public Activity CurrentActivity
        {
            get { return currentActivity; }
        }

        IActivity IActivityStack.Current
        {
            get { return CurrentActivity; }
        }

        internal static StringInternTable StringTable
        {
            get { return stringTable; }
        }

        internal RootActivity RootActivityInternal
        {
            get { return rootActivity; }
        }

        /// <summary>
        /// Clears the string table and initializes a new root activity.
        /// </summary>
        public static void Clear()
        {
            Instance.ClearInternal();
        }

        /// <summary>
        /// Returns the activity stack of the specified thread. If no stack
        /// exists, a new stack is created.
        /// </summary>
        /// <param name="thread">The associated thread of the activity stack</param>
        /// <returns>Returns the activity stack of the specified thread.</returns>
        public static ActivityStack GetInstance(Thread thread)
        {
            var threadId = thread.ManagedThreadId;
            ActivityStack stack;

            // Lookup and creation happen under one lock, so concurrent callers for the same thread
            // get the same stack.
            lock (stackMap)
            {
                if (!stackMap.TryGetValue(threadId, out stack))
                {
                    stack = new ActivityStack();
                    stackMap[threadId] = stack;
                }
            }

            return stack;
        }

        /// <summary>
        /// Begins a new activity. The given activity becomes the
        /// current activity on the active activity stack.
        /// </summary>
        /// <param name="activity">The new activity.</param>
        public static void Begin(Activity activity)
        {
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));

            var stack = Instance;
            // Beginning the root again would add it as a child of its own descendant and form a
            // cycle.
            if (activity == stack.rootActivity)
                throw new ArgumentException("The passed activity must not be the root activity.");
            var current = stack.currentActivity;
            // Adding the current activity as its own child would form a cycle.
            if (activity == current)
                throw new ArgumentException("The passed activity is already the current activity.");
            // With no current activity, the new one starts without a parent.
            if (current != null)
            {
                current.Children.Add(activity);
                activity.Parent = current;
            }

            // The current activity switches before Begin and the handlers run, so handlers see the
            // new activity as Current.
            stack.currentActivity = activity;
            activity.Begin();
            stack.OnBeginActivity(activity);

            // A pause takes effect only at Begin, End or Update, and blocks the thread that owns
            // this stack.
            BlockOnPauseRequest(activity, stack);
        }

        private static void BlockOnPauseRequest(Activity activity, ActivityStack instance)
        {
            if (instance.pauseRequested)
            {
                // The flag is cleared before blocking, so one request pauses once. Paused handlers
                // run on the thread that is about to block.
                instance.pauseRequested = false;
                instance.OnPaused(activity);
                try
                {
                    // paused is true only during the wait. The finally block resets it even if the
                    // wait throws.
                    instance.paused = true;
                    instance.pauseEvent.WaitOne();
                }
                finally
                {
                    instance.paused = false;
                }

                instance.OnResumed(activity);
            }
        }

        /// <summary>
        /// Ends the current activity.
        /// </summary>
        /// <param name="result">The test result of this activity.</param>
        public static void End(ActivityStatus result)
        {
            var stack = Instance;
            var current = stack.currentActivity;
            // Pops first, so the parent is Current while End and the EndActivity handlers run.
            stack.currentActivity = current.Parent;
            current.End(result);
            stack.OnEndActivity(current);

            BlockOnPauseRequest(current, stack);
        }

        /// <summary>
        /// Updates the duration of the current activity without ending it.
        /// Use this if an activity is likely to take much longer than
        /// previous activity.
        /// </summary>
        public static void Update()
        {
            Instance.UpdateCurrent();
        }

        /// <summary>
        /// Updates the duration of the current activity without ending it.
        /// Use this if an activity is likely to take much longer than
        /// previous activity.
        /// </summary>
        public void UpdateCurrent()
        {
            OnUpdateActivity(CurrentActivity);
            BlockOnPauseRequest(CurrentActivity, this);
        }

        /// <summary>
        /// Requests the activity stack be paused. The currently active
        /// activity will call its event handlers once. Once all registered handlers
        /// have been called, control will be halted until `Resume()` is called.
        /// </summary>
        public void RequestPause()
        {
            // This only sets a flag. The stack's own thread stops at its next Begin, End or
            // Update.
            pauseRequested = true;
        }

        /// <summary>
        /// Resumes a paused activity stack.
        /// </summary>
        public void Resume()
        {
            pauseRequested = false;
            // AutoResetEvent: with no waiter the signal stays set, and the next pause passes
            // without blocking.
            pauseEvent.Set();
        }

        /// <summary>
        /// Recursively visit all items
        /// </summary>
        public void VisitAll(ActivityVisitorDelegate callback)
        {
            VisitInternal(RootActivity, callback);
        }

        /// <summary>
        /// Updates all activity stacks
        /// </summary>
        internal static void UpdateAll()
        {
            ActivityStack[] stacks;
            // Takes a snapshot under the lock so handlers run without holding it. Stacks added
            // meanwhile are skipped.
            lock (stackMap)
            {
                stacks = new ActivityStack[stackMap.Count];
                stackMap.Values.CopyTo(stacks, 0);
            }

            foreach (var stack in stacks)
            {
                // Runs on the calling thread. A pending pause request on any stack blocks this
                // caller.
                stack.UpdateCurrent();
            }
        }

        /// <summary>
        /// Depth-first, parent before children. Returns false, ending the whole walk, as soon as
        /// the callback returns false. Children that are not Activity are skipped.
        /// </summary>
        internal static bool VisitInternal(Activity current, ActivityVisitorDelegate callback)
        {
            if (!callback(current))
                return false;
            foreach (var child in current.Children)
            {
                var activity = child as Activity;
                if (activity != null && !VisitInternal(activity, callback))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tries to return first stack frame that stems from code in
        /// user assembly.
        /// If null is returned then no well
        /// defined code frame could be identified
        /// </summary>
        internal static StackFrame CaptureUserStackFrame()
        {
            // true captures file and line information for the frames.
            StackTrace stack = new StackTrace(true);
            // Starts at 1 to skip this method's own frame.
            for (int i = 1; i < stack.FrameCount; ++i)
            {
                StackFrame frame = stack.GetFrame(i);
                if (frame != null)
                {
                    MethodBase method;
                    if ((method = frame.GetMethod()) != null)
                    {
                        Type type = method.DeclaringType;
                        // The first frame is chosen whose type is neither repository-generated nor
                        // from this assembly or a "Ranorex."-prefixed one.
                        if (type != null
                            && !typeof(RepoGenBaseFolder).IsAssignableFrom(type) && !typeof(RepoItemInfo).IsAssignableFrom(type)
                            && type.Assembly.FullName != typeof(ActivityStack).Assembly.FullName
                            && !type.Assembly.FullName.StartsWith("Ranorex."))
                            return frame;

                        // Reaching the TestSuiteRunner means no user frame lies between it and the
                        // caller, so the search stops.
                        if (type == typeof(Testing.TestSuiteRunner))
                            return null;
                    }
                }
            }

            return null;
        }

        internal static void AddCodeMetaInfo(IDictionary<string, string> metaInfos)
        {
            // An existing codefile entry is kept as is and no stack walk is done.
            if (metaInfos.ContainsKey("codefile"))
            {
                return;
            }

            var captured = CaptureUserStackFrame();
            if (captured != null)
            {
                var fname = captured.GetFileName();
                if (fname != null)
                {
                    // Paths containing ".tmp." are skipped unless the root has a standalone module
                    // name. Paths containing ".0." are always skipped. Both checks use the
                    // lowercase path.
                    if (!fname.ToLowerInvariant().Contains(".tmp.") || Instance.RootActivityInternal.StandaloneModuleName != null)
                    {
                        if (!fname.ToLowerInvariant().Contains(".0."))
                        {
                            // Interned because the same file name repeats across many report
                            // entries.
                            metaInfos["codefile"] = string.Intern(fname);
                            metaInfos["codeline"] = captured.GetFileLineNumber().ToString();
                        }
                    }
                }
            }
        }

        internal void ClearInternal()
        {
            stringTable.Clear();
            rootActivity = Ranorex.Core.Reporting.RootActivity.NewDefaultRoot();
            // The root is begun and made current, so after a clear every Begin gets a parent.
            rootActivity.Begin();
            currentActivity = rootActivity;
        }

        private void OnBeginActivity(Activity activity)
        {
            try
            {
                // Handler exceptions are logged, not rethrown. The handlers after the throwing one
                // are not called.
                if (BeginActivity != null)
                    BeginActivity(activity, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Exception in BeginActivity handler. " + ex);
            }
        }

        private void OnEndActivity(Activity activity)
        {
            try
            {
                // If an EndActivity handler throws, AfterEndActivity is skipped for that activity.
                EndActivity?.Invoke(activity, EventArgs.Empty);
                AfterEndActivity?.Invoke(activity, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Exception in EndActivity handler. " + ex);
            }
        }

        private void OnUpdateActivity(Activity activity)
        {
            try
            {
                if (UpdateActivity != null)
                    UpdateActivity(activity, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Exception in UpdateActivity handler. " + ex);
            }
        }

        private void OnPaused(Activity activity)
        {
            try
            {
                if (Paused != null)
                    Paused(activity, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Exception in Paused handler. " + ex);
            }
        }

        private void OnResumed(Activity activity)
        {
            try
            {
                if (Resumed != null)
                    Resumed(activity, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Exception in Resumed handler. " + ex);
            }
        }

        public void Dispose()
        {
            pauseEvent.Close();
        }
    }
}
