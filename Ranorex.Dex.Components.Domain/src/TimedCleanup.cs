using Ranorex.Common.Extensions;
using Ranorex.Common.Time;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ranorex.Dex.Components.Domain {
    /// <summary>
    /// A helper that regularly cleans up files based on creation/access times.
    /// 
    /// MinTime is set to 30seconds as the minimum cleanup interval.
    /// Currently no file-patterns are supported, all files in the location
    /// will be subject to cleanup checks. 
    /// </summary>
    internal class TimedCleanup : IDisposable {
        /// <summary>
        /// Sets both the polling interval of the timer and the lowest allowed retention time.
        /// </summary>
        static readonly TimeSpan MinTime = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The next time we will check for files to be cleaned up.
        /// </summary>
        internal DateTime NextCleanupTime { get; private set;} = DateTime.MinValue;

        readonly ITimer timer;
        readonly TimeSpan generalCleanupTime;
        readonly AbsoluteDirPath location;

        /// <summary>
        /// Allow setting cleanup intervals for specific file types.
        /// </summary>
        readonly Dictionary<FileExtension, TimeSpan> timePerExtension = new Dictionary<FileExtension, TimeSpan>();
        
        /// <summary>
        /// Create a timed cleanup instance that will clean files from the specified
        /// location every generalCleanupTime+ unless a more specific file-type cleanup time
        /// was registered.
        /// </summary>
        /// <param name="location">The location to cleanup.</param>
        public TimedCleanup(
            AbsoluteDirPath location,
            TimeSpan generalCleanupTime,
            Func<TimeSpan, ITimer> createTimer)
        {
            // Any shorter interval is raised to 30 s, so files always live at least that long.
            this.generalCleanupTime = generalCleanupTime.LimitToMin(MinTime);
            this.location = location;
         
            // The timer always polls every MinTime; actual scans are held back by NextCleanupTime.
            timer = createTimer(MinTime);
            timer.AutoReset = true;
            timer.Elapsed += this.HandleTimerElapsed;
        }

        /// <summary>
        /// Start the regular (minimum of) cleanups.
        /// </summary>
        public void Start() => timer.Start();
       
        public void AddCleanupTask(FileExtension ext, TimeSpan time)
            => timePerExtension[ext] = time.LimitToMin(MinTime);

        void HandleTimerElapsed(object sender, EventArgs e) {
            CleanUpFiles();
        }
        
        private void CleanUpFiles() {
            try {
                var now = BaseServices.TimeProvider.UtcNow;
                // Skips polls that come before the scheduled time, so most ticks do no file I/O.
                if (NextCleanupTime > now) 
                    return;
                
                // Takes the shortest configured retention; with a general time of 10 min and a
                // .log time of 2 min the result is 2 min.
                var nextTime = timePerExtension.Values.ToList().Union(generalCleanupTime.ToEnumerable()).Min();
                var earliestCreation = now;
                var io = BaseServices.FileSystem;

                foreach (var f in io.Directory.GetFiles(location, Pattern.MatchAny, SearchOption.TopDirectoryOnly)) {
                    try {

                        var creationTime = io.File.GetCreationTimeUtc(f);
                        // Tracks the oldest creation time of files that are still there, so the
                        // next scan is timed from when that file can first expire.
                        earliestCreation = earliestCreation < creationTime ? earliestCreation : creationTime;
                        var age = now - creationTime;
                        // A retention set for the extension overrides the general one; other files
                        // use the general time.
                        var max = timePerExtension.ContainsKey(f.File.Extension) ? timePerExtension[f.File.Extension] : generalCleanupTime;

                        RanorexLog.BackgroundTasks.TraceOperation($"{nameof(TimedCleanup)}(file = {f}, age = {age}, max = {max})");
                        if (age >= max) {
                            RanorexLog.BackgroundTasks.Started("Delete(" + f.Value+")");
                            io.DeleteFileIfExists(f);
                        }   
                    
                    } catch (Exception x) {
                        RanorexLog.BackgroundTasks.Failed(x, "CleanUpFiles(" + f.Value + ")");
                    }
                }

                // Example: oldest file created at 12:00 with a shortest retention of 2 min gives a
                // next scan at 12:02. If there are no files this is now plus the retention, so new
                // files can wait up to about twice that.
                this.NextCleanupTime = earliestCreation + nextTime.LimitToMin(MinTime);
            } catch (Exception ex) {
                RanorexLog.BackgroundTasks.Failed(ex, nameof(TimedCleanup));
            }
        }

        public void Dispose() {
            timer.Stop();
            ((IDisposable)timer).Dispose();
        }
    }    
}
