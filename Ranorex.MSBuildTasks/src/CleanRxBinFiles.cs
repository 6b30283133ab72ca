/*
 * Removes from the project output the runtime copy that CopyRxBinFolderToOutput places in its
 * Runtime subfolder. It lists the folders and files of the installed runtime and maps each path
 * from the runtime root onto the output Runtime folder. It then deletes the mapped files first and
 * the mapped folders second. Because TryDeleteFolders deletes non-recursively, deepest first, a
 * folder only goes once it is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Ranorex.Common.Types;
using IO = System.IO;

namespace Ranorex.MSBuildTasks
{
    public class CleanRxBinFiles : FileSystemTask
    {
        private static readonly string[] FolderBlackList = new[] {@".\Testing"};

        [Required]
        public string OutputDirectory { get; set; }

        [Required]
        public string Project { get; set; }

        [Required]
        public string Platform { get; set; }

        [Required]
        public string IntermediateOutputPath { get; set; }

        public override bool Execute()
        {
            string tmpRuntime;
            // Without a runtime location there is nothing to map paths from, so the task only
            // warns and still reports success.
            if (!Ranorex.Libs.RanorexEnvironment.TryGetRanorexRuntimePath(out tmpRuntime))
            {
                Log.LogWarning(Properties.Resources.WarningCouldNotCleanRuntime);
                return true;
            }

            var runtimePath = AbsoluteDirPath.FromString(tmpRuntime);
            // The "/" operator appends the Runtime subfolder, the same target
            // CopyRxBinFolderToOutput writes to.
            var outputPath = Util.GetFullOutputPath(Project, OutputDirectory) / CopyRxBinFolderToOutput.RuntimeSubDir;

            using (FileTaskGuard.Enter(outputPath))
            {
                ExecuteSafe(
                    () => ChangeBasePath(runtimePath, outputPath,
                                         Util.GetAllFiles(Util.GetAllDirectories(runtimePath, FolderBlackList, true))),
                    TryDeleteFiles, Properties.Resources.WarningCouldNotCleanRuntimeFiles);

                // Runs after file deletion; a folder that still holds files, such as ones added by
                // the project itself, fails to delete and is logged as a warning.
                ExecuteSafe(() => ChangeBasePath(runtimePath, outputPath,
                                                 Util.GetAllDirectories(runtimePath, FolderBlackList, true)),
                            dirs => TryDeleteFolders(dirs),
                            Properties.Resources.WarningCouldNotCleanRuntimeDirs);
            }

            return true;
        }

        /// <summary>
        /// Example: with runtime root C:\R and output C:\Out\Runtime, C:\R\x\y maps to
        /// C:\Out\Runtime\x\y. A path without the root makes WithChangedBasePath throw, and
        /// ExecuteSafe logs that.
        /// </summary>
        private static IEnumerable<AbsoluteDirPath> ChangeBasePath(AbsoluteDirPath binPath, AbsoluteDirPath outputPath,
                                                                   IEnumerable<AbsoluteDirPath> dirs)
        {
            return dirs.Select(d => d.WithChangedBasePath(binPath, outputPath));
        }

        private static IEnumerable<AbsoluteFilePath> ChangeBasePath(AbsoluteDirPath binPath, AbsoluteDirPath outputPath,
                                                                    IEnumerable<AbsoluteFilePath> files)
        {
            return files.Select(f => f.WithChangedBasePath(binPath, outputPath));
        }
    }
}
