/*
 * Runs a test executable on a remote agent and returns 0 only when the job ends without failure or
 * abort. Main calls RunAsync synchronously with the process command line and turns any exception
 * into a red error message and -1. RunAsync parses the arguments, restores the caller's working
 * directory, loads the configuration and resolves the agent. It then uploads the test project,
 * issues the job, polls until it finishes and downloads every report.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.TestExecution;

namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Entry of the agent executor, started by AgentTestSuiteRunner: runs the test executable on the
    /// agent, echoes the agent's log and downloads the report. Exit code 0 on success, otherwise -1.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Interval at which JobWaiter asks the agent whether the job has finished.
        /// </summary>
        private static readonly TimeSpan PollDelay = TimeSpan.FromSeconds(1);

        private static int Main()
        {
            var output = new ConsoleOutputWriter();
            try
            {
                // GetResult rethrows the task's own exception instead of an AggregateException, so
                // the catch below prints its real message.
                return RunAsync(Environment.CommandLine, new RemoteConfig(), output).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                output.WriteError(ex.Message);
                return -1;
            }
        }

        internal static async Task<int> RunAsync(string commandLine, RemoteConfig config, IOutputWriter output)
        {
            var arguments = new Arguments(output);
            if (!arguments.Parse(commandLine))
            {
                output.WriteError(Localization.ErrorInvalidArguments);
                return -1;
            }

            // This runs before reports are downloaded, so a relative output path such as the
            // default "." or "out" resolves against the caller's directory, not the executor's.
            if (arguments.OriginalWorkingDirectory.HasValue)
            {
                Directory.SetCurrentDirectory(arguments.OriginalWorkingDirectory.Value.Value);
            }

            config.Load();
            // Throws when no agent is found or its version is incompatible; Main reports that.
            var uri = await FindAgentAsync(arguments.TestExecutionArguments.Agent, config);
            using (var agent = new CommandLineAgent(output, config, BaseServices.FileSystem))
            {
                await agent.InitializeAsync(uri, arguments.TestExecutable);
                var factory = new AgentJobFactory(new TestExecutionFactory(), arguments.AgentArgs);
                var project = new TestProjectInfo(arguments.TestExecutable) { Optimizations = arguments.Optimizations };
                // A false result means no test suite was found for the executable.
                if (!factory.Update(agent.RemoteAgent, project))
                {
                    output.WriteError(string.Format(Localization.ErrorNoTestSuite1A, arguments.TestExecutable.File));
                    return -1;
                }

                var uploaded = await factory.UploadAsync(ProgressHandler.CreateNew(output));
                var job = uploaded.CreateJobForProject();
                // Patterns from the "artifacts" option; null when it was not given.
                job.ArtifactPatterns = arguments.ArtifactPatterns;
                job = await agent.RemoteAgent.IssueJobAsync(job);
                job = await JobWaiter.WaitJobFinishedAsync(agent.RemoteAgent, job, PollDelay, CancellationToken.None);
                // All reports go to the same OutputPath.
                foreach (var result in ResultData.GetAllResults(job.Result))
                {
                    await agent.DownloadReport(result, arguments.OutputPath);
                }

                // A job without a result counts as failed.
                return job.Result != null && !job.Result.OverallResult.FailedOrAborted() ? 0 : -1;
            }
        }

        /// <summary>
        /// The agent is given as address (host, host:port or URL) or as the display name of an agent
        /// that discovery finds.
        /// </summary>
        private static async Task<Uri> FindAgentAsync(string agent, RemoteConfig config)
        {
            var discovery = new AdvancedDiscovery(config);
            var found = Opt<AdvDiscoveryInfo>.None;
            var address = agent.Contains("://") ? agent : "http://" + agent;
            if (Uri.TryCreate(address, UriKind.Absolute, out var uri))
            {
                var builder = new UriBuilder(uri);
                // A port that is absent, or given explicitly as the scheme's default (80 for
                // http), is replaced by the configured API port.
                if (uri.IsDefaultPort)
                {
                    builder.Port = config.ApiPort.Value;
                }

                // A path of "/" means none was given, so the configured base address is used.
                if (builder.Path == "/")
                {
                    builder.Path = config.RemoteBaseAddress;
                }

                found = await discovery.FromUriAsync(builder.Uri);
            }

            // When the value does not parse as an address or no agent answers there, discovery
            // runs and the first agent whose display name matches, ignoring case, is taken.
            if (!found.HasValue)
            {
                found = (await discovery.DiscoverAsync())
                    .FirstOrDefault(i => i.Info.HasValue && string.Equals(i.Info.Value.DisplayName.Value, agent, StringComparison.OrdinalIgnoreCase))
                    .ToOpt();
            }

            if (!found.HasValue)
            {
                throw new InvalidOperationException(string.Format(Localization.ErrorCouldNotConnect1A, agent));
            }

            // A found agent with an incompatible version fails the run with that agent's own
            // exception.
            var incompatible = found.Value.GetVersioningException();
            if (incompatible.HasValue)
            {
                throw incompatible.Value;
            }

            return found.Value.Endpoint.Location;
        }
    }
}
