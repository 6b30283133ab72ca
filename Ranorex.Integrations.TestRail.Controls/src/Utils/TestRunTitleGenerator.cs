/*
 * Builds a TestRail run title from a suite name, a local-time timestamp and an optional
 * environment string, and cuts the result to a fixed maximum length.
 */
using System;

namespace Ranorex.Integrations.TestRail.Controls.Utils
{
    using DateTime = System.DateTime;

    internal static class TestRunTitleGenerator
    {
        internal const int MaxRunTitleLength = 250;
        
        public static string GenerateStandardizedRunTitle(string testSuiteName, string environmentConfiguration = null)
        {
            var timestamp = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            
            // A null name becomes New_Test_Suite. The timestamp format always yields 19
            // characters.
            var title = (testSuiteName ?? "New_Test_Suite") + " - " + timestamp;
            
            if (!string.IsNullOrWhiteSpace(environmentConfiguration))
            {
                title += " - " + environmentConfiguration;
            }
            
            // Ensure the title doesn't exceed the maximum length
            if (title.Length > MaxRunTitleLength)
            {
                // This keeps the first 250 characters. A 240-character name gives 240 + 3 + 19 =
                // 262 characters, so the cut removes the end of the timestamp.
                title = title.Substring(0, MaxRunTitleLength);
            }
            
            return title;
        }
    }
}
