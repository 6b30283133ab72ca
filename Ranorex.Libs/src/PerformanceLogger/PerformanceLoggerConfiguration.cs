/*
 * Holds the process-wide performance logging settings, read once, lazily and thread-safely, on the
 * first access to Active. Reading tries an INI-style file in several places in turn: next to the
 * executing assembly, per-user application data, machine-wide application data, and then the
 * runtime assembly directory. The first file that exists and parses without throwing wins;
 * otherwise the defaults apply. Each line is trimmed and filtered for comments and sections, then
 * split into a key and a value that update a fresh instance. A trace writer is opened afterwards
 * if a trace path was given. With the defaults, Verbosity stays null, which the reporter treats as
 * reporting off.
 */
using System;
using System.IO;

namespace Ranorex.Libs.PerformanceLogger
{
    /// <summary>
    /// Configuration for logging of performance metrics.
    /// </summary>
    internal sealed class PerformanceLoggerConfiguration : ICollectorConfiguration
    {
        private const string ConfigFileName = "Ranorex-PerformanceLogger.ini";

        /// <summary>
        /// Because of isThreadSafe, concurrent first reads share one parsed instance, so the files
        /// are read at most once per process.
        /// </summary>
        private static readonly Lazy<PerformanceLoggerConfiguration> active = new Lazy<PerformanceLoggerConfiguration>(() => ReadCurrentConfiguration(), isThreadSafe: true);

        /// <summary>
        /// These defaults are used when no file is found, and they are the starting point for each
        /// parsed file, so keys missing from the file keep these values.
        /// </summary>
        private PerformanceLoggerConfiguration()
        {
            this.Verbosity = null;
            this.StoreUpdates = false;

            this.ReportTriggers = PerformanceLoggerReportTriggers.LastScopeExit | PerformanceLoggerReportTriggers.AppDomainExit;
            this.ReportFormat = PerformanceReportFormat.HumanReadableTable;
            this.ReportUseUiCulture = true;
            this.ReportPath = null;
            this.ReportNLog = true;
            this.ReportResetsLoggers = true;

            this.TraceTriggers = PerformanceLoggerTraceTriggers.ScopeExit;
            this.TracePath = null;
            this.TraceWriter = null;
            this.TraceNLog = false;
        }

        /// <summary>Configuration options defined globally for all threads.</summary>
        public static PerformanceLoggerConfiguration Active { get { return active.Value; } }

        /// <summary>
        /// Null means no verbosity was configured, and the reporter then writes no reports; values
        /// parsed from a file are never negative.
        /// </summary>
        public int? Verbosity { get; internal set; }

        public bool StoreUpdates { get; internal set; }

        public PerformanceLoggerReportTriggers ReportTriggers { get; internal set; }
        public PerformanceReportFormat ReportFormat { get; internal set; }
        public bool ReportUseUiCulture { get; internal set; }
        public string ReportPath { get; internal set; }
        public bool ReportNLog { get; internal set; }
        /// <summary>
        /// This is set from the file key report-resets-collectors, whose name differs from the
        /// property name.
        /// </summary>
        public bool ReportResetsLoggers { get; internal set; }

        public PerformanceLoggerTraceTriggers TraceTriggers { get; internal set; }
        public string TracePath { get; internal set; }
        /// <summary>
        /// Opened from TracePath after parsing. It stays null when no path is set or opening fails,
        /// and then no trace lines are written.
        /// </summary>
        public StreamWriter TraceWriter { get; internal set; }
        public bool TraceNLog { get; internal set; }

        /// <summary>Get a set up with the current configuration.</summary>
        internal static PerformanceLoggerConfiguration ReadCurrentConfiguration()
        {
            // Only ArgumentNullException is caught here, for example from a null path piece handed
            // to Path.Combine; FromConfigurationFile already swallows its own errors.
            try
            {
                // This is read before the chain, so a null directory skips the last candidate
                // instead of combining a null path.
                var ranorexRuntimeDir = RanorexEnvironment.GetRanorexAssemblyDir();
                // Look up next to the assembly containing the executing code.
                var allPossible = FromConfigurationFile(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), ConfigFileName))
                    // Look at user-facing per-user data.
                    ?? FromConfigurationFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ConfigFileName))
                    // Otherwise at user-facing per-machine data.
                    ?? FromConfigurationFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ConfigFileName))
                    // Otherwise we fall back to where Ranorex is supposed to be installed.
                    ?? ((ranorexRuntimeDir == null) ? null : FromConfigurationFile(Path.Combine(ranorexRuntimeDir, ConfigFileName)))
                    // Fallback is default: no logging anyway.
                    ?? new PerformanceLoggerConfiguration();

                // Done.
                return allPossible;
            }
            catch (ArgumentNullException)
            {
                // Ensure no curruption of the application abords due to performance logger configuration inability to access configuration file.
                return new PerformanceLoggerConfiguration();
            }
        }

        /// <summary>Read configuration from file.</summary>
        private static PerformanceLoggerConfiguration FromConfigurationFile(string path)
        {
            // A missing file returns null, so the ?? chain in the caller moves on to the next
            // location.
            if(!File.Exists(path))
            {
                return null;
            }

            // Any exception while reading or parsing discards the whole file and returns null. An
            // entry that throws, such as an unparsable trace-nlog value, therefore makes the next
            // location or the defaults apply.
            try
            {
                using (var file = new StreamReader(path))
                {
                    var next = new PerformanceLoggerConfiguration();

                    // It starts as false, so keys that come before any section header are
                    // accepted; each header then sets it for the lines that follow.
                    bool skipToNextSection = false;
                    while (!file.EndOfStream)
                    {
                        // Read new configuration entry and update.
                        string key;
                        string value;
                        if (NextEntry(file.ReadLine(), ref skipToNextSection, out key, out value))
                        {
                            UpdateConfiguration(next, key, value);
                        }
                    }

                    // This runs after all entries are read, so the last trace-path value in the
                    // file decides the writer.
                    UpdateTraceWriter(next);

                    return next;
                }
            }
            catch (Exception)
            {
            }

            // All cases of failures either yield to being unclear or mostly likely when log output want be wanted anyway.
            return null;
        }

        private static void UpdateTraceWriter(PerformanceLoggerConfiguration config)
        {
            // An empty or missing path leaves TraceWriter null, and a failure to open the file is
            // ignored, so tracing stays off in both cases.
            if (!string.IsNullOrEmpty(config.TracePath))
            {
                try
                {
                    config.TraceWriter = new StreamWriter(config.TracePath);
                }
                catch (Exception)
                {
                    // Don't trace...
                }
            }
        }

        private static bool NextEntry(string line, ref bool skipToNextSection, out string key, out string value)
        {
            key = null;
            value = null;

            // Clean-up field.
            line = line.Trim();
            // Blank or whitespace-only lines are skipped.
            if (line == string.Empty)
            {
                return false;
            }

            // Handle comments.
            if (line.StartsWith("#"))
            {
                return false;
            }

            // Track sections.
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                // The brackets are stripped, so "[Other]" yields "Other". Any section other than
                // the logger's own skips the entries that follow until the next header.
                string section = line.Substring(1, line.Length - 2);
                skipToNextSection = section != "Ranorex.PerformanceLogger";
                return false;
            }
            if (skipToNextSection)
            {
                return false;
            }

            // Split into {key},{value}.
            var fields = line.Split('=');
            // Exactly one '=' is required: "a=b=c" splits into three fields and is ignored, so a
            // value can't contain '='.
            if (fields.Length != 2)
            {
                return false;
            }

            // Conversion from string representation to internal flags is delegated.
            key = fields[0].Trim();
            // Keys are only trimmed, so matching in UpdateConfiguration is case-sensitive. Values
            // are trimmed and lose one enclosing pair of quotes.
            value = TrimField(fields[1]);
            return true;
        }

        /// <summary>
        /// Unknown keys match no case and are ignored. An invalid value for verbosity or for one of
        /// the TryParse boolean keys leaves the earlier setting as it was.
        /// </summary>
        private static void UpdateConfiguration(PerformanceLoggerConfiguration config, string key, string value)
        {
            bool boolean;
            bool valid = true;
            switch (key)
            {
                case "verbosity":
                    int verbosity;
                    // Negative numbers are rejected along with non-numbers, so "-1" keeps the
                    // earlier value.
                    if (int.TryParse(value, out verbosity) && verbosity >= 0)
                    {
                        config.Verbosity = verbosity;
                    }
                    else
                    {
                        valid = false;
                    }
                    break;
                case "store-updates":
                    if (bool.TryParse(value, out boolean))
                    {
                        config.StoreUpdates = boolean;
                    }
                    else
                    {
                        valid = false;
                    }
                    break;
                case "report-triggers":
                    // The value is a comma list, and each recognized token adds a flag. The result
                    // replaces the default, so "last-scope-exit" alone drops the appdomain-exit
                    // trigger, and a value with no known token gives None.
                    var triggers = value.Split(',');
                    var reportTriggers = PerformanceLoggerReportTriggers.None;
                    if(Array.FindIndex(triggers, x => TrimField(x) == "appdomain-exit") != -1)
                    {
                        reportTriggers |= PerformanceLoggerReportTriggers.AppDomainExit;
                    }
                    if(Array.FindIndex(triggers, x => TrimField(x) == "last-scope-exit") != -1)
                    {
                        reportTriggers |= PerformanceLoggerReportTriggers.LastScopeExit;
                    }
                    config.ReportTriggers = reportTriggers;
                    break;
                case "report-format":
                    // "csv, formatted-table" turns on both formats, while a list with neither
                    // gives None, and the reporter then writes nothing.
                    var formats = value.Split(',');
                    var reportFormat = PerformanceReportFormat.None;
                    if (Array.FindIndex(formats, x => TrimField(x) == "csv") != -1)
                    {
                        reportFormat |= PerformanceReportFormat.Csv;
                    }
                    if (Array.FindIndex(formats, x => TrimField(x) == "formatted-table") != -1)
                    {
                        reportFormat |= PerformanceReportFormat.HumanReadableTable;
                    }
                    config.ReportFormat = reportFormat;
                    break;
                case "report-use-ui-culture":
                    if (bool.TryParse(value, out boolean))
                    {
                        config.ReportUseUiCulture = boolean;
                    }
                    else
                    {
                        valid = false;
                    }
                    break;
                case "report-path":
                    // Environment variables such as %TEMP% are expanded. The reporter treats the
                    // result as a base name and adds a tick suffix to it.
                    config.ReportPath = Environment.ExpandEnvironmentVariables(value);
                    break;
                case "report-nlog":
                    if (bool.TryParse(value, out boolean))
                    {
                        config.ReportNLog = boolean;
                    }
                    else
                    {
                        valid = false;
                    }
                    break;
                case "report-resets-collectors":
                    if (bool.TryParse(value, out boolean))
                    {
                        config.ReportResetsLoggers = boolean;
                    }
                    else
                    {
                        valid = false;
                    }
                    break;
                case "trace-triggers":
                    // The value is compared exactly, without the trimming done for the trigger
                    // lists, and any other text turns tracing off.
                    config.TraceTriggers = value == "scope-exit" ? PerformanceLoggerTraceTriggers.ScopeExit : PerformanceLoggerTraceTriggers.None;
                    break;
                case "trace-path":
                    config.TracePath = Environment.ExpandEnvironmentVariables(value);
                    break;
                case "trace-nlog":
                    // bool.Parse throws on invalid text, and FromConfigurationFile catches that by
                    // dropping the whole file.
                    config.TraceNLog = bool.Parse(value);
                    break;
            }
        }

        private static string TrimField(string field)
        {
            var trimmed = field.Trim();
            // Quotes are removed only when the text starts and ends with one and has no other
            // quote inside, so "\"abc\"" becomes abc while "\"a\"b\"" stays as it is.
            if (trimmed.StartsWith("\"") && trimmed.EndsWith("\"") && trimmed.IndexOf('"', 1) == trimmed.Length - 1)
            {
                trimmed = trimmed.Trim('"');
            }
            return trimmed;
        }
    }
}
