using System;
using System.IO;

namespace Ranorex.Libs.PerformanceLogger
{
    public static class Performance
    {
        /// <summary>Force report write using configured formats to log files.</summary>
        /// <param name="trigger">Attribute to output describing the reason for report writing.</param>
        public static void WriteReport(string trigger)
        {
            PerformanceLogger.Reporter.WriteReport(trigger, ((PerformanceLoggerConfiguration)PerformanceLogger.Instance.Configuration).ReportResetsLoggers);
        }

        /// <summary>Create new scope at thread root to give unique name and overall bucket for summary.</summary>
        public static ICollectorScope<PerformanceData, PerformanceDataUpdate> ThreadScope(int verbosity, string name, Func<ICollectorHierarchy<PerformanceData>, object> getBucket = null)
        {
            var hasLogging = Logger.Configuration.Verbosity >= 70;
            return hasLogging
                ? Logger.GetChildScope<PerformanceDataUpdate>(verbosity, name, getBucket)
                : Logger.GetNewChildScopeOrSame<PerformanceDataUpdate>(verbosity, name, getBucket);
        }

        /// <summary>Logger used for all subsequent use.</summary>
        internal static IPerformanceLogger Logger { get { return PerformanceLogger.Instance; } }

        internal static void RegisterStatsWriter(Action<TextWriter> writer)
        {
            PerformanceLogger.Reporter.RegisterStatsWriter(writer);
        }
    }
}
