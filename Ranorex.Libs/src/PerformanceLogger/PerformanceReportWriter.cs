/*
 * Writes a performance report for a set of loggers, either as CSV or as a human-readable table.
 * Both entry points pass the loggers to the shared collector hierarchy writer, along with the
 * matching formatter, the culture and the performance data inspectors. Each throws
 * ArgumentNullException for null loggers or a null writer. The metadata handed on always begins
 * with a fixed block of host information, followed by any caller-supplied pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Ranorex.Libs.PerformanceLogger
{
    internal static class PerformanceReportWriter
    {
        public static void WriteCsv(IEnumerable<IPerformanceLogger> loggers, IEnumerable<KeyValuePair<string, string>> metadata, CultureInfo culture, TextWriter writer)
        {
            if(loggers == null)
            {
                throw new ArgumentNullException("loggers");
            }
            if(writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            CollectorHierarchyWriter.WriteReport(Cast<ICollectorHierarchy<PerformanceData>>(loggers), GetMetadata(metadata), new CollectorHierarchyCsvFormatter<PerformanceData, PerformanceDataUpdate>(culture), new PerformanceDataInspector(), new PerformanceDataUpdateInspector(), writer);
        }

        public static void WriteHrt(IEnumerable<IPerformanceLogger> loggers, IEnumerable<KeyValuePair<string, string>> metadata, CultureInfo culture, TextWriter writer)
        {
            if(loggers == null)
            {
                throw new ArgumentNullException("loggers");
            }
            if(writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            CollectorHierarchyWriter.WriteReport(Cast<ICollectorHierarchy<PerformanceData>>(loggers), GetMetadata(metadata), new CollectorHierarchyHrtFormatter<PerformanceData, PerformanceDataUpdate>(culture), new PerformanceDataInspector(), new PerformanceDataUpdateInspector(), writer);
        }

        /// <summary>
        /// Casts each logger to the hierarchy interface lazily; an element that doesn't implement
        /// it throws InvalidCastException during enumeration, not here.
        /// </summary>
        private static IEnumerable<TResult> Cast<TResult>(IEnumerable source)
        {
            foreach(var item in source)
            {
                yield return (TResult)item;
            }
        }

        /// <summary>
        /// This is a lazy iterator, so values such as report-time and the process file name are
        /// read when the report writer enumerates them. A null metadata argument just adds nothing
        /// after the fixed entries.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetMetadata(IEnumerable<KeyValuePair<string, string>> metadata)
        {
            yield return new KeyValuePair<string, string>("report-version", "1");
            yield return new KeyValuePair<string, string>("ranorex-version", RanorexEnvironment.FormatVersionName("", 4));
            yield return new KeyValuePair<string, string>("host-name", Environment.MachineName);
            yield return new KeyValuePair<string, string>("platform", Environment.OSVersion.ToString());
            yield return new KeyValuePair<string, string>("clr-version", Environment.Version.ToString());
            yield return new KeyValuePair<string, string>("report-time", DateTimeOffset.UtcNow.ToString());
            yield return new KeyValuePair<string, string>("application", Process.GetCurrentProcess().MainModule.FileName);

            if (metadata != null)
            {
                foreach (var item in metadata)
                {
                    yield return item;
                }
            }
        }
    }
}
