/*
 * Handles one run of the test suite for a single capability combination and acts as a WaitHandle
 * that becomes signalled when the child process exits. Start writes the combination as a JSON
 * config file in the output directory. It then builds a command line pointing the test executable
 * at that file, a report path and the endpoint, and launches the process in the background. Output
 * lines are echoed to the shared writer with the run name as a prefix. The exit handler stores
 * ExitCode and Result before setting the event, so a released waiter sees both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Process;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Tools.Data;

namespace Ranorex.Tools
{
    internal sealed class ParallelRun : WaitHandle
    {
        private readonly TextWriter textWriter;

        private readonly IFileSystemService fileSystem;
        private readonly IndexedCapabilityCombination combination;
        private readonly ParallelRunOptions runOptions;
        private readonly Name endpoint;

        /// <summary>
        /// Created unsignalled. Its native handle becomes this object's own handle, so waiting on
        /// the run means waiting on this event. Being auto-reset, a signal is consumed by the wait
        /// it releases.
        /// </summary>
        private readonly AutoResetEvent runFinished = new AutoResetEvent(false);
        private ProcessRunner processRunner;

        public ParallelRun(
            TextWriter textWriter,
            IFileSystemService fileSystem,
            IndexedCapabilityCombination combination,
            ParallelRunOptions runOptions,
            Name endpoint)
        {
            // Assigning SafeWaitHandle makes the WaitHandle base class wait on the event's handle
            // instead of one of its own.
            SafeWaitHandle = runFinished.SafeWaitHandle;
            this.textWriter = textWriter.CheckNotNull(nameof(textWriter));
            this.fileSystem = fileSystem.CheckNotNull(nameof(IFileSystemService));
            this.combination = combination.CheckNotNull(nameof(combination));
            this.runOptions = runOptions.CheckNotNull(nameof(runOptions));
            this.endpoint = endpoint.CheckNotNull(nameof(endpoint));
        }

        public Opt<int> ExitCode { get; private set; }

        public string Name => "Run " + combination.Name;

        public Opt<string> Result { get; private set; }

        /// <summary>
        /// With combination Name 3 and suite file Tests.exe, this gives Run_3_Tests.exe, so the
        /// config is Run_3_Tests.exe_cfg.json and the report is Run_3_Tests.exe_report.
        /// </summary>
        private string BaseFileName => $"Run_{combination.Name}_{runOptions.TestSuite.File.Name}";

        public void Start()
        {
            // The config file must exist before the process starts because its path is passed in
            // the arguments.
            var cfgFile = CreateConfigurationFile();
            var arguments = CreateTestExeArguments(cfgFile);

            processRunner = new ProcessRunner(runOptions.TestSuite.Value, arguments);
            // Handlers are attached before the process is started so no exit or output event is
            // missed.
            processRunner.ProcessExitedEvent += ProcessRunner_ProcessExitedEvent;
            processRunner.OutputDataReceivedEvent += ProcessRunner_OutputDataReceivedEvent;

            textWriter.WriteLine("[" + Name + "]: execute " + runOptions.TestSuite.Value + " with " + arguments);

            processRunner.RunBackgroundProcess(
                false,
                new string[] { String.Empty });
        }

        private void ProcessRunner_ProcessExitedEvent(object sender, ProcessRunner.ProcessExitEventArgs e)
        {
            // Both values are set before the event is signalled, because ParallelExecutor reads
            // them as soon as WaitAll returns.
            ExitCode = e.ExitCode.ToOpt();
            Result = string.Format("{0} exited with code {1}", Name, ExitCode.Value).ToOpt();
            runFinished.Set();
        }

        private void ProcessRunner_OutputDataReceivedEvent(object sender, DataReceivedEventArgs e)
        {
            // Blank output lines are dropped. The writer is shared by all concurrent runs, so
            // lines from different runs interleave, and the prefix tells them apart.
            if (String.IsNullOrWhiteSpace(e.Data))
            {
                return;
            }

            textWriter.WriteLine("[" + Name + "]: " + e.Data);
        }

        /// <summary>
        /// Builds, in order: the endpoint, the config file path and the report path, each quoted,
        /// then a setting that keeps the web driver plugin from attaching to open sessions. The
        /// forwarded options follow unchanged in their original order. Each part ends with a space,
        /// and TrimEnd removes the one after the last part.
        /// </summary>
        private string CreateTestExeArguments(AbsoluteFilePath cfgFile)
        {
            var outputDirectory = runOptions.OutputDirectory;
            var fileName = $"{BaseFileName}_report".ToFileName();
            var reportFilePath = new AbsoluteFilePath(outputDirectory, fileName);

            StringBuilder args = new StringBuilder();
            args.Append(string.Format("/ep:\"{0}\" ", endpoint));
            args.Append("/epcfp:\"" + cfgFile.Value + "\" ");
            args.Append("/rf:\"" + reportFilePath.Value + "\" ");
            args.Append("/config:plugin.webdriver.attachToOpenSessions=false ");

            runOptions.TestExecutableOptions.ForAll(o =>
            {
                args.Append(o.Value + " ");
            });

            return args.ToString().TrimEnd();
        }

        private AbsoluteFilePath CreateConfigurationFile()
        {
            var fileName = $"{BaseFileName}_cfg.json";
            // The config file goes into the same output directory as the report, with the shared
            // base name.
            var filePath = new AbsoluteFilePath(runOptions.OutputDirectory, fileName.ToFileName());

            fileSystem.File.WriteAllText(filePath, combination.ToJson());
            return filePath;
        }
    }
}
