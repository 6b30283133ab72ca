/*
 * Describes the code lines produced for a record item: either a report line and item lines to
 * append automatically, or a marker that the lines are written by hand. Both forms carry a flag
 * that can suppress the delay.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Recorder
{
    internal class GeneratedLinesResult
    {
        /// <summary>
        /// Private, so instances come only from the two factory methods below, and each method
        /// fixes IsAutoResult.
        /// </summary>
        GeneratedLinesResult(string[] reportLine, List<string[]> itemLines,
            bool forceNoDelay, bool isAutoResult)
        {
            ForceNoDelay = forceNoDelay;
            ReportLine = reportLine;
            ItemLines = itemLines;
            IsAutoResult = isAutoResult;
        }

        public bool ForceNoDelay { get; private set; }
        public string[] ReportLine { get; private set; }
        public List<string[]> ItemLines { get; private set; }
        public bool IsAutoResult { get; private set; }

        public static GeneratedLinesResult AutoAppendCodeLines(string[] reportLine,
            List<string[]> itemLines, bool forceNoDelay = false)
        {
            return new GeneratedLinesResult(reportLine, itemLines, forceNoDelay, true);
        }

        public static GeneratedLinesResult ManualGeneratedCodeLines(bool forceNoDelay)
        {
            return new GeneratedLinesResult(null, null, forceNoDelay, false);
        }
    }
}
