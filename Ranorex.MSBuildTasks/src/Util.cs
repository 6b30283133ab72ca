using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common;
using Ranorex.Common.Types;
using System.IO;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.MSBuildTasks
{
  static class Util
  {
    /// <summary>
    /// Sets up reporting without starting the element engine in the RootActivity constructor.
    /// </summary>
    public static void Initialize()
    {
      // HACK: to disable the element engine startup
      Ranorex.Core.Reporting.RootActivity.__DisableElementEngineStartup_InConstructor__();
      Report.Setup(ReportLevel.Always, null, false);          
    }

    /// <summary>
    /// Determines if the runtime should be copied
    /// </summary>
    /// <param name="projectDir">The project dir so long</param>
    /// <param name="outputDir">The output dir as set in the project settings</param>
    /// <returns>True if the runtime should be copied, false if it should be cleaned</returns>
    public static bool ShouldCopyRuntime(AbsoluteDirPath projectDir, DirPath outputDir)
    {
      // HACK: don't read the user specfic RxSolution plugins for each user
      PluginManager.Instance.SuppressLoadingOfDefaultPlugins = true;
      var rootDir = outputDir.ToAbsolute(projectDir);
      SolutionSettings.RegisterFolder(rootDir);
      // The value is read after the output folder is registered, so the order of these two calls
      // matters.
      return Ranorex.Core.Configuration.Current.TestExecution.CopyRuntimeToOutput;
    }

    public static IEnumerable<AbsoluteDirPath> GetAllDirectories(AbsoluteDirPath rootDir, string[] blackList, bool includeRootFolder = true)
    {
      // Blacklist entries are case-insensitive prefixes of the path relative to rootDir. For
      // example, "bin" also excludes "binaries" and every folder below "bin".
      var dirs = Directory.GetDirectories(rootDir.Value, "*", SearchOption.AllDirectories).Select(f => AbsoluteDirPath.FromString(f)).Where(d =>
      {
        return !blackList.Any(f => rootDir.RelativePathToDir(d).Value.StartsWith(f, StringComparison.OrdinalIgnoreCase));
      }).Select(d => d.Value).ToList();

      // When included, the root always comes first.
      if (includeRootFolder)
        dirs.Insert(0, rootDir.Value);

      return dirs.Select(d => AbsoluteDirPath.FromString(d));
    }

    public static IEnumerable<AbsoluteFilePath> GetAllFiles(IEnumerable<AbsoluteDirPath> dirs)
    {
      // Lists only the files directly in each directory. The disk is read lazily, when the result
      // is enumerated.
      return dirs.Select(d => new DirectoryInfo(d.Value)).SelectMany(i => i.GetFiles()).Select(f => AbsoluteFilePath.FromString(f.FullName));
    }

    public static AbsoluteDirPath GetFullOutputPath(string projectPath, string outputPath)
    {
      // If outputPath is absolute, Path.Combine returns it and ignores the project folder.
      var fullPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(projectPath), outputPath);
      return AbsoluteDirPath.FromString(fullPath);
    }

  }
}
