using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Libs;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Targets.Wrappers;

namespace Ranorex.Core
{
    public static class LoggerFactory
    {
        /// <summary>
        /// Ordered from lowest to highest with Off last. LevelFromRule and SetRuleFromLevel rely on
        /// this order.
        /// </summary>
        internal static readonly LogLevel[] AllLevels = new[] {LogLevel.Trace, LogLevel.Debug, LogLevel.Info, LogLevel.Warn, LogLevel.Error, LogLevel.Fatal, LogLevel.Off};
        static readonly string LogFromEverywhere = "*";
        static readonly string RanorexPrimeLogFileTarget = "ranorex-logfile";
        static readonly object syncRoot = new object();
        static bool isInitialized = false;
        /// <summary>
        /// 1024 * 1024 bytes.
        /// </summary>
        const int Megabyte = 1048576;

        public static LogLevel GetCurrentLevel()
        {
            var r = GetRanorexFileRule();
            // Off is returned when no Ranorex file rule exists.
            return LevelFromRule(r) ?? LogLevel.Off;
        }

        public static void SetFileLogLevel(LogLevel value)
        {
            var r = GetRanorexFileRule();
            // Has no effect when there is no Ranorex file rule.
            SetRuleFromLevel(r, value);
        }

        /// <summary>
        /// Gets a logger for the current class from the NLog framework.
        /// Logging in Ranorex uses NLog (http://nlog-project.org/) for size-limited logging.
        ///
        /// The logger's name will be the full name of the declaring class.
        /// </summary>
        /// <returns>A logger for the declaring class.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger Get()
        {
            // Skips this frame and the frame of Get(string, int), so the stack frame read is the
            // one that called Get(). NoInlining keeps both frames on the stack so the count stays
            // right.
            return Get(null, 2);
        }

        /// <summary>
        ///  Gets a logger for the current class from the NLog framework.
        /// The logger's name will be the full name of the declaring class, or a
        /// name prefixed with the actual component name: {componentName}-{className}
        /// </summary>
        /// <param name="componentName">
        /// Name of the Ranorex component (may be left null or empty) which creates this logger.
        /// In case no specific logger configuration is required it can be left empty.
        /// </param>
        /// <returns>A logger for the declaring class.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Logger Get(string componentName, int skipFrames = 1)
        {
            Type classType = null;
            try {
                classType = new StackFrame(skipFrames).GetMethod().DeclaringType;
                if (classType == null) {
                    throw new NullReferenceException("type");
                }

                // Only null leaves out the prefix. E.g. "Player" and class A.B give "Player-A.B",
                // and "" gives "-A.B".
                var loggerName = (componentName == null ? "" : componentName + "-") + classType.FullName;
                return LogManager.GetLogger(loggerName);
            }
            catch (Exception e) {
                Trace.WriteLine("Failed to create class logger for class '" + classType + "'. " + e);
                // Callers never get null. On failure, log calls are dropped silently.
                return new LogFactory().CreateNullLogger();    
            }
        }
        
        internal static void EnsureRanorexLogFileTargetConfigured(LoggerFactory.Options? options)
        {
            lock (syncRoot) {
                // The flag is set before configuring, so a failed attempt is not retried and
                // options passed in later calls are ignored.
                if (isInitialized) return;
                isInitialized = true;
                try {
                    // A Ranorex file rule that is already configured is left as it is.
                    if (GetRanorexFileRule() == null) {
                        var lvlConfig = LogManager.Configuration ?? new LoggingConfiguration();
                        // also, we set the Ranorex-File-Target to all events
                        AddRanorexFileTarget(lvlConfig, null, LogFromEverywhere, options);
                        LogManager.Configuration = lvlConfig;
                        // Loggers that were already handed out pick up the new rules.
                        LogManager.ReconfigExistingLoggers();
                    }
                }
                catch (Exception e) {
                    // in case of any issue while configuring NLog, we don't care
                    Trace.WriteLine($"Ranorex LoggerFactory NLog Config issue: {e}");
                }
            }
        }

        /// <summary>
        /// The rule matches loggers named "{componentName}-*", which are the names
        /// Get(componentName) produces. Returns false instead of throwing when configuration fails.
        /// </summary>
        internal static bool ActivateNewRanorexFileTarget(string componentName)
        {
            componentName.CheckNotEmpty ("componentName");
            lock (syncRoot) {
                try {
                    var lvlConfig = LogManager.Configuration ?? new LoggingConfiguration();
                    // Create the Ranorex-File-Target which redirects to all NLog loggers,
                    // which are having names starting with the component name
                    AddRanorexFileTarget(lvlConfig, componentName, componentName + "-*", null);
                    LogManager.Configuration = lvlConfig;
                    LogManager.ReconfigExistingLoggers();
                    return true;
                }
                catch (Exception e) {
                    // in case of any issue while configuring NLog, we don't care
                    Trace.WriteLine($"Ranorex LoggerFactory NLog Config issue: {e}");
                    return false;
                }
            }
        }

        internal static LoggingRule GetRanorexFileRule()
        {
            var c = LogManager.Configuration;
            if (c == null) return null;
            var rules = c.LoggingRules;
            if (rules == null) return null;
            // Only a target named exactly "ranorex-logfile" matches. Component targets are named
            // "ranorex-logfile-{name}", so they are never returned here.
            return rules.FirstOrDefault(x => GetRanorexFileTargetOrDefault(x) != null);
        }

        /// <summary>
        /// Get the actual log level from the given rule. This will be the minimum log level
        /// the rule will log at. Otherwise Off is returned.
        /// </summary>
        internal static LogLevel LevelFromRule(LoggingRule r)
        {
            if (r == null) return null;

            // Returns the first enabled level in ascending order, which is the minimum. E.g. with
            // Info to Fatal enabled it returns Info. With none enabled it returns Off.
            return AllLevels.SkipValue(LogLevel.Off)
                .FirstOrDefault(revLvl => r.IsLoggingEnabledForLevel(revLvl)) ?? LogLevel.Off;
        }

        internal static bool SetRuleFromLevel(LoggingRule r, LogLevel level)
        {
            if (r == null) {
                // stay silent as we avoid exceptions, but user will see log is silent
                return false;
            }

            if (level == null) return false;
            foreach(var revLevel in AllLevels.SkipValue(LogLevel.Off)) {
                // Enables the given level and all above it and disables the ones below. E.g. Warn
                // enables Warn, Error and Fatal. Off is above every level, so it disables all of
                // them.
                if (revLevel >= level) {
                    r.EnableLoggingForLevel(revLevel);
                } else {
                    r.DisableLoggingForLevel(revLevel);
                }
            }
            LogManager.ReconfigExistingLoggers();

            return true;
        }
        
        internal static string FileFromRule(LoggingRule r)
        {
            try {
                // The layout is rendered without a log event. A renderer that fails this way ends
                // in the catch and gives null.
                return GetRanorexFileTargetOrDefault(r)?.FileName?.Render(null);
            }
            catch (Exception) {
            }

            return null;
        }
        
        private static string GetLoggerPath(string path) {
            try {
                // The name is parsed as a URI, so a null or relative name throws and the fallback
                // folder under My Documents is used.
                var indirPath = Path.GetDirectoryName(new Uri(path).LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                return indirPath.ToAbsoluteDirPath ().ToString();
            }
            catch {
                // An NLog layout, rendered when the target writes.
                return "${specialfolder:folder=MyDocuments}\\Ranorex\\Logs\\";
            }
        }

        internal static bool SetRuleFromFileName(LoggingRule r, string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) {
                throw new ArgumentException("File name must not be empty.", nameof(fileName));
            }

            try {
                var targ = GetRanorexFileTargetOrDefault(r);
                if (targ != null) {
                    // Layout.FromString parses "${...}" renderers in the name.
                    targ.FileName = Layout.FromString(fileName);
                    LogManager.ReconfigExistingLoggers();
                    return true;
                }
            }
            catch (Exception) {
            }
            return false;
        }
        
        internal static void AddRanorexFileTarget(LoggingConfiguration config, string componentName,
            string loggerNamePattern, LoggerFactory.Options? options)
        {
            // Checks the live configuration, not config. Without a live rule, only the file path
            // of the rule in NLog.config is used, from the bin folder or else its Runtime
            // subfolder.
            var loggingRule = GetRanorexFileRule();
            if (loggingRule == null) {
                var ranorexBinaryPath = Libs.RanorexEnvironment.GetRanorexBinPath();
                if (File.Exists(ranorexBinaryPath + @"\NLog.config"))
                    ranorexBinaryPath += @"\NLog.config";
                else
                    ranorexBinaryPath += @"\Runtime\NLog.config";
                
                var ranorexConfig = new XmlLoggingConfiguration(ranorexBinaryPath);
                loggingRule = ranorexConfig.LoggingRules?.FirstOrDefault(x => GetRanorexFileTargetOrDefault(x) != null);
            }
            
            var path = GetLoggerPath(LoggerFactory.FileFromRule(loggingRule));
            var fileTarget = LoggerFactory.CreateRanorexFileTarget (componentName, options, path);
            // The level is the rule's minimum and defaults to Debug when no options are given.
            var loggingRuleToAdd = new LoggingRule (loggerNamePattern ?? LogFromEverywhere, options?.DefaultLogLevel ?? LogLevel.Debug, fileTarget);
            var loggingTargetName = GetLogFileTargetName (componentName);
            // Only the target without a component suffix is found later by GetRanorexFileRule.
            config.AddTarget (loggingTargetName, fileTarget);
            config.LoggingRules.Add (loggingRuleToAdd);
        }

        public struct Options
        {
            public LogLevel DefaultLogLevel { get; set; }
            /// <summary>
            /// Used only when options are passed. A default struct gives a null level, which falls
            /// back to Debug, and 0 here.
            /// </summary>
            public int MaxArchiveFiles { get; set; }
        }

        static AsyncTargetWrapper CreateRanorexFileTarget (string componentName, Options? options, string path)
        {
            var fileTarget = CreateRanorexBaseFileTarget (componentName, options, path);

            var wrapper = new AsyncTargetWrapper (fileTarget) {
                OverflowAction = AsyncTargetWrapperOverflowAction.Grow
            };
            return wrapper;
        }
        
        static void AddDebugTraceTarget(LoggingConfiguration config)
        {
            var consoleTarget = new TraceTarget { Layout = "Ranorex ${level:uppercase=true} ${logger} ${message}" };
            var consoleTargetRule = new LoggingRule(LogFromEverywhere, LogLevel.Debug, consoleTarget);
            config.AddTarget("ranorex-dbg", consoleTarget);
            config.LoggingRules.Add(consoleTargetRule);
        }

        static FileTarget CreateRanorexBaseFileTarget(string componentName,
            LoggerFactory.Options? options, string path)
        {
            // At 10 MB the file rolls into numbered archives. With the default of one archive this
            // is about 20 MB per base name. ConcurrentWrites lets several processes write to the
            // same file.
            var fileTarget = new FileTarget
            {
                Layout = "${date:format=yyyy-MM-dd HH\\:mm\\:ss.fff}|${pad:padding=5:inner=${level:uppercase=true}}|${logger}|${message}${onexception:inner=${newline}${exception:format=ToString,Data}}",
                Encoding = Encoding.UTF8,
                LineEnding = LineEndingMode.LF,
                FileName = path + GetLogFileBaseNameLayout(componentName) + ".log",
                ArchiveFileName = path + GetLogFileBaseNameLayout(componentName) + ".{##}.log",
                MaxArchiveFiles = options?.MaxArchiveFiles ?? 1,
                ArchiveAboveSize = 10 * Megabyte,
                ArchiveNumbering = ArchiveNumberingMode.Rolling,
                KeepFileOpen = true,
                ConcurrentWrites = true,
                Name = GetLogFileTargetName(componentName)
            };
            return fileTarget;
        }

        static string GetLogFileTargetName(string componentName)
        {
            // Null or whitespace names give the primary name, so such a target counts as the
            // primary Ranorex file target.
            return !string.IsNullOrWhiteSpace(componentName) ? RanorexPrimeLogFileTarget + "-" + componentName : RanorexPrimeLogFileTarget;
        }

        static string GetLogFileBaseNameLayout(string componentName)
        {
            // E.g. process "P" with component "C" writes "P-C.log" and archives "P-C.{##}.log".
            return !string.IsNullOrWhiteSpace(componentName) ? "${processname}-" + componentName : "${processname}";
        }

        /// <summary>
        /// Returns the Ranorex-File-Target of the rule, identified by the internal target name,
        /// either as FileTarget itself or as the FileTarget wrapped by an AsyncTargetWrapper.
        /// </summary>
        static FileTarget GetRanorexFileTargetOrDefault(LoggingRule r)
        {
            return r.Targets
                .Choose(t => {
                            // Matches by name, then unwraps an AsyncTargetWrapper to reach the
                            // FileTarget.
                            if (t.Name != RanorexPrimeLogFileTarget) return null;
                            // return it if it's a FileTarget by configuration
                            return (t as AsyncTargetWrapper)?.WrappedTarget as FileTarget ?? t as FileTarget;
                        })
                .FirstOrDefault();
        }
    }
}
