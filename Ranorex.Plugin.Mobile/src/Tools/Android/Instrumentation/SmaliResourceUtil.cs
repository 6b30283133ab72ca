using System.IO;
using System.Text.RegularExpressions;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    /// <summary>
    /// Fixes decompiled resources that the resource compiler refuses when the app is built again: resources the
    /// original build generated with a '$' name (e.g. "$avd_hide_password__0"), as files and as names or references
    /// in the XML files, get a plain name.
    /// </summary>
    internal static class SmaliResourceUtil
    {
        private const string Replacement = "rx_dollar_";
        private static readonly Regex dollarNameRegex = new Regex("(name=\"|@[a-z]+/)\\$");

        public static void FixBrokenResources(string decompileDir)
        {
            var resDir = Path.Combine(decompileDir, "res");
            if (!Directory.Exists(resDir))
                return;

            foreach (var file in Directory.GetFiles(resDir, "$*", SearchOption.AllDirectories))
            {
                File.Move(file, Path.Combine(Path.GetDirectoryName(file), Replacement + Path.GetFileName(file).Substring(1)));
            }
            foreach (var file in Directory.GetFiles(resDir, "*.xml", SearchOption.AllDirectories))
            {
                var text = File.ReadAllText(file);
                var fixedText = dollarNameRegex.Replace(text, "$1" + Replacement);
                if (fixedText != text)
                    File.WriteAllText(file, fixedText);
            }
        }
    }
}
