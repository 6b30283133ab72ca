// Stand-in of the IDE framework's build engine (ICSharpCode.SharpDevelop, not served): builds a solution or project
// file with the machine's MSBuild (Mono's xbuild on Linux) and collects its errors and warnings; one build at a time.
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace ICSharpCode.SharpDevelop.Project
{
    /// <summary>
    /// Unlike the IDE's engine, which builds through the MSBuild API, this runs the command-line
    /// tool as a process and reads errors and warnings from its console output.
    /// </summary>
    public static class BuildEngine
    {
        static readonly Regex errorLine = new Regex(@"^\s*(?<file>[^(]*?)(\((?<line>\d+),(?<column>\d+)\))?\s*:\s*(?<kind>error|warning)\s*(?<code>\w*)\s*:\s*(?<text>.*?)(\s*\[[^\]]*\])?$");

        public static bool IsGuiBuildRunning { get; private set; }

        public static BuildResults Build(string fileName)
        {
            var results = new BuildResults();
            IsGuiBuildRunning = true;
            try
            {
                var startInfo = new ProcessStartInfo(Environment.OSVersion.Platform == PlatformID.Unix ? "xbuild" : "msbuild",
                                                     "\"" + fileName + "\" /nologo /verbosity:minimal")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(startInfo))
                {
                    string line;
                    while ((line = process.StandardOutput.ReadLine()) != null)
                    {
                        var match = errorLine.Match(line);
                        if (match.Success)
                        {
                            results.Errors.Add(new BuildError(match.Groups["file"].Value, match.Groups["line"].Success ? int.Parse(match.Groups["line"].Value) : 0,
                                                              match.Groups["column"].Success ? int.Parse(match.Groups["column"].Value) : 0, match.Groups["code"].Value,
                                                              match.Groups["text"].Value) { IsWarning = match.Groups["kind"].Value == "warning" });
                        }
                    }
                    process.WaitForExit();
                    // A non-zero exit code with no parsed error still counts as one failure, so
                    // the build is not reported as a success.
                    if (process.ExitCode != 0 && results.ErrorCount == 0)
                    {
                        results.Errors.Add(new BuildError(fileName, "The build failed (exit code " + process.ExitCode + ")."));
                    }
                }
            }
            catch (Exception ex)
            {
                results.Errors.Add(new BuildError(fileName, ex.Message));
            }
            finally
            {
                IsGuiBuildRunning = false;
            }
            return results;
        }
    }
}
