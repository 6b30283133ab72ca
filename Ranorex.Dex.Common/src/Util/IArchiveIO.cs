/*
 * Declares zip archive creation, appending, directory creation and extraction on typed absolute
 * paths, letting callers swap the implementation.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Common.Util;

/// <summary>
/// Abstracts archive file system operations for easier testability
/// </summary>
public interface IArchiveIO
{
  void Create (AbsoluteFilePath zipFile, IEnumerable<AbsoluteFilePath> files);
  void CreateDirectory (AbsoluteFilePath zipFile, DirName name);
  void Append (AbsoluteFilePath zipFile, RelativeDirPath directoryInArchive, IEnumerable<AbsoluteFilePath> files);
  void ExtractAll (AbsoluteFilePath zipFile, AbsoluteDirPath destinationDir);
  /// <summary>
  /// Unlike Create, takes a base directory and a callback receiving an AbsoluteFilePath, for
  /// per-file progress.
  /// </summary>
  void ZipFiles (AbsoluteDirPath baseDir, AbsoluteFilePath targetZip, IEnumerable<AbsoluteFilePath> files, System.Action<AbsoluteFilePath> onFileProgress);
}
