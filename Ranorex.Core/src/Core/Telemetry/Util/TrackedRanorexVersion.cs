/*
 * Works out the tool name and version string reported in the telemetry context once, in a static
 * constructor, and keeps them for the life of the process.
 */
using System.Diagnostics;
using System.Reflection;
using Ranorex.Libs;

namespace Ranorex.Core.Telemetry.Util;
using Path = System.IO.Path;

internal static class TrackedRanorexVersion
{
    static TrackedRanorexVersion()
    {
       ToolName = GetTrackedName();
       Version = WithIncludedBetaVersion();
    }

    public static string ToolName { get; }
    public static string Version { get; }

    /// <summary>
    /// Prefixes a non-empty value with a hyphen, so "beta" becomes "-beta" and the empty string
    /// stays empty.
    /// </summary>
    private static string FormatIfNotEmpty(string v) => v == string.Empty ? string.Empty : $"-{v}";

    private static string GetTrackedName()
    {
        // Falls back from the entry assembly location to the process name, and then to
        // "TestExecutable".
        var processPath = Assembly.GetEntryAssembly()?.Location ?? Process.GetCurrentProcess().ProcessName ?? "TestExecutable"; //Null Analysis: Required to fallback to a default value
        var processName = Path.GetFileNameWithoutExtension(processPath);
        // Any process name that is not a known tool name is reported as "TestExecutable".
        if (!RanorexEnvironment.IsToolProcessName(processName))
            return "TestExecutable";
        return processName;
    }

    private static string WithIncludedBetaVersion() => RanorexEnvironment.GetRanorexVersionString(3) + FormatIfNotEmpty(RanorexEnvironment.IsBeta ? "" : "".ToLowerInvariant());
}
