/*
 * Shared upgrade logic for C# and Visual Basic project files, driven by MSBuild's project model.
 * Version detection reads the "RanorexVersion" element, falling back to the project's
 * ToolsVersion. The upgrade deletes the code generation cache file, then rewrites the
 * RanorexVersion property and saves the project. The loaded project is always unloaded from the
 * global project collection afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Build.Evaluation;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Tools.CommonVersionUpgrader.Parser;
using Ranorex.Libs.Xml;
using Ranorex.Common.Extensions;

namespace Ranorex.Tools.Version6Upgrader {
  static class ProjectUpgraderImpl {
    /// <summary>
    /// A ToolsVersion at or below this value marks a project from before Ranorex stored its own
    /// version, and it is reported as MinRanorexVersion.
    /// </summary>
    static readonly Version MaxFrameworkVersion = new Version(14, 0);

    static readonly Version MinRanorexVersion = new Version(2, 0);

    const string RanorexVersion = "RanorexVersion";
    const string ToolsVersion = "ToolsVersion";

    public static Version GetVersion(AbsoluteFilePath absoluteFilePath)
    {
      var versionString = XmlTools.PreviewXmlElement(
          absoluteFilePath.ToString(),
          RanorexVersion);
      // Used when no RanorexVersion element exists. If the ToolsVersion attribute is also absent,
      // the version is unknown and null is returned. Otherwise the Version constructor used on it
      // throws for text it cannot parse.
      if(string.IsNullOrEmpty(versionString)) {
        versionString = XmlTools.PreviewXmlAttribute(
          absoluteFilePath.ToString(),
          new PreviewXmlData("Project", ToolsVersion));
        if(string.IsNullOrEmpty(versionString))
          return null;
        if(new Version(versionString).MakeTwoDigits() <= MaxFrameworkVersion)
          return MinRanorexVersion;
      }
      // This line is also reached when the ToolsVersion is above MaxFrameworkVersion, and the
      // ToolsVersion text itself is then converted.
      return versionString.ConvertToVersion();
    }

    public static UpgraderResult UpgradeProject(AbsoluteFilePath projectFile)
    {
      //Project Changes
      DeleteCodeGenFile(projectFile);

      var project = ProjectItemParser.GetProject(projectFile);
      try {
        if(project.Properties == null)
          throw new ArgumentException(@"The project does not contain any properties", "p");
        UpgradeRanorexVersion(project);
        project.Save();
        IEnumerable<Message> messages = null;

        //Return results
        return new UpgraderResult(
            null,
            null,
            null,
            projectFile.ToEnumerable(),
            messages);
      } finally {
        // Unloading from the global collection in the finally block keeps a later load of the same
        // path from getting this in-memory instance, including after an exception.
        ProjectCollection.GlobalProjectCollection.UnloadProject(project);
        ProjectCollection.GlobalProjectCollection.GetLoadedProjects(
            projectFile.Value);
      }
    }

    /// <summary>
    /// Only the first property named RanorexVersion is updated. If the project has no such
    /// property, nothing is added and the save writes no version change.
    /// </summary>
    static void UpgradeRanorexVersion(Project p)
    {
      foreach(var property in p.Properties) {
        if(property.Name == RanorexVersion) {
          var version = UpgraderVersions.GetRanorexVersionString();
          property.UnevaluatedValue = version;
          break;
        }
      }
    }

    /// <summary>
    /// The cache path is the full project path with the cache extension appended. The file is made
    /// writable before deletion so a read-only flag cannot block it.
    /// </summary>
    static AbsoluteFilePath? DeleteCodeGenFile(AbsoluteFilePath projectFile)
    {
      var p = projectFile + "." + StringTools.CodeGenCacheExtension;
      var result = AbsoluteFilePath.FromString(p);
      if(File.Exists(p)) {
        FileHandling.EnsureFileIsWritable(result);
        File.Delete(p);
        return result;
      }
      return null;
    }
  }
}
