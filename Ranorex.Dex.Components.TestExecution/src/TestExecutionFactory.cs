/*
 * Builds the objects that publish test suites and files and run a test execution. The running
 * pipeline is a fixed order of four steps: fetch the package, validate the runtime, execute the
 * test binary, and publish the results. Each step gets one quarter of the root progress interval,
 * and the shared services come from BaseServices when the factory is created.
 */
using System.IO;
using Ranorex.Common.IO;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.TestExecution.Env;
using Ranorex.Dex.Components.TestExecution.Steps;
using Ranorex.Dex.Common.Util.Math;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.TestExecution.Internal;
using Ranorex.Dex.Components.TestExecution.Internal.Env;
using Ranorex.Common.Extensions;

namespace Ranorex.Dex.Components.TestExecution
{
    public sealed class TestExecutionFactory: ITestExecutionFactory
    {
        private readonly IDexSystemIO io = BaseServices.SystemIO;
        private readonly IFileSystemService fileSystem = BaseServices.FileSystem;
        private readonly IArchiveIO archive = BaseServices.ArchiveIO;
        private readonly INetworkService network = BaseServices.Network;

        public ITestSuitePublisher CreateTestSuitePublisher(
            AbsoluteFilePath executable,
            IRemoteFileStorage storeageApi,
            Optimizations optimizations)
        {
            // One flag chooses both the packer and the publisher. Content hashing is paired with
            // uploading only packages the storage lacks, and the plain packer is paired with
            // always uploading.
            var isOptimized = optimizations.HasFlag(Optimizations.DetectChangesOnUpload);
            var packer = isOptimized
                ? new ContentHashPacker(executable, RootInterval, fileSystem, archive, network)
                : new TestSuitePacker(executable, RootInterval, fileSystem, archive, network);
            
            // The cast gives the conditional expression a common interface type, because the two
            // publisher classes differ.
            return isOptimized
                ? (ITestSuitePublisher) new PublishOnlyNonExisting(packer, fileSystem, storeageApi)
                : new DefaultTestSuitePublisher(packer, fileSystem, storeageApi);
        }

        public IFilePublisher CreateFilePublisher(IRemoteFileStorage storeageApi)
        {
            return new FilePublisher(fileSystem, storeageApi);
        }

        private static readonly Interval<MsgProgress> RootInterval = Interval<MsgProgress>.Root(MsgProgress.Min, MsgProgress.Max);

        public ITestExecutor CreateTestRunner(TestExecutionConfig config, IFileStorage storeageApi)
        {
            config.CheckNotNull(nameof(config));
            storeageApi.CheckNotNull(nameof(storeageApi));
            // Without a custom directory, execution happens under a "Ranorex" folder in the user's
            // temp path.
            var executionDir = config.CustomExecutionDir.HasValue ? config.CustomExecutionDir.Value : AbsoluteDirPath.FromString(Path.Combine(Path.GetTempPath(), "Ranorex"));
            // An unsupported package URI scheme throws here, before any step is built.
            var resultLocation = PublishLocation.FromUri(config.PackageLocation);
            // The four sub-intervals must match the four Dequeue calls below, because a fifth call
            // would throw on the empty queue. Arguments are evaluated left to right, so the fetch
            // step gets the first quarter and publishing gets the last.
            var chunks = new System.Collections.Generic.Queue<Interval<MsgProgress>>(Util.CreateUniformSubIntervals(4,RootInterval,RootInterval.End));
            return 
                TestExecutor.Create(new StepExecutionInformation
                {
                    TestExecutionPackage = config.PackageLocation.ToString(), 
                    ArtifactPattens = config.ArtifactPatterns,
                    Optimizations = config.Optimizations
                })
                .AddStep(new FetchTestSuiteStep(storeageApi, archive, executionDir, chunks.Dequeue(), config.KeepTempFilesAndFolders))
                .AddStep(new ValidateRuntimeStep(config.ExecutionCommandLineArgs, new SimpleProcessOutputReader(), chunks.Dequeue()))
                .AddStep(new ExecuteBinTestStep(new ReplayServiceFactory(), new WindowsSessionWatcher(config.SessionReconnectTimeout), config.ExecutionCommandLineArgs, chunks.Dequeue()))
                .FinalStep(new PublishTestResultsStep(CreateFilePublisher(storeageApi), resultLocation,chunks.Dequeue()));
        }

        /// <summary>
        /// This always uses the plain packer, whatever optimization flags are set.
        /// </summary>
        internal ITestSuitePacker CreateTestSuitePacker(AbsoluteFilePath executable)
        {
            return new TestSuitePacker(executable, RootInterval, fileSystem, archive, network);
        }
    }
}
