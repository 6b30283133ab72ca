/*
 * Rewrites the Ranorex version recorded in a solution file's header comment, treating the file as
 * plain text. The version is the text between a "# Ranorex Studio " or "# SharpDevelop " marker
 * and the end of that line. Both reading and upgrading locate it through GetRanorexVersionIndices.
 * The upgrade replaces it with the current version string and turns a SharpDevelop marker into a
 * Ranorex Studio marker.
 */
using System;
using System.IO;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Common.Extensions;

namespace Ranorex.Tools.Version6Upgrader {
  internal sealed class SolutionUpgrader : Upgrader {
    /// <summary>
    /// The trailing space is part of each marker, so the version text starts right after it.
    /// </summary>
    const string RanorexStudio = "# Ranorex Studio ";
    const string SharpDevelop = "# SharpDevelop ";

    public SolutionUpgrader(AbsoluteFilePath file) : base(file) { }

    protected override IUpgraderMetaInfo MetaInfoImpl { get { return GetMetaInfo(); } }

    protected override UpgraderResult DoUpgrade()
    {
      var contentWithWrongRxVersion = System.IO.File.ReadAllText(File.ToString());

      string foundText;
      // Throws when neither marker or no line end is found, so the file is left untouched in that
      // case.
      var indices = GetRanorexVersionIndices(contentWithWrongRxVersion, File, out foundText);
      var rxVersion = contentWithWrongRxVersion.Substring(indices.StartIdx, indices.Length);

      var ranorexVersion = UpgraderVersions.GetRanorexVersionString();

      //" Ranorex Studio 60" --> "60"
      var contentBeginning = contentWithWrongRxVersion.Substring(0, indices.StartIdx);
      if(foundText == SharpDevelop) {
        contentBeginning = contentBeginning.Substring(0, contentBeginning.Length - SharpDevelop.Length)
            + RanorexStudio;
      }

      var newContent = contentBeginning
          + ranorexVersion + contentWithWrongRxVersion.Substring(indices.StartIdx + rxVersion.Length);
      System.IO.File.WriteAllText(File.ToString(), newContent);

      //Return result
      return new UpgraderResult(
          null,
          null,
          null,
          File.ToEnumerable(),
          null);
    }

    /// <summary>
    /// A failed search for the markers yields null instead of an exception.
    /// </summary>
    protected override Version GetVersionImpl()
    {
      var content = System.IO.File.ReadAllText(File.ToString());
      VersionIndices indices;
      try {
        string foundText;
        indices = GetRanorexVersionIndices(content, File, out foundText);
      } catch(Exception) {
        return null;
      }
      var rxVersion = content.Substring(indices.StartIdx, indices.Length);
      int version;
      // A single digit such as "5" becomes version 5.0. Any other text goes straight to the
      // Version constructor, which throws unless it sees a dotted form such as "5.1".
      if(rxVersion.Length == 1 && int.TryParse(rxVersion, out version)) {
        return new Version(version, 0);
      }
      return new Version(rxVersion);
    }

    static IUpgraderMetaInfo GetMetaInfo()
    {
      var metaInfo = new UpgraderMetaInfo {
        FileExtension = new FileExtension("." + StringTools.SolutionExtension),
        UpgradeRange = new VersionRange(UpgraderVersions.RanorexVersion2, UpgraderVersions.RanorexVersion6),
        ResultVersion = UpgraderVersions.Latest,
      };
      return metaInfo;
    }

    /// <summary>
    /// Only the first occurrence is used, and the Ranorex Studio marker wins whenever it exists.
    /// foundText tells the caller which marker matched, because the two markers differ in length.
    /// </summary>
    static VersionIndices GetRanorexVersionIndices(string fileContent, AbsoluteFilePath projFile, out string foundText)
    {
      foundText = RanorexStudio;
      var startTagIndex = fileContent.IndexOf(foundText);
      if(startTagIndex == -1) {
        //version was not retrieved because RanorexStudio string did not exist in the file
        //In that case, search for the old SharpDevelop version number to determine the version
        startTagIndex = fileContent.IndexOf(SharpDevelop);
        foundText = SharpDevelop;
      }
      if(startTagIndex == -1) {
        throw new Exception(string.Format(
            "No {0} or {1} found inside the file {2}.",
            RanorexStudio,
            SharpDevelop,
            projFile));
      }
      var endTagIdx = GetEndIndexOfVersion(fileContent, startTagIndex);
      if(endTagIdx == -1) {
        throw new Exception(string.Format("Content of {0} not valid.", projFile));
      }

      var startIdx = startTagIndex + foundText.Length;
      var length = endTagIdx - startIdx;
      return new VersionIndices {StartIdx = startIdx, Length = length};
    }

    /// <summary>
    /// Searches from the marker's start for the platform newline first, then falls back to a bare
    /// "\n". That way files whose line endings differ from the platform's still give a line end.
    /// </summary>
    static int GetEndIndexOfVersion(string fileContent, int rxVersionStartTagIdx)
    {
      var result = fileContent.IndexOf(Environment.NewLine, rxVersionStartTagIdx,
          StringComparison.Ordinal);
      if(result == -1)
        result = fileContent.IndexOf("\n", rxVersionStartTagIdx,
            StringComparison.Ordinal);
      return result;
    }

    /// <summary>
    /// Position and length of the version text inside the whole file content.
    /// </summary>
    struct VersionIndices {
      public int StartIdx, Length;
    }
  }
}
