/*
 * Uploads the files produced by a test run. ExecuteStep resolves the configured artifact patterns
 * against the execution package directory and keeps only existing files, ordered from most
 * recently written. It fails with an Error result when no files remain. Otherwise all uploads run
 * concurrently and the step blocks until every one finishes, returning the published URIs with a
 * success result. Each upload first waits for its file to be released.
 */
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Dex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Localization;
using Ranorex.Dex.Common.Util.Math;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Components.TestExecution.Steps
{
    using static OptCombinators;

    internal sealed class PublishTestResultsStep : ExecutionStep, ITestExecutionStep, IFinalizingStep
    {
        /// <summary>
        /// This is the number of two-second waits allowed for a locked file before its upload
        /// fails, about ten seconds per file.
        /// </summary>
        private const int MaxRetry = 5;
        private readonly IFilePublisher publisher;
        private readonly PublishLocation publishLocation;

        public PublishTestResultsStep(IFilePublisher publisher, PublishLocation publishLocation, Interval<MsgProgress> interval) 
            : base(interval)
        {
            this.publisher = publisher.CheckNotNull(nameof(publisher));
            this.publishLocation = publishLocation.CheckNotNull(nameof(publishLocation));
        }

        protected override TestExecutionStepResult ExecuteStep(StepExecutionInformation config, ProgressLogger progress)
        {
            // Gives the milliseconds since the file's last write, so sorting ascending puts the
            // newest files first.
            double GetFileEditAge(AbsoluteFilePath p) =>
                (systemIO.CurrentTimeUtc - fileSystem.File.GetLastWriteTimeUtc(p)).TotalMilliseconds;

            progress.Log("Publishing test results", 0);
            var executionDir = AbsoluteDirPath.FromString(config.TestExecutionPackage);

            // Relative patterns are rooted at the package directory before expansion, and names
            // that don't resolve to an existing file are dropped.
            var filesToPublish = config.ArtifactPattens
                            .Select(p => p.EnsureRooted(executionDir.Value))
                            .SelectMany(p => base.fileSystem.ExpandNames(p,dirOnly: false))
                            .Select(p => AbsoluteFilePath.FromString(p))
                            .Where(p => fileSystem.File.Exists(p))
                            .OrderBy(r => GetFileEditAge(r));

            if (!filesToPublish.Any())
            {
                var msg = "Failed to publish test result";
                var reason = $"No artifact found in {executionDir.Value}";
                progress.Log($"{msg} {reason}", 100);
                return new TestExecutionStepResult(Result.Error(msg, reason), config);
            }

            // Task.WhenAll starts every upload at once, and .Result blocks this synchronous step.
            // A failed upload, such as a file still locked after its retries, surfaces here as an
            // AggregateException.
            var urls = Task.WhenAll(filesToPublish.Select(file => Upload(file, publishLocation, progress, publisher, systemIO)))
                .Result.Select(uri => uri.ToString());
            progress.Log("Test results published", 100);

            return new TestExecutionStepResult(Result.Success(ClientDomainMsg.TestExecutionStep5of6, urls), config);
        }

        private static async Task<Uri> Upload(AbsoluteFilePath from, PublishLocation to, ProgressLogger progress, IFilePublisher publisher, IDexSystemIO io)
        {
            // Waiting for process to release file handles 
            await WaitUntilFileIsReadyToPublish(from, progress, io);
            progress.Log($"Publishing {from.Value} to {to}", 10);
            return await publisher.PublishAsync(to, from, new Common.Types.Progress<JobProgress>());
        }

        /// <summary>
        /// Checks the lock up to five times with a two-second delay after each locked check. It
        /// returns as soon as the file is free and throws once all five waits have passed.
        /// </summary>
        private static async Task WaitUntilFileIsReadyToPublish(AbsoluteFilePath absoluteFilePath, ProgressLogger progress, IDexSystemIO io)
        {
            var retry = 0;
            while (retry < MaxRetry && io.IsFileLocked(absoluteFilePath))
            {
                progress.Log($"File {absoluteFilePath.Value} is locked. Retry({retry})", 100);
                await Task.Delay(TimeSpan.FromSeconds(2));
                retry += 1;
            }
            if (retry == MaxRetry)
            {
                throw new Exception($"File {absoluteFilePath.Value} is locked and could not be published");
            }
        }
    }
}
