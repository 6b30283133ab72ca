/*
 * Recognizes Jira settings files by their .jsd extension.
 */
using System.IO;

namespace Ranorex.Integrations.Jira
{
    internal static class JiraUtil
    {
        public const string JiraSettingsFileExtension = ".jsd";

        public static bool IsJiraSettingsFile(string fileName)
        {
            // The comparison is case-sensitive, so a name ending in .JSD does not match.
            return Path.GetExtension(fileName) == JiraSettingsFileExtension;
        }
    }
}
