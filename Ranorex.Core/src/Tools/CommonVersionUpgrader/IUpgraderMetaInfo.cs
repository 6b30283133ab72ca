using Ranorex.Common.Types;
using System;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Contains meta information about the supported file type.
    /// </summary>
    interface IUpgraderMetaInfo
    {
        /// <summary>
        /// The extension of the file which to be upgraded. May be empty or a single extension such as xml. Empty extension means, no extension is checked.
        /// </summary>
        FileExtension FileExtension { get; }

        /// <summary>
        /// The versions for which the upgrader can be applied onto a model. Must not be <code>null</code>.
        /// <para>If the range is empty (<see cref="VersionRange.IsEmpty"/>) no version is validated.</para>
        /// </summary>
        VersionRange UpgradeRange { get; }

        /// <summary>
        /// The version that is the result of the upgrade.
        /// </summary>
        Version ResultVersion { get; }
        
    }
}
