using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Ranorex.Common.Types;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs.Domain;
using Ranorex.Tools.CommonVersionUpgrader.Parser;

namespace Ranorex.MSBuildTasks
{
    /// <summary>
    /// Updates image resources for each repository behind the given files, handling each repository
    /// at most once.
    /// </summary>
    public class CreateImageResources : Task
    {
        public CreateImageResources()
        {
            // Ensure that the Ranorex Environment has been initialized properly.
            Util.Initialize();
        }

        [Required]
        public ITaskItem[] FileItems { get; set; }

        [Required]
        public string OutputDirectory { get; set; }

        /// <summary>
        /// An empty OutputDirectory falls back to the process working directory.
        /// </summary>
        public override bool Execute()
        {
            if (string.IsNullOrEmpty(OutputDirectory))
                OutputDirectory = Environment.CurrentDirectory;

            if (FileItems != null)
            {
                // Prepare a (distinct) special list of all the xml fils that we need to consider for image resource updates.
                // Because accessing single files from within a repository is possible, a list (with the fitting keys) is used here!
                var filesToProcess = new Dictionary<string, string>();

                foreach (var fileItem in FileItems)
                {
                    string filePath = fileItem.GetMetadata("FullPath");
                    // Items whose file does not exist are skipped without a warning.
                    if (File.Exists(filePath))
                    {
                        string repositoryName;
                        // A recording item is mapped to the repository it refers to, so images
                        // come from that repository file.
                        if (filePath.EndsWith(FileExtensions.RecordingExtension, StringComparison.OrdinalIgnoreCase))
                        {
                            // We have to consider that the item is a single element from a external repository!
                            // ==> resolve the path to the repository and add this as an entry to the list!
                            repositoryName = new RecordTableParser(AbsoluteFilePath.FromString(filePath)).ResolveExternalRepositoryFilename().Select(f => f.Value).FirstOrDefault();
                        }
                        else
                        {
                            // The item is a normal rxrep file!
                            repositoryName = filePath;
                        }

                        // When no repository name can be resolved, the item file itself is
                        // processed.
                        if (string.IsNullOrEmpty(repositoryName))
                        {
                            // Fallback handling: Just process the current xml file itself.
                            filesToProcess[filePath] = filePath;
                        }
                        else if (File.Exists(repositoryName))
                        {
                            // Keying the dictionary by path removes duplicates, so several items
                            // pointing to one repository cause only one update.
                            filesToProcess[repositoryName] = repositoryName;
                        }
                    }
                }

                // The lock is taken only after collecting the files, so it is held just while
                // resources are written.
                using (FileTaskGuard.Enter(DirPath.FromString(OutputDirectory).ToAbsolute()))
                {
                    // Process the distinct list of repositories
                    foreach (var filePath in filesToProcess.Values)
                    {
                        ElementRepository.UpdateImageResource(filePath, OutputDirectory);
                    }
                }
            }

            return true;
        }
    }
}
