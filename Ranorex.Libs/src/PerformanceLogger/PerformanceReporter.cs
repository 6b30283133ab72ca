/*
 * Decides when and where performance reports for all thread loggers are written. It hooks app
 * domain unload, WinForms application exit and the loggers' all-collectors-popped event. A
 * background thread waits for a quiet period after the last pop before writing. WriteReport
 * renders CSV and/or table text into memory while holding every logger's lock, and can reset the
 * collectors in the same step. It then releases the locks and writes files with a tick suffix.
 * Registered stats writers add an extra section to each rendered report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Ranorex.Libs.PerformanceLogger
{
    internal sealed class PerformanceReporter
    {
        // Internal book keeping.
        private readonly object syncRoot;
        private readonly PerformanceLoggerConfiguration configuration;
        private readonly List<Action<TextWriter>> statsWriters;
        /// <summary>
        /// A background thread, so it doesn't keep the process alive at exit.
        /// </summary>
        private readonly Thread watcher;

        // Idle fallback: time of last pop of last collector.
        private DateTimeOffset? lastCollectorPop;
        
        public PerformanceReporter(PerformanceLoggerConfiguration configuration)
        {
            this.syncRoot = new object();
            this.configuration = configuration;
            this.statsWriters = new List<Action<TextWriter>>();
            
            AppDomain.CurrentDomain.DomainUnload += this.OnAppDomainExit;
            Application.ApplicationExit += this.OnWinFormsAppExit;
            PerformanceLogger.AllCollectorsPopped += this.OnAllCollectorsPopped;

            // The lock is taken before the thread starts, so the watcher's own lock waits until
            // Monitor.Wait below releases it. The watcher's pulse then ends this wait, or it ends
            // after 5 seconds.
            lock (this.syncRoot)
            {
                // Set up idle watcher.
                this.watcher = new Thread(WaitForIdleAndWriteReports);
                this.watcher.IsBackground = true;
                this.watcher.Name = "Ranorex.BackgroundReportWriter";
                this.watcher.Start();
                // Wait for watcher to continue setting things up. Any report writing will be synchronized with us.
                Monitor.Wait(this.syncRoot, 5000);   // allow for at most 5 seconds
            }
        }

        /// <param name="trigger">Label to associate with report: describe the reason for (over)writing.</param>
        public bool WriteReport(string trigger, bool resetAfterWrite)
        {
            // Chech for if logging is requested at all.
            if (this.configuration.Verbosity == null)
            {
                // Returning false leaves the watcher's pending pop time set, so the watcher tries
                // again on its next wake.
                return false;
            }

            // Gather any information on how we create and store the log.
            StringWriter csv = null;
            StringWriter hrt = null;
            var culture = this.configuration.ReportUseUiCulture ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
            // Buffers are created only when there is a destination (the NLog flag or a report
            // path) and the matching format flag is set. A ReportFormat of None therefore returns
            // false just below.
            if (this.configuration.ReportNLog || !string.IsNullOrEmpty(this.configuration.ReportPath))
            {
            	
                if ((this.configuration.ReportFormat & PerformanceReportFormat.Csv) == PerformanceReportFormat.Csv)
                {
                    csv = new StringWriter(culture);
                }
                if ((this.configuration.ReportFormat & PerformanceReportFormat.HumanReadableTable) == PerformanceReportFormat.HumanReadableTable)
                {
                    hrt = new StringWriter(culture);
                }
            }
            if (csv == null && hrt == null)
            {
                return false;
            }


            // Lock all loggers to make sure we have a consistent state.
            var allLoggers = PerformanceLogger.AllInstances;
            try
            {
                foreach (var logger in allLoggers)
                {
                    Monitor.Enter(logger.SyncRoot);
                }

                bool hasData = false;
                foreach (var l in allLoggers)
                {
                    if (l.HasData)
                    {
                        hasData = true;
                        break;
                    }
                }
                if (!hasData)
                {
                    // Returning inside try still runs finally, so the locks are released.
                    return false;
                }

                // A reset is allowed only when every logger is back at its root. If any scope is
                // still open, no report is written and false is returned.
                if (resetAfterWrite)
                {
                    foreach (var l in allLoggers)
                    {
                        if (l.Root != l.Current)
                        {
                            return false;
                        }
                    }
                }

                var metadata = new[] { new KeyValuePair<string, string>("trigger", trigger) };
                if (csv != null)
                {
                    PerformanceReportWriter.WriteCsv(allLoggers, metadata, culture, csv);
                    
                    // Stats writers run after the main report, while all logger locks are still
                    // held.
                    if (statsWriters.Count > 0) 
                    {
                        // Additional stats
                        csv.WriteLine();
                        
                        csv.WriteLine("Additional Stats");
                        
                        csv.WriteLine();
                        
                        foreach(var writer in statsWriters)
                            writer(csv);
                    }
                }
                if (hrt != null)
                {
                    PerformanceReportWriter.WriteHrt(allLoggers, metadata, culture, hrt);

                     if (statsWriters.Count > 0) 
                    {
                        // Additional stats
                        hrt.WriteLine();
                        
                        hrt.WriteLine("Additional Stats");
                        hrt.WriteLine("================");
                        
                        hrt.WriteLine();

                        foreach(var writer in statsWriters)
                            writer(hrt);
                    }

                }

                // The reset happens in the same locked section as rendering, so no update can land
                // between writing and clearing.
                if (resetAfterWrite)
                {
                    foreach (var l in allLoggers)
                    {
                        l.ResetCollectors();
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Exceptions from rendering or resetting are swallowed by the empty catch above,
                // and the method goes on to file output with whatever text was buffered.
                foreach (var l in allLoggers)
                {
                    Monitor.Exit(l.SyncRoot);
                }
            }
            

            // All locks are released: Finish the work.

            // Render the reports.
            try
            {
                // The text is taken from the buffers after the locks are released, so file I/O
                // doesn't hold up other threads' loggers.
                var csvText = (csv == null) ? null : csv.ToString();
                var hrtText = (hrt == null) ? null : hrt.ToString();

                if (this.configuration.ReportPath != null)
                {
                    // ReportPath works as a base: its directory and name are kept and its
                    // extension is replaced. For example, logs\perf.log becomes
                    // logs\perf-<ticks>.csv and logs\perf-<ticks>.txt.
                    var baseName = this.configuration.ReportPath;
                    var dir = System.IO.Path.GetDirectoryName(baseName);
                    var name = System.IO.Path.GetFileNameWithoutExtension(baseName);

                    // Tries up to 5000 times with the current UTC tick count until neither the
                    // .csv nor the .txt name exists; if every try collides, the last name is used
                    // anyway.
                    int tries = 5000;

                    while (tries-- > 0)
                    {
                        baseName = System.IO.Path.Combine(dir, name + "-" + System.DateTime.UtcNow.Ticks + ".csv");

                        if (! File.Exists(baseName) && ! File.Exists(System.IO.Path.ChangeExtension(baseName, ".txt")))
                            break;
                    }
                    
                    if (csvText != null)
                    {
                        System.IO.File.WriteAllText(baseName, csvText);
                    }

                    if (hrtText != null)
                    {
                        System.IO.File.WriteAllText(System.IO.Path.ChangeExtension(baseName, ".txt"), hrtText);
                    }
                }
            }
            catch
            {
                // Best effort attempt.
            }
            // True means a report was rendered, even if no report path was set or writing the
            // files failed.
            return true;
        }

        public void TraceUpdate(ICollector<PerformanceData> collector, double seconds)
        {
            if (this.configuration.TraceWriter != null)
            {
                // The seconds use exponent format, so 0.123456 prints as 1.234560e-001 with the
                // culture's decimal separator.
                this.configuration.TraceWriter.WriteLine("{0} {1} ({2}): elapsed: {3:e} s", DateTimeOffset.Now, collector.Name, collector.Bucket, seconds);
            }
        }

        internal void RegisterStatsWriter(Action<TextWriter> writer)
        {
            if(writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            lock(syncRoot)
            {
                statsWriters.Add(writer);
            }
        }
        
        private void OnAppDomainExit(object sender, EventArgs e)
        {
            // Both exit hooks check the AppDomainExit flag and differ only in the trigger label.
            if ((this.configuration.ReportTriggers & PerformanceLoggerReportTriggers.AppDomainExit) != 0)
            {
                WriteReport("appdomain-exit", this.configuration.ReportResetsLoggers);
            }
        }

        private void OnWinFormsAppExit(object sender, EventArgs e)
        {
            if ((this.configuration.ReportTriggers & PerformanceLoggerReportTriggers.AppDomainExit) != 0)
            {
                WriteReport("winforms-app-exit", this.configuration.ReportResetsLoggers);
            }
        }

        private void OnAllCollectorsPopped(object sender, System.EventArgs e)
        {
            // This only records the time and wakes the watcher; the write itself waits for the
            // quiet period.
            if ((this.configuration.ReportTriggers & PerformanceLoggerReportTriggers.LastScopeExit) != 0)
            {
                lock (this.syncRoot)
                {
                    this.lastCollectorPop = DateTimeOffset.UtcNow;
                    
                    // Wake thread watcher.
                    Monitor.PulseAll(syncRoot);
                }
            }
        }


        /// <summary>
        /// Holds syncRoot for its whole life except while inside Monitor.Wait, so pops, stats
        /// registration and the constructor get the lock only while it waits.
        /// </summary>
        private void WaitForIdleAndWriteReports()
        {
            lock(syncRoot)
            {
                // Wake awaiting constructor.
                Monitor.PulseAll(syncRoot);
                
                while(true) {
                                        
                     // Set timeout to 10 s; wake sooner when told.
                     //
                     // Note the 10 s in combination with report resetting: one too frequent of an idle watcher may require a higher resolution than seconds.
                     // Also: note the potential misbehavior if cooldown is longer than logging frequency. 
                     Monitor.Wait(syncRoot, 10000);
                    
                     // Check for cooldown op reports: i.e. reduce # of report rewrites to avoid IO overheads.
                     if (this.lastCollectorPop.HasValue && (DateTimeOffset.UtcNow - this.lastCollectorPop.Value).TotalMilliseconds > 10000)
                     {
                           // The pending pop is cleared only on success; a false result keeps it,
                           // so the write is retried on every wake.
                           if (WriteReport("all-collectors-closed", this.configuration.ReportResetsLoggers))
                           {
                              // Reset
                              this.lastCollectorPop = null;
                           }
                     }
                }
            }
        }
    }
}
