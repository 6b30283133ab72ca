/*
 * Writes performance trace events as quoted CSV rows into four timestamped files in one output
 * directory: one each for repository searches, input actions and miscellaneous events, plus an
 * overall file that merges all three in arrival order. Initialize must run before any Trace* call,
 * because it creates the directory, picks the file names and writes the header rows; the trace
 * methods only append. Each Trace* method writes its detailed row and then calls TraceCombined,
 * which reads PerfTracing.PreviousInterval to add an "other" row for untraced gaps.
 * BackgroundQueue chains actions so queued work runs one after another on the thread pool.
 */
using System;
using System.IO;
using System.Linq;
using NLog;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex.Core.Tracing
{
    using DateTime = System.DateTime;
    using Path = System.IO.Path;
    /// <summary>
    /// Serializes actions: each queued action becomes a continuation of the previously queued task,
    /// so actions run in queue order and never overlap, even when several threads queue at once.
    /// </summary>
    internal class BackgroundQueue
    {
        private readonly object queueLock = new object();
        /// <summary>
        /// Starts as an already completed task so the first queued action can run at once.
        /// </summary>
        private System.Threading.Tasks.Task previousTask = System.Threading.Tasks.Task.FromResult(true);

        public System.Threading.Tasks.Task QueueTaskAsync(Action action)
        {
            lock (queueLock)
            {
                // TaskContinuationOptions.None runs the continuation whether the previous task
                // succeeded or faulted, so one failing action does not stop later ones.
                previousTask = previousTask.ContinueWith(
                    t => action(),
                    System.Threading.CancellationToken.None,
                    System.Threading.Tasks.TaskContinuationOptions.None,
                    System.Threading.Tasks.TaskScheduler.Default);
                return previousTask;
            }
        }
    }

    public sealed class CsvFileTraceWriter : ITraceWriter, IDisposable
    {
        private readonly string separator;
        private readonly string baseDir;

        private string repoTraceFileName;
        private string inputTraceFileName;
        private string miscTraceFileName;
        private string combinedTraceFileName;

        /// <summary>
        /// Gaps between consecutive traced intervals longer than this many milliseconds get their
        /// own "other" row in the overall file; being static, the value applies to every writer.
        /// </summary>
        public static int UnknownLogThresholdMs { get; set; } = 50;

        public CsvFileTraceWriter(string outputDir, string separator = null)
        {
            // A null output directory falls back to the process working directory as it is at
            // construction time, and a null separator falls back to a comma.
            baseDir = outputDir ?? Environment.CurrentDirectory;
            this.separator = separator ?? ",";
        }

        /// <summary>
        /// Needs Initialize to have run first, since until then repoTraceFileName is null and the
        /// append cannot target a file.
        /// </summary>
        public void TraceRepoEntry(IPerfInterval interval, string name, string id, string path, int timeout, int iters, int lastSearchTime, bool success)
        {
            // The same timestamp string goes into the detailed row and the overall row, so rows in
            // the two files can be matched.
            var ts = GetTs(interval.EventStart);
            File.AppendAllText(repoTraceFileName,
                FormatRow(
                    ts,
                    GetActivity(interval.RelatedActivity),
                    name, id, path, timeout, iters, lastSearchTime, interval.ElapsedMs, success));
            TraceCombined(ts, "repo", name, interval);
        }

        public void TraceInput(IPerfInterval interval, string device, string id, string name, string type, int repeats, int inputTime)
        {
            var ts = GetTs(interval.EventStart);
            File.AppendAllText(inputTraceFileName,
                FormatRow(
                    ts,
                    GetActivity(interval.RelatedActivity),
                    name, id, device, type, repeats, inputTime, interval.ElapsedMs));
            // The event type in the overall file gets an "input-" prefix, e.g. type "click"
            // becomes "input-click".
            TraceCombined(ts, "input-" + type, name, interval);
        }

        public void TraceMisc(IPerfInterval interval, string type, string extra)
        {
            var ts = GetTs(interval.EventStart);
            File.AppendAllText(miscTraceFileName,
                FormatRow(ts, GetActivity(interval.RelatedActivity), type, extra, interval.ElapsedMs));
            TraceCombined(ts, type, extra, interval);
        }

        public void Initialize()
        {
            // One timestamp with second resolution names all four files; calling Initialize twice
            // within the same second reuses the names, and WriteAllText then overwrites those
            // files.
            var now = $"{DateTime.Now:yyyyMMdd-HHmmss}";
            if (!Directory.Exists(baseDir))
                Directory.CreateDirectory(baseDir);

            repoTraceFileName = Path.Combine(baseDir, "PerfTracing_Repo_" + now + ".csv");
            // WriteAllText creates or truncates the file, so each file starts with only its header
            // row.
            File.WriteAllText(repoTraceFileName,
                FormatRow("TimeStamp", "Module", "RepoItem", "RepoItemId", "RepoItemPath", "EffectiveTimeout", "TimesSearched", "LastSearchTime", "TotalTime", "Found"));

            inputTraceFileName = Path.Combine(baseDir, "PerfTracing_Input_" + now + ".csv");
            File.WriteAllText(inputTraceFileName,
                FormatRow("TimeStamp", "Module", "RepoItem", "RepoItemId", "Device", "InputType", "RepeatCount", "NominalDuration", "TotalTime"));

            miscTraceFileName = Path.Combine(baseDir, "PerfTracing_Misc_" + now + ".csv");
            File.WriteAllText(miscTraceFileName,
                FormatRow("TimeStamp", "Module", "EventType", "Details", "TotalTime"));

            combinedTraceFileName = Path.Combine(baseDir, "PerfTracing_Overall_" + now + ".csv");
            File.WriteAllText(combinedTraceFileName,
                FormatRow("TimeStamp", "TestContainer", "Module", "EventType", "Details", "TotalTime"));
        }

        /// <summary>
        /// Container and module names come from the nearest matching activities found by walking up
        /// from the interval's activity; either is empty when no such ancestor exists.
        /// </summary>
        private void TraceCombined(string ts, string type, string extra, IPerfInterval interval)
        {
            var container = GetActivity<TestContainerActivity>(interval.RelatedActivity)?.ContainerName ?? string.Empty;
            var module = GetActivity<TestModuleActivity>(interval.RelatedActivity)?.TestModuleName ?? string.Empty;

            // PreviousInterval is the interval of the last write, set by PerfTracing after each
            // queued action, so the gap is measured between writes in queue order.
            var previousInterval = PerfTracing.PreviousInterval;
            if (previousInterval != null)
            {
                // Check if there's a time gap between the previous and the current interval
                var previousEnd = previousInterval.EventStart.AddMilliseconds(previousInterval.ElapsedMs);
                // Example: the previous interval starts at 10:00:00.000 and lasts 120 ms, so it
                // ends at .120; the current one starts at .200, giving an 80 ms gap, which is
                // above 50, so an "other" row stamped .120 with 80 ms is written first.
                // Overlapping intervals give a negative gap and never pass the threshold.
                var spaceBetween = interval.EventStart - previousEnd;

                if (spaceBetween.TotalMilliseconds > UnknownLogThresholdMs)
                {
                    File.AppendAllText(combinedTraceFileName,
                        FormatRow(GetTs(previousEnd), container, module, "other", "", (int)spaceBetween.TotalMilliseconds));
                }
            }

            File.AppendAllText(combinedTraceFileName,
                FormatRow(ts, container, module, type, extra, interval.ElapsedMs));
        }

        /// <summary>
        /// Every value is wrapped in double quotes, with inner quotes doubled and CR and LF removed
        /// so a row stays on one line; null becomes an empty quoted field. Example: a"b becomes
        /// "a""b". Rows end with CRLF.
        /// </summary>
        private string FormatRow(params object[] items)
        {
            var values = items.Select(x => '"' + (x ?? "").ToString().Replace("\"", "\"\"").Replace("\r", "").Replace("\n", "") + '"').ToArray();
            return string.Join(separator, values) + "\r\n";
        }

        private string GetTs(DateTimeOffset dt)
        {
            // Local time without an offset; the F specifiers drop trailing zeros of the fraction,
            // so the width of the seconds part varies.
            return $"{dt:yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFFFFF}";
        }

        /// <summary>
        /// The activity's PathName, or an empty string when there is no activity.
        /// </summary>
        private string GetActivity(Activity act) => act?.PathName ?? string.Empty;

        /// <summary>
        /// Returns the activity itself or its nearest ancestor of type T, checked upward through
        /// Parent, or null when the chain has none.
        /// </summary>
        private static T GetActivity<T>(Activity parent) where T : Activity
        {
            T result = null;
            while (parent != null)
            {
                if (parent is T match)
                {
                    result = match;
                    break;
                }
                parent = parent.Parent;
            }

            return result;
        }

        /// <summary>
        /// Nothing to release, because each write opens and closes its file.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
