using System;
using System.IO;
using System.Text;

namespace Ranorex.Core.Instrumentation.Workers
{
    using Path = System.IO.Path;

    /// <summary>
    /// Lets a Firefox profile load the Ranorex extension from its extensions folder
    /// (preferences written to the profile's user.js).
    /// </summary>
    internal static class FirefoxRegistration
    {
        private const string UserJsFileName = "user.js";
        private const string BeginMarker = "// extension registration - begin";
        private const string EndMarker = "// extension registration - end";

        /// <summary>
        /// Writes the Ranorex preferences (from the FirefoxExtensionJs resource, with the extension
        /// file as argument {0}) into the profile's user.js, replacing an earlier Ranorex block.
        /// </summary>
        public static void ElevateExtensionSecurity(string profileDirectory, string extensionSource)
        {
            if (profileDirectory == null) throw new ArgumentNullException("profileDirectory");
            var userJs = Path.Combine(profileDirectory, UserJsFileName);
            var existing = File.Exists(userJs) ? File.ReadAllText(userJs, Encoding.UTF8) : string.Empty;

            var begin = existing.IndexOf(BeginMarker, StringComparison.Ordinal);
            var end = existing.IndexOf(EndMarker, StringComparison.Ordinal);
            if (begin >= 0 && end > begin)
                existing = existing.Remove(begin, end + EndMarker.Length - begin).TrimEnd() + Environment.NewLine;

            var registration = string.Format(FirefoxExtensionJs.RanorexExtensionRegistration ?? string.Empty,
                (extensionSource ?? string.Empty).Replace("\\", "\\\\"));
            var sb = new StringBuilder(existing);
            if (sb.Length > 0 && !existing.EndsWith(Environment.NewLine, StringComparison.Ordinal))
                sb.AppendLine();
            sb.AppendLine(BeginMarker).AppendLine(registration.TrimEnd()).AppendLine(EndMarker);
            File.WriteAllText(userJs, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
