/*
 * Upgrades a file and everything it links to. It first builds a FileGraph, returns early when the
 * graph has no files to upgrade, and can ask the user to confirm. It then starts a task that backs
 * up all linked files to a zip before any file is touched, upgrades each file in turn, and merges
 * the graph's messages and root into the result. TryUpgrade wraps this for a single file: it waits
 * for the task, writes a report, shows a message box and opens the report when there are errors or
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Common.Extensions;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Algorithm to upgrade non solutions files, projects files and solution files.
    /// </summary>
    internal class UpgradeAlgorithm
    {
        /// <summary>
        /// Upgrades the specified file.
        /// </summary>
        /// <param name="upgradeSettings">The upgrade settings.</param>
        /// <returns>Task with the <see cref="UpgraderResult"/>.</returns>
        public static Task<UpgraderResult> Upgrade(UpgradeSettings upgradeSettings)
        {
            var info = GetUpgradeInformation(upgradeSettings.FileToUpgrade);
            return Upgrade(upgradeSettings, info);
        }

        /// <summary>
        /// Don't use this for DirectoryFileTreeViewAdapter, as there is a special implementation for that in Studio.
        /// Only user for Object repository and recording file.
        /// </summary>
        /// <param name="fileToUpgrade">The file to upgrade.</param>
        /// <param name="caption">The caption of the shown message boxes.</param>
        /// <returns><c>true</c> if the upgrade completed without errors; otherwise <c>false</c>.</returns>
        internal static bool TryUpgrade(AbsoluteFilePath fileToUpgrade, string caption)
        {
            var upgradeSettings = new UpgradeSettings(fileToUpgrade, true, true);
            var info = GetUpgradeInformation(upgradeSettings.FileToUpgrade);
            // Result blocks the calling thread until the background task, backup included, has
            // finished.
            UpgraderResult result = Upgrade(upgradeSettings, info).Result;

            if (result.CanceledByUser)
            {
                return false;
            }

            // If nothing was upgraded and the graph listed no candidates, true is returned without
            // writing a report or showing a dialog.
            if (!result.AnythingUpgraded && !info.FilesToUpgrade.Any())
            {
                // no changes have been made
                return true;
            }

            var path = upgradeSettings.ReportPath;
            if (!result.Empty)
            {
                // The merged-in result carries only the report path, which is the same path shown
                // in the message boxes and opened below.
                result = result.Merge(new UpgraderResult(null, null, null, null, null, path));
                result.WriteReportToFile();
            }

            if (result.HasErrors)
            {
                System.Windows.Forms.MessageBox.Show(
                    string.Format(
                        "Upgrade of \"{0}\" did not complete successfully. See \"{1}\" for more details.",
                        upgradeSettings.FileToUpgrade.File, path),
                    caption,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
            }
            else if (result.HasWarnings)
            {
                System.Windows.Forms.MessageBox.Show(
                    string.Format(
                        "Upgrade of \"{0}\" completed successfully, but has warnings. See \"{1}\" for more details.",
                        upgradeSettings.FileToUpgrade.File, path),
                    caption,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
            }

            // The report is opened with its default handler only when it has something to show,
            // that is errors or warnings.
            if (result.HasErrors || result.HasWarnings)
            {
                System.Diagnostics.Process.Start(path.Value);
            }

            // Warnings alone still count as success.
            return !result.HasErrors;
        }

        internal static FileGraph GetUpgradeInformation(AbsoluteFilePath fileToUpgrade)
        {
            return FileGraph.Create(fileToUpgrade);
        }

        private static Task<UpgraderResult> Upgrade(UpgradeSettings upgradeSettings, FileGraph info)
        {
            // When there is nothing to upgrade, the method returns a completed task with no dialog
            // and no backup, but the graph's messages and root are still kept.
            if (!info.FilesToUpgrade.Any())
            {
                return Task.FromResult(info.Messages.Merge(new UpgraderResult(root: info.Root)));
            }

            if (upgradeSettings.AskUserForUpgrade)
            {
                bool shouldUpgrade = UserConfirmsUpgrade(info);
                if (!shouldUpgrade)
                {
                    return Task.FromResult(UpgraderResult.CreateCanceledByUser());
                }
            }
            // we do not want to lock the UI while upgrading.
            return Task.Factory.StartNew(
                () => {
                    // The backup covers AllLinkedFiles, not only FilesToUpgrade, and is made
                    // before the first file is written.
                    CreateBackup(upgradeSettings, info.AllLinkedFiles);
                    return
                        UpgradeAllFiles(info.FilesToUpgrade, upgradeSettings)
                        .Merge(info.Messages)
                        .Merge(new UpgraderResult(root: info.Root));
                });
        }

        private static void CreateBackup(UpgradeSettings upgradeSettings, IEnumerable<AbsoluteFilePath> allFiles)
        {
            if (!upgradeSettings.PerformBackup)
            {
                return;
            }

            var callBack = upgradeSettings.ProgressCallBack;
            if (callBack != null)
            {
                // The backup step reports zero total work and zero work done, because it is a
                // single step.
                var progressMessage = new ProgressMessage(upgradeSettings.FileToUpgrade.File, 0, 0, ProgressMessage.BackUpOf);
                callBack(progressMessage);
            }

            BackupGenerator.CreateBackup(allFiles, upgradeSettings.ZipFileName);
        }

        private static bool UserConfirmsUpgrade(FileGraph info)
        {
            var upgrader = new UpgraderConfirmationDialog(info);
            upgrader.ShowDialog();
            // If the dialog closes without a true or false result, it counts as declining the
            // upgrade.
            if (upgrader.DialogResult.HasValue)
            {
                return upgrader.DialogResult.Value;
            }
            return false;
        }

        private static UpgraderResult UpgradeAllFiles(IEnumerable<AbsoluteFilePath> filesToUpgrade, UpgradeSettings upgradeSettings)
        {
            var result = new UpgraderResult(root: upgradeSettings.FileToUpgrade);
            var callBack = upgradeSettings.ProgressCallBack;
            // Count() enumerates the sequence once here and the foreach enumerates it again.
            var totalFilesCount =  filesToUpgrade.Count();
            var currentFileListPos = 0;

            foreach (var file in filesToUpgrade)
            {
                // Any exception for one file becomes an Error message for that file, and the loop
                // goes on to the next file.
                try
                {
                    UpgraderFactory.Instance.AssertAcceptsVersion(file);
                    Upgrader upgrader = UpgraderFactory.Instance.GetUpgrader(file);

                    // this should never happen!
                    if (upgrader is NoOpUpgrader)
                    {
                        throw new InvalidOperationException("If we get a NoOpUpgrader here, then this item shouldn't be in the list of items to upgrade.");
                    }

                    if (callBack != null)
                    {
                        // The position only advances when a callback exists; for three files the
                        // callback receives 0, 1 and 2 out of 3, counted before each upgrade runs.
                        var progressMessage = new ProgressMessage(file.File, totalFilesCount, currentFileListPos++);
                        callBack(progressMessage);
                    }

                    // we are forced to write the file, ensure that it's writable before trying to upgrade it
                    FileHandling.EnsureFileIsWritable(file);

                    var upgraderResult = upgrader.Upgrade();
                    result = result.Merge(upgraderResult);
                }
                catch (Exception ex)
                {
                    var upgraderResult =
                        new UpgraderResult(
                            messages:
                                new Message(Message.MessageLevel.Error, ex.Message, file).ToEnumerable());

                    result = result.Merge(upgraderResult);
                }
            }
            return result;
        }
    }
}
