using System.Collections.Generic;

namespace Ranorex.Core
{
    /// <summary>
    /// Interface announcing a report logger's capabilities.
    /// </summary>
    public interface IReportLogger
    {
        /// <summary>
        /// Gets a value indicating whether the messages logged by this logger
        /// should be filtered by <see cref="Report.Level"/>.
        /// </summary>
        bool PreFilterMessages { get; }

        /// <summary>
        /// Method to log a start event.
        /// </summary>
        void Start();

        /// <summary>
        /// Method to log a end event.
        /// </summary>
        void End();

        /// <summary>
        /// Method to log a message.
        /// </summary>
        /// <param name="level">message severity</param>
        /// <param name="category">message category</param>
        /// <param name="message">message to report</param>
        /// <param name="escape">specify if message should be scaped</param>
        /// <param name="metaInfos">optional meta information</param>
        void LogText(ReportLevel level, string category, string message, bool escape, IDictionary<string, string> metaInfos);

        /// <summary>
        /// Method to log a structured message.
        /// </summary>
        /// <param name="level">message severity</param>
        /// <param name="category">message category</param>
        /// <param name="message">message to report</param>
        /// <param name="data">structured message object</param>
        /// <param name="metaInfos">optional meta information</param>
        void LogData(ReportLevel level, string category, string message, object data, IDictionary<string, string> metaInfos);
    }
}
