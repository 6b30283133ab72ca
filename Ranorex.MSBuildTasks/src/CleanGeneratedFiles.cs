/*
 * Deletes files that earlier build steps generated. Shortcuts and .ref report files are removed
 * from the output directory, and the __RxPrograms.g.* and TemporaryGeneratedFile_* files from the
 * intermediate directory. Integration metadata files (.trsd, TestRail.yaml and similar) are
 * removed from the output directory. Each group goes through ExecuteSafe with TryDeleteFiles, so a
 * failure in one group is logged as a warning and the next group still runs. Every deletion
 * happens while a FileTaskGuard holds the directory lock.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Ranorex.Common.Types;
using Ranorex.MSBuildTasks.Properties;

namespace Ranorex.MSBuildTasks
{
    public class CleanGeneratedFiles : FileSystemTask
    {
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
            // The output-directory lock is released when this block ends, before the
            // intermediate-directory lock is taken, so the task never holds both locks at once.
            using (FileTaskGuard.Enter(DirPath.FromString(OutputDirectory).ToAbsolute()))
            {
                //Delete created link files
                ExecuteSafe(FindGeneratedShortcuts, TryDeleteFiles, Resources.WarningCouldNotCleanShortcuts);
                
                //Delete created report meta data files
                ExecuteSafe(FindReportFiles, TryDeleteFiles, Resources.WarningCouldNotCleanReportMetadata);
            }
            // Both finders in this block run under the intermediate-directory lock, even though
            // FindIntegrationMetadataFiles reads OutputDirectory.
            using (FileTaskGuard.Enter(DirPath.FromString(IntermediateOutputPath).ToAbsolute()))
            {
                //Delete generated code files
                ExecuteSafe(FindGeneratedFiles, TryDeleteFiles, Resources.WarningCouldNotCleanCode);
                
                //Delete created integration meta data files
                ExecuteSafe(FindIntegrationMetadataFiles, TryDeleteFiles, Resources.WarningCouldNotCleanIntegrationMetadata);
            }

            // Returns true in every case because ExecuteSafe turns each failure into a warning, so
            // cleaning never fails the build.
            return true;
        }

        /// <summary>
        /// Path.GetFullPath resolves relative results of Directory.GetFiles against the current
        /// directory. The Select is lazy and runs when ExecuteSafe calls ToList.
        /// </summary>
        private static IEnumerable<AbsoluteFilePath> ToAbs(IEnumerable<string> files)
        {
            return files.Select(f => AbsoluteFilePath.FromString(Path.GetFullPath(f)));
        }

        private IEnumerable<AbsoluteFilePath> FindGeneratedShortcuts()
        {
            return CreateEndpointShortcuts.FindGeneratedShortcuts(DirPath.FromString(OutputDirectory));
        }

        private IEnumerable<AbsoluteFilePath> FindReportFiles()
        {
            var files = new List<string>();
            // Directory.GetFiles throws if OutputDirectory does not exist; ExecuteSafe catches
            // this and logs the report-metadata warning instead.
            files.AddRange(Directory.GetFiles(OutputDirectory, "*.ref"));
            return ToAbs(files);
        }

        private IEnumerable<AbsoluteFilePath> FindGeneratedFiles()
        {
            var files = new List<string>();
            // These exact names match the files CreateRanorexEntryPointTask writes. Only the top
            // level of the directory is searched, not subfolders.
            files.AddRange(Directory.GetFiles(IntermediateOutputPath, "__RxPrograms.g.cs"));
            files.AddRange(Directory.GetFiles(IntermediateOutputPath, "__RxPrograms.g.vb"));
            files.AddRange(Directory.GetFiles(IntermediateOutputPath, "TemporaryGeneratedFile_*"));
            return ToAbs(files);
        }

        private IEnumerable<AbsoluteFilePath> FindIntegrationMetadataFiles()
        {
            var files = new List<string>();
            files.AddRange(Directory.GetFiles(OutputDirectory, "*.trsd"));
            files.AddRange(Directory.GetFiles(OutputDirectory, "*.jsd "));
            files.AddRange(Directory.GetFiles(OutputDirectory, "TestRail.yaml"));
            return ToAbs(files);
        }
    }
}
