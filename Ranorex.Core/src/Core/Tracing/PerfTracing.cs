/*
 * Holds a single trace writer, configured explicitly through SetupCsv or Setup, or lazily from
 * configuration on the first read of ActiveTracers. Each trace call is dropped unless its tracer
 * flag is enabled and no PerfTimerContext is active on the thread. Accepted calls copy the
 * interval into a StaticInterval and queue the write on a shared BackgroundQueue, so writes run
 * later, one at a time, in call order. Inside the queued action the writer is initialized once,
 * then the write and the update of PreviousInterval happen under a lock on the writer, which the
 * CSV writer's gap rows rely on. Failures in queued actions are logged, not rethrown.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core.Repository;
using NLog;
using Ranorex.Contracts.Core.Telemetry;

namespace Ranorex.Core.Tracing
{
    public static class PerfTracing
    {
        internal const string ActiveTracersKey = "perftracing.tracers";
        internal const string TraceDirectoryKey = "perftracing.directory";

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private static bool initialized = false;
        private static ITraceWriter writer = null;
        private static PerfTracers activeTracers = PerfTracers.None;
        private static BackgroundQueue bgQueue = new BackgroundQueue();

        /// <summary>
        /// Reading this property may load settings through SetupFromConfig when no writer was set
        /// up; every Trace* method reads it first.
        /// </summary>
        public static PerfTracers ActiveTracers
        {
            get
            {
                EnsureConfigured();
                return activeTracers;
            }
        }

        public static void SetupCsv(PerfTracers tracers, string baseDir = null, string csvSeparator = ",")
        {
            writer = new CsvFileTraceWriter(ExpandFolderPath(baseDir), csvSeparator);
            activeTracers = tracers;
            // Resetting the flag makes the next queued write call Initialize on the new writer.
            initialized = false;
        }

        public static void Setup(ITraceWriter customWriter, PerfTracers tracers)
        {
            writer = customWriter;
            activeTracers = tracers;
            initialized = false;
        }

        public static IPerfInterval PreviousInterval { get; private set; }

        public static void TraceRepoItem(IPerfInterval interval, RepoItemInfo item, Duration actualSearchTime, int iters, bool success)
        {
            if ((ActiveTracers & PerfTracers.Repository) == 0 || PerfTimerContext.IsActive)
                return;

            // An item named "Self" with a zero search timeout is traced as its parent folder
            // instead, with the folder's name, id and base path.
            if (item.SearchTimeout == Duration.Zero && item.Name == "Self")
            {
                TraceRepoFolder(interval, item.ParentFolder, actualSearchTime, iters, success);
                return;
            }

            // Item properties are read inside the queued action when it runs, not at the time of
            // this call.
            ExecuteSafeLater(interval, iv =>
                writer.TraceRepoEntry(
                    iv,
                    item.FullName,
                    ((IRepositoryEntry)item).Id.ToString("N"),
                    item.AbsolutePath.ToResolvedString(),
                    item.SearchTimeout.Milliseconds,
                    iters,
                    actualSearchTime.Milliseconds,
                    success));
        }

        public static void TraceRepoFolder(IPerfInterval interval, RepoGenBaseFolder folder, Duration actualSearchTime, int iters, bool success)
        {
            if ((ActiveTracers & PerfTracers.Repository) == 0 || PerfTimerContext.IsActive)
                return;

            ExecuteSafeLater(interval, iv =>
                writer.TraceRepoEntry(
                    iv,
                    folder.FullName,
                    ((IRepositoryEntry)folder).Id.ToString("N"),
                    folder.AbsoluteBasePath.ToResolvedString(),
                    folder.SearchTimeout.Milliseconds,
                    iters,
                    actualSearchTime.Milliseconds,
                    success));
        }

        public static void TraceMouseInput(IPerfInterval interval, IReportMetadata reportMetadata, string type, MouseButtons buttons, int repeats, Duration moveTime)
        {
            if ((ActiveTracers & PerfTracers.MouseInput) == 0 || PerfTimerContext.IsActive)
                return;

            ExecuteSafeLater(interval, iv =>
                {
                    // Id and name are filled only when the metadata is a RepoItemInfo; otherwise
                    // both columns stay empty.
                    ExtractMetaData(reportMetadata, out var repoEntryId, out var repoEntryName);
                    writer.TraceInput(
                    iv,
                    "mouse",
                    repoEntryId,
                    repoEntryName,
                    type,
                    repeats,
                    moveTime.Milliseconds);
                });
        }

        public static void TraceKeyboardInput(IPerfInterval interval, IReportMetadata reportMetadata, string type, Duration pressTime)
        {
            if ((ActiveTracers & PerfTracers.KeyboardInput) == 0 || PerfTimerContext.IsActive)
                return;

            ExecuteSafeLater(interval, iv =>
                {
                    ExtractMetaData(reportMetadata, out var repoEntryId, out var repoEntryName);
                    // Keyboard input is always recorded with a repeat count of 1.
                    writer.TraceInput(iv, "keyboard", repoEntryId, repoEntryName, type, 1, pressTime.Milliseconds);
                });
        }

        public static void TraceMisc(IPerfInterval interval, string type, string extra)
        {
            if ((ActiveTracers & PerfTracers.Misc) == 0 || PerfTimerContext.IsActive)
                return;

            ExecuteSafeLater(interval, iv => writer.TraceMisc(iv, type, extra));
        }

        private static void ExtractMetaData(IReportMetadata reportMetadata, out string repoEntryId, out string repoEntryName)
        {
            repoEntryId = string.Empty;
            repoEntryName = string.Empty;

            if (reportMetadata is RepoItemInfo repoItemInfo)
            {
                repoEntryId = ((IRepositoryEntry)repoItemInfo).Id.ToString("N");
                repoEntryName = repoItemInfo.FullName;
            }
        }

        /// <summary>
        /// Double-checked: the outer test skips the lock once initialized, and the inner test keeps
        /// two queued actions from both initializing. The flag is set before Initialize, so a
        /// throwing Initialize is not retried until the next Setup call resets the flag.
        /// </summary>
        private static void EnsureInit()
        {
            if (!initialized)
            {
                lock (writer)
                {
                    if (initialized)
                        return;

                    initialized = true;
                    writer.Initialize();
                }
            }
        }

        private static void EnsureConfigured()
        {
            // Settings are read only when no writer exists and no init happened, so an explicit
            // Setup call takes precedence over configuration.
            if (writer == null && !initialized)
                SetupFromConfig();
        }

        private static void ExecuteSafeLater(IPerfInterval interval, Action<IPerfInterval> a)
        {
            // Reads the field rather than the ActiveTracers property, so no configuration load
            // happens here; callers have already checked their flag.
            if (activeTracers == PerfTracers.None)
                return;

            // The copy fixes ElapsedMs at call time, since a live PerfInterval keeps counting
            // until stopped.
            var iv = StaticInterval.Copy(interval); // Need a static copy of the interval for the background task.
            // The returned task is not awaited, so the caller returns at once and the write
            // happens later.
            bgQueue.QueueTaskAsync(() =>
            {
                try
                {
                    EnsureInit();
                    lock (writer)
                    {
                        a(iv);
                        // Set after the write and inside the lock, so the next action's gap
                        // calculation sees this interval.
                        PreviousInterval = iv;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Failed to execute tracing action.");
                }
            });
        }

        private static void SetupFromConfig()
        {
            // The telemetry event and CSV setup happen only when at least one tracer is enabled;
            // otherwise the writer stays null, and the next ActiveTracers read tries the settings
            // again.
            var tracers = Configuration.Current.Get<PerfTracers>(ActiveTracersKey);
            if (tracers != PerfTracers.None)
            {
                RxTelemetry.Client.CoreEvents.Track(CoreEvent.RuntimeAnalyticTools);

                var dir = Configuration.Current.Get<string>(TraceDirectoryKey);
                SetupCsv(tracers, dir);
            }
        }

        /// <summary>
        /// Replaces %Name% tokens for each Environment.SpecialFolder name with that folder's path,
        /// e.g. "%MyDocuments%\Traces" becomes the documents path followed by "\Traces", then
        /// expands ordinary environment variables.
        /// </summary>
        private static string ExpandFolderPath(string folderPath)
        {
            // Null passes through so the writer falls back to the current directory.
            if (folderPath == null)
                return null;

            var names = Enum.GetNames(typeof(Environment.SpecialFolder));
            foreach (var name in names)
            {
                var token = '%' + name + '%';
                if (folderPath.IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    var type = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), name);
                    folderPath = folderPath.Replace(token, Environment.GetFolderPath(type));
                }
            }

            return Environment.ExpandEnvironmentVariables(folderPath);
        }
    }
}
