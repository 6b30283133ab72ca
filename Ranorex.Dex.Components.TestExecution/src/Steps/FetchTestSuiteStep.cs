/*
 * Prepares a local directory that holds the extracted contents of a test execution package, so the
 * run can start from it. ExecuteStep picks the destination folder. It first deletes stale
 * subfolders of the local run directory and then extracts the package. When the reuse flag is set
 * and the folder already exists, it skips extraction. Finally it replaces
 * config.TestExecutionPackage with the destination path, so later steps get a directory instead of
 * a package name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using NLog;

using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Util.Math;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Components.TestExecution.Steps;

internal sealed class FetchTestSuiteStep : ExecutionStep
{
    private readonly IFileStorage store;
    private readonly IArchiveIO archive;
    private readonly AbsoluteDirPath localTestRunDir;
    private readonly TimeSpan cleanupThreshold = TimeSpan.FromHours(1);

    /// <summary>
    /// Created once per step instance, so every non-reuse execution of this instance targets the
    /// same folder name.
    /// </summary>
    private readonly GlobalIdentifier tempId = Guid.NewGuid();

    public FetchTestSuiteStep(IFileStorage store, IArchiveIO archive, AbsoluteDirPath localTestRunDir, Interval<MsgProgress> interval, TimeSpan cleanupThreshold) : base(interval)
    {
        this.store = store.CheckNotNull(nameof(store));
        this.archive = archive.CheckNotNull(nameof(archive));
        this.localTestRunDir = localTestRunDir.CheckNotNull(nameof(localTestRunDir));
        this.cleanupThreshold = cleanupThreshold;
    }

    protected override TestExecutionStepResult ExecuteStep(StepExecutionInformation config, ProgressLogger progress)
    {
        // The optimizations value is read as a flags enum, so other bits set alongside
        // ReuseDirectoryForExecution do not affect this check.
        bool reuse = ((Optimizations)config.Optimizations).HasFlag(Optimizations.ReuseDirectoryForExecution);
        bool reused = false;
        var destination = GetDestinationDir(reuse, config.TestExecutionPackage);

        progress.Log("Cleanup directory...", 0);
        // Only the reuse destination is protected, so an extraction older than the threshold can
        // still be reused instead of being deleted.
        CleanUpTestRunDir(localTestRunDir, reuse ? new List<AbsoluteDirPath> { destination } : new());

        progress.Log($"Extracting files from '{config.TestExecutionPackage}' to local execution directory {destination}.", 20);
        if (reuse && fileSystem.Directory.Exists(destination))
        {
            var exe = destination / FileName.FromString(Path.GetFileName(config.TestExecutionPackage));
            progress.Log($"Reuse files.", 100);
            reused = true;
        }
        else
        {
            fileSystem.EnsureDirectoryExists(destination);
            // The store is keyed by the last '/' segment only; for example, "runs/42/Suite.zip" is
            // fetched as "Suite.zip".
            var file = store.GetFile(config.TestExecutionPackage.Split('/').Last());
            archive.ExtractAll(file, destination);
            progress.Log("All files copied.", 100);
        }
        // From here on, the configuration passed to the next step carries the extracted directory,
        // not the package name.
        config.TestExecutionPackage = destination.Value;
        return new TestExecutionStepResult(Result.Success(reused ? ClientDomainMsg.TestExecutionStep1of6Reuse : ClientDomainMsg.TestExecutionStep1of6), config);
    }

    /// <summary>
    /// With reuse, "Suite.zip" maps to localTestRunDir/Suite and can be found by later runs;
    /// without it, the folder is named after tempId.
    /// </summary>
    private AbsoluteDirPath GetDestinationDir(bool reuse, string packageName) => localTestRunDir / (reuse ? new DirName(Path.GetFileNameWithoutExtension(packageName)) : new DirName(tempId.ToString()));

    private void CleanUpTestRunDir(AbsoluteDirPath testRunDir, IEnumerable<AbsoluteDirPath> keepFolders)
    {
        try
        {
            DateTime now = systemIO.CurrentTimeUtc;
            // Only top-level folders are considered. With a one-hour threshold, a folder created
            // 90 minutes ago is deleted and one created 30 minutes ago is kept. ToList fixes the
            // set before any deletion starts.
            fileSystem.Directory.GetDirectories(testRunDir, Pattern.MatchAny, SearchOption.TopDirectoryOnly).Log("All")
                .Where(d => !keepFolders.Contains(d)).Log("Valid")
                .Where(d => now - fileSystem.Directory.GetCreationTimeUtc(d) > cleanupThreshold).Log("Old")
                .ToList()
                .ForEach(d => TryDelete(d));
        }
        catch (Exception ex)
        {
            // A failure while listing folders or reading times only logs a warning, and extraction
            // still proceeds.
            logger.Warn(ex, $"Failed to clean temporary test directory {testRunDir.Value}.");
        }
    }

    /// <summary>
    /// Each folder has its own catch, so one locked folder does not stop the others from being
    /// deleted.
    /// </summary>
    private void TryDelete(AbsoluteDirPath d)
    {
        try
        {
            fileSystem.DeleteDirectory(d, true);
        }
        catch (Exception ex)
        {
            logger.Warn(ex, $"Failed to clean directory {d.Value}.");
        }
    }
}

internal static class DirListExt
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Passes the sequence through unchanged after a debug line, so each filter stage in a chain
    /// can be logged; a null sequence is logged as empty text.
    /// </summary>
    public static IEnumerable<AbsoluteDirPath> Log(this IEnumerable<AbsoluteDirPath> l, string title)
    {
        logger.Debug($"{title}: {l?.ToSetString() ?? string.Empty}");
        return l;
    }
}
