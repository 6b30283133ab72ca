using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Common.Util;

namespace Ranorex.Dex.Common.Util;

/// <summary>
/// Implements IO functions that are specific to a Dex installation.
/// For generic IO functions, see <see cref="ISystemIO"/>.
/// </summary>
public interface IDexSystemIO : ISystemIO
{
    /// <summary>
    /// Lists the installed Ranorex versions in the system.
    /// </summary>
    IEnumerable<System.Version> InstalledRanorexVersions();

    /// <summary>
    /// Checks if a file is in use by another process.
    /// </summary>
    /// <param name="file">The path to this file.</param>
    /// <returns>
    /// True if the file is in use, i.e. another process is actively
    /// holding onto the file. False if the file can be both read and written.
    /// </returns>
    bool IsFileLocked(AbsoluteFilePath file);
}
