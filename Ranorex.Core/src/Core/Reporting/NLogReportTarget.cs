/*
 * Sends NLog events written to the logger named "ReportLogger" into the test report.
 * RegisterReportTarget adds this target and a rule for all levels of that logger name to the
 * current NLog configuration. GetLogger returns that logger. Each event is then converted to a
 * report level and logged as HTML under the "Internal" category.
 */
using System.Collections.Generic;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Ranorex.Core.Reporting
{
    internal class NLogReportTarget : TargetWithLayout
    {
        private static readonly string ReportLoggerName = "ReportLogger";
        private static readonly string ReportingCategory = "Internal";
        private static readonly IReportMetadata loggerMetadata = new SimpleReportMetadata("logger", ReportLoggerName);

        /// <summary>
        /// Fatal becomes Failure and Trace becomes Debug; any level not listed falls back to Info
        /// in ConvertLogLevel.
        /// </summary>
        private static Dictionary<LogLevel, ReportLevel> logLevelTranslateTable { get; } =
            new Dictionary<LogLevel, ReportLevel>
            {
                {LogLevel.Info, ReportLevel.Info},
                {LogLevel.Warn, ReportLevel.Warn},
                {LogLevel.Debug, ReportLevel.Debug},
                {LogLevel.Error, ReportLevel.Error},
                {LogLevel.Fatal, ReportLevel.Failure},
                {LogLevel.Trace, ReportLevel.Debug},
            };

        public static void RegisterReportTarget()
        {
            var target = new NLogReportTarget() { Name = "Report" };
            // An existing configuration is extended, not replaced. Assigning it back to
            // LogManager.Configuration applies the new target and rule.
            var config = NLog.LogManager.Configuration ?? new LoggingConfiguration();
            config.AddTarget(target);
            config.AddRuleForAllLevels(target, ReportLoggerName);
            NLog.LogManager.Configuration = config;
        }

        public static Logger GetLogger()
        {
            return NLog.LogManager.GetLogger(ReportLoggerName);
        }

        protected override void Write(LogEventInfo logEvent)
        {
            ParseAndLog(logEvent);
        }

        private static ReportLevel ConvertLogLevel(LogLevel logLevel)
        {
            return logLevelTranslateTable.TryGetValue(logLevel, out var repLevel) ? repLevel : ReportLevel.Info;
        }

        private static void ParseAndLog(LogEventInfo logEvent)
        {
            // The formatted message is logged as HTML, with metadata that names the source logger.
            Report.LogHtml(ConvertLogLevel(logEvent.Level), ReportingCategory, logEvent.FormattedMessage, loggerMetadata);
        }
    }
}
