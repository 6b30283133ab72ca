/*
 * Mirrors a Ranorex runtime folder into the Runtime subfolder of the project output. Execute first
 * asks Util.ShouldCopyRuntime whether copying applies at all. It then picks the source: the
 * Runtime folder under RanorexRefBinPath if it exists, otherwise the installed runtime. Under a
 * FileTaskGuard on the target, it recreates the folder tree and copies each file that is missing
 * or older in the output. A missing source only warns, while an IOException during copying logs an
 * error and returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.MSBuildTasks
{
    /// <summary>
    /// Copies the Runtime folder of the Ranorex installation to the output, using some special rules.
    /// </summary>
    public class CopyRxBinFolderToOutput : Task
    {
        /// <summary>
        /// Shared with CleanRxBinFiles so that copying and cleaning address the same output
        /// subfolder.
        /// </summary>
        internal static readonly DirName RuntimeSubDir = new DirName((CIString)"Runtime");

        /// <summary>
        /// Holds the same entry as the list in CleanRxBinFiles, so both tasks pass identical
        /// arguments to Util.GetAllDirectories.
        /// </summary>
        private static readonly string[] FolderBlackList = new[] {@".\Testing"};

        [Required]
        public string OutputDirectory { get; set; }

        [Required]
        public string Project { get; set; }

        [Required]
        public string Platform { get; set; }

        [Required]
        public string IntermediateOutputPath { get; set; }

        /// <summary>
        /// Optional. When set and it contains a Runtime subfolder, that folder is copied instead of
        /// the installed runtime.
        /// </summary>
        public String RanorexRefBinPath { get; set; }

        public override bool Execute()
        {
            // Skipping is reported as success, so a project that does not need the runtime builds
            // normally.
            if (!Util.ShouldCopyRuntime(Path.GetDirectoryName(Project).ToAbsoluteDirPath(), OutputDirectory.ToDirPath()))
                return true;

            string runtime;
            if (!TryGetRuntimeSource(out runtime))
            {
                Log.LogWarning(Properties.Resources.WarningCouldNotCopyRuntime);
                return true;
            }

            var dir = AbsoluteDirPath.FromString(runtime);

            IEnumerable<AbsoluteDirPath> dirs = Util.GetAllDirectories(dir, FolderBlackList, true);
            IEnumerable<AbsoluteFilePath> files = Util.GetAllFiles(dirs);

            var fullOutputPath = Util.GetFullOutputPath(Project, OutputDirectory) / RuntimeSubDir;

            using (FileTaskGuard.Enter(fullOutputPath))
                return TryCopyIfNewerWholeDirectoryContent(dirs, files, fullOutputPath, dir);
        }

        /// <summary>
        /// Example: with RanorexRefBinPath C:\Ref and an existing C:\Ref\Runtime, that folder is
        /// returned. If the property is empty, or the subfolder is missing, the installed runtime
        /// location is tried instead.
        /// </summary>
        private bool TryGetRuntimeSource(out string runtime)
        {
            if (!String.IsNullOrEmpty(RanorexRefBinPath))
            {
                var ranorexRefRuntimePath = Path.Combine(RanorexRefBinPath, RuntimeSubDir.Value);
                if (Directory.Exists(ranorexRefRuntimePath))
                {
                    runtime = ranorexRefRuntimePath;
                    return true;
                }
            }
            return RanorexEnvironment.TryGetRanorexRuntimePath(out runtime);
        }

        private bool TryCopyIfNewerWholeDirectoryContent(IEnumerable<AbsoluteDirPath> sourceDirs, IEnumerable<AbsoluteFilePath> files,
                                                         AbsoluteDirPath fullOutputPath, AbsoluteDirPath binPath)
        {
            // Folders are created before any file is copied so each target file's parent already
            // exists. CreateDirectory does nothing for folders that are already present.
            try
            {
                //create dirs
                foreach (var sDir in sourceDirs)
                    Directory.CreateDirectory((fullOutputPath / binPath.RelativePathToDir(sDir)).Value);

                //copy files
                foreach (var srcFile in files)
                {
                    // Each file keeps its path relative to the source root, e.g. <root>\a\b.dll
                    // becomes <output>\Runtime\a\b.dll.
                    var srcOutFile = fullOutputPath / binPath.RelativePathToFile(srcFile);
                    var fiSrc = new FileInfo(srcFile.Value);
                    var fiOut = new FileInfo(srcOutFile.Value);

                    //DateTime Test is fine, because the probably never new installers are not with the same writing time I think
                    if (!fiOut.Exists || fiSrc.LastWriteTime > fiOut.LastWriteTime)
                        File.Copy(srcFile.Value, srcOutFile.Value, true);
                }
                // Only IOException and its subclasses are caught; unlike the missing-source case,
                // such an error fails the task.
                return true;
            }
            catch (IOException e) // only catch certain known exception types (e.g. UnauthorizedAccessException) and NOT ALL exceptions!
            {
                Log.LogErrorFromException(e);
                return false;
            }
        }
    }
}
