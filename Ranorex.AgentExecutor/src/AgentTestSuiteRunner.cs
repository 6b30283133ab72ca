using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Ranorex.Core.Testing
{
    using Path = System.IO.Path;

    /// <summary>
    /// Runs a test executable on a remote agent instead of locally when the agent argument is given.
    /// The run itself is done by the agent executor program next to this assembly; it gets the
    /// original arguments plus the test executable, this process id and the working directory.
    /// </summary>
    /// <remarks>Built into Ranorex.Core, which TestSuiteRunner and RunParams belong to.</remarks>
    public sealed class AgentTestSuiteRunner
    {
        public const string AgentArgument = "agent";
        public const string ShortAgentArgument = "ag";
        public const string TestExecParam = "agenttestexe";
        public const string ProcessParam = "agentparentpid";
        public const string OptimizationParam = "agentoptimizations";
        public const string OriginalWorkingDirParam = "agentworkingdir";

        private const string ExecutorFileName = "Ranorex.AgentExecutor.exe";

        private readonly CommandLine commandLine;

        public AgentTestSuiteRunner(string cmdLineArgs)
        {
            commandLine = new CommandLine(cmdLineArgs ?? string.Empty);
        }

        public bool ShouldExecuteOnAgent =>
            commandLine.Parameters.ContainsKey(AgentArgument) || commandLine.Parameters.ContainsKey(ShortAgentArgument);

        /// <returns>The exit code of the agent run: 0 on success, otherwise -1.</returns>
        public int Run()
        {
            commandLine.RemoveExecutableArgument();
            commandLine.Set(TestExecParam, Assembly.GetEntryAssembly().Location);
            commandLine.Set(ProcessParam, Process.GetCurrentProcess().Id.ToString());
            commandLine.Set(OriginalWorkingDirParam, Directory.GetCurrentDirectory());

            var executor = Path.Combine(Path.GetDirectoryName(typeof(AgentTestSuiteRunner).Assembly.Location), ExecutorFileName);
            using (var process = Process.Start(new ProcessStartInfo(executor, commandLine.ToString()) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode == 0 ? 0 : -1;
            }
        }
    }
}
