/*
 * Holds the options for one upgrade run and derives the paths for the HTML report and the backup
 * zip. Both paths sit beside the file being upgraded, or in the temp folder when that directory is
 * missing.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using System;
using System.IO;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    using DateTime = System.DateTime;
    internal class UpgradeSettings
    {
        public UpgradeSettings(
            AbsoluteFilePath fileToUpgrade,
            bool askUserForUpgrade = true,
            bool performBackup = true,
            Action<ProgressMessage> progressCallBack = null)
        {
            AskUserForUpgrade = askUserForUpgrade;
            PerformBackup = performBackup;
            ProgressCallBack = progressCallBack;
            FileToUpgrade = fileToUpgrade;

            var fileName = fileToUpgrade.File.Name;
            var dir = fileToUpgrade.Directory;
            // If the file's directory does not exist, the report and backup are written to the
            // system temp path instead.
            if (!System.IO.Directory.Exists(dir.Value))
                dir = System.IO.Path.GetTempPath().ToAbsoluteDirPath();

            // The invariant culture keeps month abbreviations stable across locales. Minute
            // resolution means two runs in the same minute produce the same names.
            var dateString = DateTime.Now.ToString("yyyy_MMM_dd_HH_mm", System.Globalization.CultureInfo.InvariantCulture);

            // Both names reuse one dateString, so the report and the zip of a run always carry
            // matching stamps.
            ReportPath = dir / new FileName((string)fileName + "_UpgradeResults_" + dateString, new FileExtension(".html"));
            ZipFileName = dir / new FileName((string)fileName + "_Backup_" + dateString, new FileExtension(".zip"));
        }

        public bool AskUserForUpgrade { get; }

        public bool PerformBackup { get; }

        public Action<ProgressMessage> ProgressCallBack { get; }

        public AbsoluteFilePath FileToUpgrade { get; }

        public AbsoluteFilePath ZipFileName { get; }

        public AbsoluteFilePath ReportPath { get; }
    }
}
