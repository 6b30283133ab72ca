using Ranorex.Common.Types;

namespace Ranorex.Dex.Common.Util;

/// <summary>
/// Provides fixed paths relating to the user / machine this code runs on.
/// </summary>
public interface IPathService {
    /// <summary>
    /// The currently active config file.
    /// </summary>
    AbsoluteFilePath ConfigFile { get; }

    /// <summary>
    /// The custom path to use for the application data directory.
    /// </summary>
    AbsoluteDirPath AppDataStore { get; }

    /// <summary>
    /// The directory that is used for storing execution artifacts (logs, reports etc.) during test execution.
    /// </summary>
    AbsoluteDirPath DownloadLocation { get; }

    /// <summary>
    /// The directory that is used for archiving the populated settings and test suite including dependencies for job uploads.
    /// </summary>
    AbsoluteDirPath UploadLocation { get; }
    
    /// <summary>
    /// The legacy path to the appdata config file in the user profile.
    /// </summary>
    AbsoluteFilePath LegacyConfigFile { get; }
}
