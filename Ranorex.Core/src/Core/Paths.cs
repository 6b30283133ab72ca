/*
 * Resolves file system locations for Ranorex documentation, helper executables and default user
 * folders. Launcher lookups build an ordered list of candidate directories (the explicitly set bin
 * directory or else the core assembly directory, then the entry assembly directory, the
 * application base directory and finally an empty string for the current directory). Each
 * candidate is probed loose and under an x64 subfolder, and when it is detected as a .NET 10 tree
 * a nearby net48 directory is probed too. Try variants report failure through a bool, while Get
 * variants throw the exception that TryGetLauncherPath returns instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ranorex.Common.Types;
using Ranorex.Core.Resolver;
using Ranorex.Libs;
using Environment = System.Environment;

namespace Ranorex.Core
{
    internal static class Paths
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        internal static bool TryGetRanorexAPIPath(out string ranorexApiFileName)
        {
            // On failure the out value is the bare file name, so callers must rely on the returned
            // bool.
            return TryGetFullDocPath("RanorexApi.chm", out ranorexApiFileName);
        }

        internal static bool TryGetRanorexUserGuidPath(string filename, out string ranorexApiFileName)
        {
            // A null or empty name is rejected here, so the doc folder itself is never returned as
            // a hit.
            if (String.IsNullOrEmpty(filename))
            {
                ranorexApiFileName = null;
                return false;
            }

            return TryGetFullDocPath(filename, out ranorexApiFileName);
        }

        internal static string GetRanorexInstrumentationWizardPath()
        {
            var wizardExe = System.IO.Path.Combine(RanorexEnvironment.GetRanorexBinPath(),
                "Ranorex.InstrumentationWizard.exe");
            // Throws rather than handing back a path that does not exist.
            if (!File.Exists(wizardExe))
            {
                throw new RanorexException("The Ranorex Instrumentation Wizard executable could not be found.");
            }

            return wizardExe;
        }

        internal static bool TryGetUiaLauncherPath(bool x86, out string uiaLauncherPath)
        {
            // TryGetLauncherPath signals success with a null exception; the out path is then
            // already made absolute.
            return TryGetLauncherPath(GetUiaLauncherName(x86), out uiaLauncherPath) == null;
        }

        internal static bool TryGetRemoteHostPath(bool x86, out string remoteHostPath)
        {
            return TryGetLauncherPath(GetRemoteHostName(x86), out remoteHostPath) == null;
        }

        private static bool TryGetFullDocPath(string docFileName, out string fullDocPath)
        {
            // Probed first as bin\..\doc\ and then, if missing, as bin\..\..\doc\.
            const string relativePath = @"..\doc\";
            var fileName = relativePath + docFileName;
            if (!RanorexEnvironment.TryGetRanorexBinPath(out var ranorexBinPath))
            {
                // With an empty bin path, Path.Combine leaves the path relative to the current
                // directory.
                ranorexBinPath = string.Empty;
            }

            fullDocPath = System.IO.Path.Combine(ranorexBinPath, fileName);
            if (!File.Exists(fullDocPath))
            {
                fullDocPath = System.IO.Path.Combine(ranorexBinPath, @"..\" + fileName);
                if (!File.Exists(fullDocPath))
                {
                    // The bare name is returned as a non-null placeholder alongside false.
                    fullDocPath = docFileName;
                    return false;
                }
            }

            return true;
        }

        private static Exception TryGetLauncherPath(string exeName, out string launcherPath)
        {
            // Order matters because the first candidate that yields a hit wins.
            var rnxDirSearchPaths = new List<string>();
            // An explicit bin directory replaces the core assembly directory rather than adding to
            // it.
            var explicitBinDir = AssemblyLoader.GetExplicitSetBinDir();
            if (explicitBinDir != null)
            {
                rnxDirSearchPaths.Add(explicitBinDir);
            }
            else if (RanorexEnvironment.GetRanorexAssemblyDir() is { } ranorexAssemblyDir)
            {
                rnxDirSearchPaths.Add(ranorexAssemblyDir);
            }

            try
            {
                // The entry assembly can be null, and reading its Location can throw; either way
                // only a warning is logged and the search goes on.
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    rnxDirSearchPaths.Add(System.IO.Path.GetDirectoryName(entryAssembly.Location)!);
                }
            }
            catch (Exception e)
            {
                logger.Warn(() => e.Message);
            }

            rnxDirSearchPaths.Add(AppDomain.CurrentDomain.BaseDirectory);
            // An empty candidate makes Path.Combine yield just the exe name, resolved against the
            // current directory.
            rnxDirSearchPaths.Add(string.Empty);

            launcherPath = null;
            foreach (var candidate in rnxDirSearchPaths)
            {
                if (TryProbeToolDir(candidate, exeName, out launcherPath))
                    break;

                // Each candidate's net48 sibling is probed right after the candidate itself,
                // before the next candidate.
                var net48Sibblings = GetNet48SiblingDir(candidate);
                if (TryProbeToolDir(net48Sibblings, exeName, out launcherPath))
                    break;
            }

            // TryProbeToolDir resets the out value to null on every miss, so null here means all
            // candidates failed.
            if (launcherPath == null)
            {
                var message = "Failed to find required component " + exeName + ".";
                logger.Warn(message);
                return new RanorexCoreException(message);
            }

            // Turns a relative hit from the empty candidate into an absolute path.
            launcherPath = System.IO.Path.GetFullPath(launcherPath);
            return null;
        }

        /// <summary>Probe a directory for a launcher in any layout the Ranorex framework ships:
        /// loose near the installed core (<c>&lt;dir&gt;/</c>) or arch-grouped tool installs
        /// (<c>&lt;dir&gt;/x64/</c>).</summary>
        private static bool TryProbeToolDir(string? dir, string exeName, out string? launcherPath)
        {
            launcherPath = null;
            // A null directory comes from GetNet48SiblingDir finding nothing and simply counts as
            // a miss.
            if (dir == null) return false;

            var loose = System.IO.Path.Combine(dir, exeName);
            // The loose layout wins over the x64 subfolder when both contain the file.
            if (File.Exists(loose)) { launcherPath = loose; return true; }

            var x64 = System.IO.Path.Combine(dir, "x64", exeName);
            if (File.Exists(x64)) { launcherPath = x64; return true; }

            return false;
        }

        /// <summary>
        /// If <paramref name="dir"/> is part of the .NET 10 framework tree, returns the first existing
        /// <c>net48</c> directory found in it or up to two levels above it that is not itself part
        /// of a .NET 10 tree; otherwise <c>null</c>.
        /// </summary>
        private static string? GetNet48SiblingDir(string dir)
        {
            // Empty candidates and directories without .NET 10 markers produce no sibling.
            if (string.IsNullOrEmpty(dir) || !IsNet10Tree(dir)) return null;
            // For dir C:\R\a\b this checks C:\R\a\b\net48, C:\R\a\net48 and C:\R\net48, in that
            // order.
            foreach (var p in new[] { ".", "..", @"..\.." })
            {
                var sib = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.Combine(dir, p), "net48"));
                // A net48 folder that itself carries .NET 10 markers is skipped, so the lookup
                // never lands back in a .NET 10 tree.
                if (Directory.Exists(sib) && !IsNet10Tree(sib)) return sib;
            }

            return null;
        }

        /// <summary>True if <paramref name="dir"/> is part of the .NET 10 framework tree. Detection
        /// markers: <c>Ranorex.Core.deps.json</c> (managed contract) or <c>ijwhost.dll</c> (native
        /// bootstrap).</summary>
        private static bool IsNet10Tree(string? dir) =>
            !string.IsNullOrEmpty(dir) &&
            (File.Exists(System.IO.Path.Combine(dir, "Ranorex.Core.deps.json")) ||
             File.Exists(System.IO.Path.Combine(dir, "ijwhost.dll")));

        internal static string GetUiaLauncherPath(bool x86) => GetToolPath(GetUiaLauncherName(x86));

        internal static string GetRemoteHostPath(bool x86) => GetToolPath(GetRemoteHostName(x86));

        /// <summary>
        /// For x86 true the name ends in 32.exe; otherwise it ends in 64.exe.
        /// </summary>
        private static string GetUiaLauncherName(bool x86) => $"{Util.UIA_LAUNCHER_NAME}{(x86 ? "32" : "64")}.exe";

        internal static string GetRemoteHostName(bool x86) =>
            Util.REMOTE_HOST_NAME + (x86 ? "32" : "64") + ".exe";

        private static string GetToolPath(string exeName)
        {
            // Get variants turn the returned exception into a throw; a missing tool never yields a
            // null path.
            var error = TryGetLauncherPath(exeName, out var launcherPath);
            if (error != null)
            {
                throw error;
            }

            return launcherPath!;
        }

        internal static string GetAppLauncherPath() => GetToolPath(Util.APP_LAUNCHER_NAME);

        internal static string GetTestSuiteRunnerPath() => GetToolPath(Util.TESTSUITE_RUNNER_LAUNCHER_NAME);

        internal static string GetSpyPath() => GetToolPath(Util.SPY_LAUNCHER_NAME);

        internal static string GetTestExecMonitorPath() => GetToolPath(Util.TEST_EXEC_MONITOR_NAME);

        internal static AbsoluteDirPath GetDefaultProjectPath()
        {
            var relDefaultPath = RelativeDirPath.FromString(@"Ranorex\RanorexStudio Projects");
            // If the Documents folder cannot be resolved, the current directory made absolute is
            // used instead, and the relative project folder is then appended with the / operator.
            return OptCombinators.UnwrapOr(OptEx.Try(() => AbsoluteDirPath.FromString(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments))),
                new DirPath(RelativeDirPath.CurrentDir).ToAbsolute()) / relDefaultPath;
        }

        internal static string GetTestSuitesDirectory()
        {
            // No fallback here; if GetFolderPath returns an empty string, the result is a relative
            // path.
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "Ranorex\\TestSuites");
        }

        internal static string GetModuleGroupsExeDir(Type? containerType)
        {
            // Prefers the given type's assembly folder, then the entry assembly folder, then the
            // application base directory.
            if (containerType != null)
            {
                var asmLocation = containerType.Assembly.Location;
                return System.IO.Path.GetDirectoryName(asmLocation);
            }
            else if (Assembly.GetEntryAssembly() is { } entryAssembly)
            {
                return System.IO.Path.GetDirectoryName(entryAssembly.Location);
            }

            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
