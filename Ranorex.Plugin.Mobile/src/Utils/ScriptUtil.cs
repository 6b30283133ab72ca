namespace Ranorex.Plugin.Mobile.Utils
{
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Runs a user's hook script of the instrumentation (e.g. "afterSigning.bat" beside the app) if there is one.
    /// </summary>
    internal static class ScriptUtil
    {
        private static readonly string[] Extensions = { ".bat", ".cmd" };

        public static void RunScriptIfExists(string scriptName, string directory)
        {
            var script = Extensions.Select(e => Path.Combine(directory, scriptName + e)).FirstOrDefault(File.Exists);
            if (script == null)
            {
                return;
            }
            var start = new ProcessStartInfo("cmd.exe", "/c \"" + script + "\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = directory
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
            }
        }
    }
}
