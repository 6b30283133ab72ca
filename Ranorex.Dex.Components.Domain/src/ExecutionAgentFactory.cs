using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.TestExecution;
using System;

namespace Ranorex.Dex.Components.Domain {
    using static GenericValidationExtensions;
    /// <summary>
    /// Creates the execution agent and a runner per job; it keeps the file storage passed to Create
    /// for all later runners.
    /// </summary>
    internal sealed class ExecutionAgentFactory : IExecutionAgentFactory, IRunnableFactory {
        internal IAgentFactoryConfig config;
        internal ISystemIO systemIO = new SystemIO();
        internal IFileStorage storage;
        internal ITestExecutionFactory testExecutionFactory;

        public ExecutionAgentFactory(IAgentFactoryConfig config, ITestExecutionFactory execFactory) {
            testExecutionFactory = execFactory;
            this.config = config;
        }

        public IExecutionAgent Create(AgentData data, IFileStorage storage) {
            // Runners built by CreateRunnerFor use this storage, so Create must be called first or
            // storage stays null.
            this.storage = storage;
            return new ExecutionAgent(data, this);
        }

        public IRunnable CreateRunnerFor(JobData job) {
            job.CheckNotNull(nameof(job));
            return new RunTestSuite(job, testExecutionFactory, storage, config);
        }
    }

    internal sealed class RunTestSuite : IRunnable {
        private readonly ITestExecutor executor;

        /// <summary>
        /// Maps the job and agent configuration onto one test execution configuration.
        /// </summary>
        public RunTestSuite(JobData job, ITestExecutionFactory testExecutionFactory, IFileStorage api, IAgentFactoryConfig config) {
            job.CheckNotNull(nameof(job));
            // TestArtifactLocation must form a valid absolute URI, or the Uri constructor throws
            // here.
            var execCfg = new TestExecutionConfig {
                PackageLocation = new Uri(job.TestArtifactLocation),
                SessionReconnectTimeout = config.SessionReconnectTimeout,
                ExecutionCommandLineArgs = job.TestExecutionArguments,
                KeepTempFilesAndFolders = config.KeepTempFilesAndFolders,
                CustomExecutionDir = config.CustomExecutionDir,
                ArtifactPatterns = PatternUtil.FromCommaSeperatedString(job.ArtifactPatterns),
                Optimizations = job.Optimizations,
            };
            executor = testExecutionFactory.CreateTestRunner(execCfg, api);
        }

        /// <summary>
        /// Cancel, Pause, Resume and GetState only forward to the executor created for this job.
        /// </summary>
        public Result Execute(ITaskProgress<JobProgress> progress) {
            return executor.Execute(progress);
        }

        public void Cancel() {
            executor.Cancel();
        }

        public Opt<TestExeState> Pause() {
            return executor.Pause();
        }

        public Opt<TestExeState> Resume() {
            return executor.Resume();
        }

        public Opt<TestExeState> GetState() {
            return executor.GetState();
        }
    }
}
