using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Core.Utils.Xml;

namespace Ranorex.Core.Reporting
{
    using DateTime = System.DateTime;
    using Path = System.IO.Path;
    /// <summary>
    /// Encapsulate report file information
    /// </summary>
    public class ReportFileInformation
    {
        /// <summary>
        /// The report type of generated report (default reports: Detailed, SmallDetailed, Summary)
        /// </summary>
        public string ReportType  { get; set; }
        /// <summary>
        /// The time stamp when report had been generated
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// The process name that had generated the report
        /// </summary>
        public string CurrentProcess { get; set; }

        /// <summary>
        /// The full report file name and path
        /// </summary>
        public string ReportFilePath { get; set; }

    }
    
    internal static class TestReportFileQueue
    {
        private static readonly Logger nLogger = LogManager.GetCurrentClassLogger();

        public static readonly string SharedReportFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RanorexRecentReports.dat");
        
        private const int MaxRecentReports = 10;

        /// <summary>
        /// Appends the specified ReportFile entry.
        /// </summary>
        /// <param name="info">The info.</param>
        public static void Append(ReportFileInformation info)
        {
            using var mutex = new Mutex(false, "SHARED_BY_ALL_PROCESSES");
            try
            {
                mutex.WaitOne();//block all other process

                var entries = File.Exists(SharedReportFile) ? ReadEntriesInternal() : new List<ReportFileInformation>();
                entries.Add(info);
                while (entries.Count > MaxRecentReports)
                {
                    entries.RemoveAt(0);
                }

                var stringToWrite = StringXmlSerializer.Serialize(entries);
                File.WriteAllText(SharedReportFile, stringToWrite, Encoding.UTF8);
            }
            finally
            {
                mutex.ReleaseMutex();//unblock all other process
            }
        }
        
        /// <summary>
        /// Reads the entries.
        /// </summary>
        /// <returns></returns>
        public static List<ReportFileInformation> ReadEntries()
        {
            using var mutex = new Mutex(false, "SHARED_BY_ALL_PROCESSES");
            try
            {
                mutex.WaitOne();//block all other process

                return ReadEntriesInternal();
            }
            finally
            {
                mutex.ReleaseMutex();//unblock all other process
            }
        }

        /// <summary>
        /// Check report exists or not.
        /// </summary>
        /// <returns></returns>
        public static bool ReportFileExists()
        {
            return File.Exists(SharedReportFile);
        }

        /// <summary>
        /// Reads the entries. This is method is not thread-safe.
        /// Use <see cref="ReadEntries"/> for better thread-safety.
        /// </summary>
        /// <returns></returns>
        private static List<ReportFileInformation> ReadEntriesInternal()
        {
            if (!ReportFileExists())
            {
                throw new ArgumentException("The report file " + SharedReportFile + " does not exists.");
            }

            var tmpEntries = File.ReadAllText(SharedReportFile, Encoding.UTF8);

            if (!string.IsNullOrEmpty(tmpEntries)
                && !tmpEntries.IsNullOrWhiteSpace())
            {
                try
                {
                    return StringXmlSerializer.Deserialize<List<ReportFileInformation>>(tmpEntries);
                }
                catch (Exception ex)
                {
                    nLogger.Error($"[ Failed to read {nameof(ReportFileInformation)} from file: {SharedReportFile} ]  {ex}");
                }
            }

            return new List<ReportFileInformation>();
        }
    }
}
