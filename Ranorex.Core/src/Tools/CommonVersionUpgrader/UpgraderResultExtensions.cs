/*
 * Renders a result as HTML through the report template and writes it to the result's Report path.
 */
using System.IO;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal static class UpgraderResultExtensions
    {
        /// <summary>
        /// Report must be set; Value on a null Report throws InvalidOperationException.
        /// </summary>
        public static void WriteReportToFile(this UpgraderResult upgraderResult)
        {
            string htmlString = new UpgradeReportTemplate(upgraderResult, upgraderResult.FileToUpgrade).TransformText();

            // Write the string to a file
            File.WriteAllText(upgraderResult.Report.Value, htmlString);
        }
    }
}
