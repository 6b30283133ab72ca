/*
 * Declares the contracts for running and publishing test suites. A factory builds a test executor
 * from an execution config and file storage, and a publisher from an executable, remote storage
 * and optimization settings. Executors run with job progress reporting and also support cancel,
 * pause, resume and state queries. Internal step interfaces cover single execution steps and
 * packing a suite into a file.
 */
using System;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.TestExecution.Steps;

namespace Ranorex.Dex.Components.TestExecution
{
    /// <summary>
    /// Supplying the finalizing step is what yields the executor, so a finalizer is attached before
    /// an executor is obtained this way.
    /// </summary>
    internal interface ISetFinalizerStep
    {
        ITestExecutor FinalStep(IFinalizingStep finalizer);
    }

    public interface ITestExecutionFactory
    {
        ITestExecutor CreateTestRunner(TestExecutionConfig config, IFileStorage storageApi);
        ITestSuitePublisher CreateTestSuitePublisher(AbsoluteFilePath executable, IRemoteFileStorage storageApi, Optimizations optimizations);
    }

    public interface ITestExecutor
    {
        Result Execute(ITaskProgress<JobProgress> progress);
        void Cancel();
        /// <summary>
        /// Pause, Resume and GetState return Opt, so callers must handle the case where no state
        /// comes back.
        /// </summary>
        Opt<TestExeState> Pause();

        Opt<TestExeState> Resume();

        Opt<TestExeState> GetState();
    }

    public interface ITestSuiteFetcher
    {
        Task<AbsoluteFilePath> FetchAsync(Uri sourceUri, AbsoluteDirPath destination);
    }

    public interface ITestSuitePublisher
    {
        bool Update(AbsoluteFilePath executable);
        Task<Uri> PublishAsync(PublishLocation location, ITaskProgress<JobProgress> progress);
    }

    public enum LocationType
    {
        SharedDirectory,
        FileService
    }
}

namespace Ranorex.Dex.Components.TestExecution.Steps
{
    internal interface ITestExecutionStep
    {
        TestExecutionStepResult Execute(StepExecutionInformation config, ITaskProgress<JobProgress> progress);
    }

    internal interface ITestSuitePacker
    {
        /// <summary>
        /// Optional, so callers must handle an empty package name.
        /// </summary>
        Opt<FileName> PackageName { get; }
        Task<AbsoluteFilePath> PackAsync(ITaskProgress<JobProgress> progress);
        void DeletePackage();
        bool Update(AbsoluteFilePath executable);
    }
}
