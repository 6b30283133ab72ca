/*
 * Upgrades Visual Basic project files whose detected Ranorex version lies in the range from
 * version 2 to version 6. It reuses the same ProjectUpgraderImpl detection and rewrite as the C#
 * upgrader and differs only in the file extension it claims.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs.TestSuite;
using Ranorex.Tools.CommonVersionUpgrader;

namespace Ranorex.Tools.Version6Upgrader {
  class VisualBasicProjectUpgrader : Upgrader {
    public VisualBasicProjectUpgrader(AbsoluteFilePath file) : base(file) { }

    protected override IUpgraderMetaInfo MetaInfoImpl { get { return GetMetaInfo(); } }

    protected override UpgraderResult DoUpgrade() { return ProjectUpgraderImpl.UpgradeProject(File); }

    protected override Version GetVersionImpl() { return ProjectUpgraderImpl.GetVersion(File); }

    /// <summary>
    /// A new meta info object is built on each call, with the Visual Basic project extension and
    /// the latest version as the result.
    /// </summary>
    static IUpgraderMetaInfo GetMetaInfo()
    {
      var metaInfo = new UpgraderMetaInfo {
        FileExtension = new FileExtension("." + StringTools.VisualBasicProject),
        UpgradeRange =
            new VersionRange(UpgraderVersions.RanorexVersion2, UpgraderVersions.RanorexVersion6),
        ResultVersion = UpgraderVersions.Latest,
      };
      return metaInfo;
    }
  }
}
