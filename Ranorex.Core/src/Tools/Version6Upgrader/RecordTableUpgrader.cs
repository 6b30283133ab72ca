/*
 * Upgrades recording files, identified by their extension, from any version up to version 6 to the
 * latest version. It runs the record-table node upgrader together with the element-repository node
 * upgrader, and reads the source version from the root's rxversion or version attribute.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Libs.Xml;

namespace Ranorex.Tools.Version6Upgrader
{
    internal sealed class RecordTableUpgrader : XmlDocUpgrader
    {
        public RecordTableUpgrader(AbsoluteFilePath file)
            : base(file, new IXmlNodeUpgrader[] { new RecordTableNodeUpgrader(file), new ElementRepositoryNodeUgrader(file) })
        {
        }

        protected override IUpgraderMetaInfo MetaInfoImpl
        {
            get
            {
                return new UpgraderMetaInfo
                {
                    FileExtension = new FileExtension((CaseInsensitiveString)("." + StringTools.RecordingExtension)),
                    UpgradeRange = new VersionRange(VersionChoice.Min,UpgraderVersions.RanorexVersion6),
                    ResultVersion = UpgraderVersions.Latest
                };
            }
        }

        protected override Version GetVersionImpl()
        {
            Version version;
            // rxversion is listed before version in the preview list. A missing or unparsable
            // value leaves version null.
            Version.TryParse(XmlTools.PreviewXmlAttribute(File.Value, new[] { new PreviewXmlData("recordtable", "rxversion"), new PreviewXmlData("recordtable", "version") }),
                             out version);

            if (version == null)
                version = new Version(2, 0);

            return version;
        }

    }
}
