/*
 * Validates upgrader meta information and provides a settable implementation of it with a readable
 * ToString.
 */
using System;
using Ranorex.Common.Extensions;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal static class IUpgraderMetaInfoExtensions
    {
        internal static bool IsMetaInformationValid(this IUpgraderMetaInfo metaInfo)
        {
            if (metaInfo == null) return false;
            if (metaInfo.FileExtension == Common.Types.FileExtension.NoExtension) return false;
            if (metaInfo.FileExtension.ToString().IsNullOrWhiteSpace()) return false;
            if (metaInfo.UpgradeRange == null) return false;
            if (metaInfo.ResultVersion == null) return false;
            // The result version must lie outside the accepted range; otherwise an upgraded file
            // would still fall inside that range and count as needing the same upgrade again.
            if (metaInfo.UpgradeRange.Contains(metaInfo.ResultVersion)) return false;
            return true;
        }
    }

    internal sealed class UpgraderMetaInfo : IUpgraderMetaInfo
    {
        public Common.Types.FileExtension FileExtension { get; set; }
        public VersionRange UpgradeRange { get; set; }
        public Version ResultVersion { get; set; }

        /// <summary>
        /// Produces text of the form {Upgrade 'extension' from range to version}.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("{Upgrade '");
            sb.Append(FileExtension);
            sb.Append("' from ");
            sb.Append(UpgradeRange);
            sb.Append(" to ");
            sb.Append(ResultVersion);
            sb.Append("}");
            return sb.ToString();
        }
    }
}
