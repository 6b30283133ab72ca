/*
 * Upgrades C# project files whose detected Ranorex version lies in the range from version 2 to
 * version 6. Version detection and the rewrite are both handed to ProjectUpgraderImpl, which the
 * Visual Basic project upgrader also uses.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Tools.CommonVersionUpgrader;

namespace Ranorex.Tools.Version6Upgrader {
  class CSharpProjectUpgrader : Upgrader {
    public CSharpProjectUpgrader(AbsoluteFilePath file) : base(file) { }

    /// <summary>
    /// A new meta info object is built on every access instead of being cached.
    /// </summary>
    protected override IUpgraderMetaInfo MetaInfoImpl { get { return GetMetaInfo(); } }

    protected override UpgraderResult DoUpgrade() { return ProjectUpgraderImpl.UpgradeProject(File); }

    protected override Version GetVersionImpl() { return ProjectUpgraderImpl.GetVersion(File); }

    /// <summary>
    /// Claims the C# project extension and declares the result version as the latest known one.
    /// </summary>
    static IUpgraderMetaInfo GetMetaInfo()
    {
      var metaInfo = new UpgraderMetaInfo {
        FileExtension = new FileExtension("." + StringTools.CSharpProject),
        UpgradeRange =
            new VersionRange(UpgraderVersions.RanorexVersion2, UpgraderVersions.RanorexVersion6),
        ResultVersion = UpgraderVersions.Latest,
      };

      return metaInfo;
    }
  }
}
