/*
 * Writes a semicolon-separated summary of the current report's activity tree to a file named after
 * the report. The root is taken from ActivityStack and walked depth-first, and only test suite,
 * container, module and module group activities get a row. The counts are the stored totals of
 * each activity. A missing environment or root only logs a warning, and write errors are logged
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NLog;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Exports the result of a test suite run as CSV file next to the report: one line per test
    /// container and module (path, type, status, duration, errors, warnings).
    /// </summary>
    internal sealed class CSVHandler
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Escape also quotes any value that contains this character.
        /// </summary>
        private const char Separator = ';';

        private readonly TestSuite testSuite;

        public CSVHandler(TestSuite testSuite)
        {
            this.testSuite = testSuite;
        }

        /// <summary>Gets the path of the CSV file (report name with extension .csv in the report folder).</summary>
        public string CsvFilePath
        {
            get
            {
                var env = TestReport.ReportEnvironment;
                // Without a report environment the path is null, which CreateCSVReport treats as
                // nothing to export. For example, report "Run1" in folder "C:\Reports" gives
                // "C:\Reports\Run1.csv".
                return env == null ? null : System.IO.Path.Combine(env.ReportFileDirectory ?? string.Empty, env.ReportName + ".csv");
            }
        }

        /// <summary>Writes the CSV file; failures are logged.</summary>
        public void CreateCSVReport()
        {
            var path = CsvFilePath;
            var root = ActivityStack.Instance.RootActivity;
            if (path == null || root == null)
            {
                logger.Warn("No report to export as CSV.");
                return;
            }

            try
            {
                var sb = new StringBuilder();
                // Writes the header row first; each later row has the same six columns in this
                // order.
                sb.AppendLine(string.Join(Separator.ToString(), "Path", "Type", "Status", "Duration [ms]", "Errors", "Warnings"));
                foreach (var activity in Flatten(root).Where(IsExported))
                {
                    // Leading backslashes are trimmed, so "\Suite\Case" is written as
                    // "Suite\Case".
                    sb.AppendLine(string.Join(Separator.ToString(),
                        Escape(activity.DisplayPath.TrimStart('\\')),
                        Escape(GetTypeName(activity)),
                        activity.Status.ToString(),
                        activity.TotalDuration.ToString(CultureInfo.InvariantCulture),
                        activity.TotalErrorCount.ToString(CultureInfo.InvariantCulture),
                        activity.TotalWarningCount.ToString(CultureInfo.InvariantCulture)));
                }
                // Writes a UTF-8 byte order mark and replaces any existing file.
                File.WriteAllText(path, sb.ToString(), new UTF8Encoding(true));
                logger.Info(() => "CSV report written to '" + path + "' (test suite '" + testSuite?.Name + "').");
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown.
                logger.Error(ex, "Writing the CSV report '" + path + "' failed.");
            }
        }

        /// <summary>
        /// Yields a parent before its descendants, in child order.
        /// </summary>
        private static IEnumerable<Activity> Flatten(Activity activity)
        {
            yield return activity;
            foreach (var child in activity.Children.OfType<Activity>())
                foreach (var descendant in Flatten(child))
                    yield return descendant;
        }

        private static bool IsExported(Activity activity)
        {
            return activity is ITestSuiteActivity || activity is ITestContainerActivity || activity is ITestModuleActivity
                || activity is ITestModuleGroupActivity;
        }

        private static string GetTypeName(Activity activity)
        {
            if (activity is ITestSuiteActivity) return "TestSuite";
            if (activity is ITestContainerActivity container) return container.ContainerActivityType.ToString();
            if (activity is ITestModuleGroupActivity) return "ModuleGroup";
            return "Module";
        }

        private static string Escape(string text)
        {
            text = text ?? string.Empty;
            // A value containing the separator, a quote or a line break is quoted, with inner
            // quotes doubled. For example, a;b becomes "a;b", and say "hi" becomes "say ""hi""".
            // Null becomes empty.
            return text.IndexOfAny(new[] { Separator, '"', '\r', '\n' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
    }
}
