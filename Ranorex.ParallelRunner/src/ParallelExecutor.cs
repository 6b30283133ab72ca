/*
 * Runs the test suite once for each capability combination, all at once, and folds the runs into
 * one summary and one exit code. Start first derives a timestamped output directory under the
 * configured one and creates it. It then starts every run and blocks until each one has signalled
 * completion. Result and ExitCode are assigned only after that, so both stay empty until Start
 * returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Time;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Tools.Data;
using ParallelRunner;

namespace Ranorex.Tools
{
    internal sealed class ParallelExecutor
    {
        /// <summary>
        /// The format gives a two-digit year, month and day, an underscore, then 24-hour hours,
        /// minutes and seconds; two calls to Start within the same second share one folder.
        /// </summary>
        internal const string RunOutputFolderDateFormat = "yyMMdd_HHmmss";

        public Opt<int> ExitCode { get; private set; }

        public Opt<string> Result { get; private set; }

        private readonly ParallelRunOptions runOptions;
        private readonly IList<IndexedCapabilityCombination> combinations;
        private readonly IClock clock;
        private readonly Common.IO.IFileSystemService fileSystem;

        public ParallelExecutor(
            IClock clock,
            Common.IO.IFileSystemService fileSystem,
            ParallelRunOptions runOptions,
            IList<IndexedCapabilityCombination> combinations)
        {
            this.clock = clock.CheckNotNull(nameof(this.clock));
            this.fileSystem = fileSystem.CheckNotNull(nameof(this.fileSystem));
            this.runOptions = runOptions.CheckNotNull(nameof(runOptions));
            this.combinations = combinations.CheckNotNull(nameof(this.combinations));
        }

        public void Start(Name endpoint)
        {
            endpoint.CheckNotNull(nameof(endpoint));

            // The local copy hides the field; every run created below gets this timestamped copy,
            // so all runs of one Start write into the same folder.
            var runOptions = CreateDateTimeBased(this.runOptions);

            EnsureOutputDirectory(runOptions.OutputDirectory);

            ParallelRun[] runs = combinations
                                .Select(c => new ParallelRun(Console.Out, fileSystem, c, runOptions, endpoint))
                                .ToArray();

            // Every run is started before any waiting begins, so the test processes run at the
            // same time.
            runs.ForAll(r => r.Start());

            // Each ParallelRun is a WaitHandle, so the array converts directly. WaitHandle.WaitAll
            // accepts at most 64 handles and throws NotSupportedException for more combinations.
            WaitHandle[] waitHandles = runs;
            WaitHandle.WaitAll(waitHandles);

            // The summary is built before disposal because it reads each run's Result.
            Result = CreateResult(runs).ToOpt();

            runs.ForAll(r => r.Dispose());

            // Errorlevel == 0 if and only if all runs' exit code == 0
            ExitCode = (runs.All(r => r.ExitCode.Value == Program.ExitCodes.Success)
                ? Program.ExitCodes.Success
                : Program.ExitCodes.Error).ToOpt();
        }

        private static void EnsureOutputDirectory(AbsoluteDirPath outputDirectory)
        {
            // CreateDirectory also creates any missing parent directories.
            if (!Directory.Exists(outputDirectory.Value))
            {
                Directory.CreateDirectory(outputDirectory.Value);
            }
        }

        /// <summary>
        /// Writes one line per run, in combination order.
        /// </summary>
        private static string CreateResult(IEnumerable<ParallelRun> runs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var run in runs)
            {
                sb.AppendLine(run.Result.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates a run options instance with output directory that has a date time based name.
        /// </summary>
        private ParallelRunOptions CreateDateTimeBased(ParallelRunOptions runOptions)
        {
            // The folder name comes from the clock's local time, which lets tests supply a fixed
            // clock.
            var outputDirName = clock.LocalNow.ToString(RunOutputFolderDateFormat).ToDirName();
            var outputDirPath = (runOptions.OutputDirectory / outputDirName).Value.ToDirPath();

            return new ParallelRunOptions(
                runOptions.TestSuite,
                outputDirPath.ToOpt(),
                runOptions.TestExecutableOptions);
        }
    }
}
