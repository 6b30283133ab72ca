/*
 * Strips the project-overview page path, and everything after it, from a TestRail URL to leave the
 * base URI.
 */
using System;

namespace Ranorex.Integrations.TestRail.Core.Extensions
{
    internal static class UrlExtensions
    {
        private const string projectOverviewPath = "/index.php?/projects/overview";
        public static Uri ToBaseUri(this string fullProjUrl)
        {
            var index = fullProjUrl.IndexOf(projectOverviewPath, 0, StringComparison.OrdinalIgnoreCase);
            // Because index must be above 0, a string that starts with the path is parsed whole.
            if (index > 0)
            {
                return new Uri(fullProjUrl.Substring(0, index));
            }
            else
            {
                return new Uri(fullProjUrl);
            }
        }
    }
}
