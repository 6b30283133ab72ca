using System;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.IO;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Components.Network;
using System.Linq;
using Ranorex.Common.Extensions;

namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Wraps one remote agent for the command-line run: connects to it, echoes its log entries and
    /// downloads the report. Dispose only unhooks the log handler and drops the agent reference.
    /// </summary>
    internal sealed class CommandLineAgent : IDisposable
    {
        //message filter used to filter log messages
        private readonly IMessageFilter msgFilter = new IsNewAndNotEmptyFilter();

        //output window to print text to user
        private readonly IOutputWriter output;

        //Configuration like URIs and Ports
        private readonly IRemotePanelConfig config;

        // File system service for file operations
        private readonly IFileSystemService io;

        public IRemoteAgent RemoteAgent { get; private set; }

        public CommandLineAgent(
            IOutputWriter output,
            IRemotePanelConfig config,
            IFileSystemService io)
        {
            this.output = output;
            this.config = config;
            this.io = io;
        }

        /// <summary>
        /// Create a performance agent and register a new log data event.
        /// </summary>
        /// <param name="uri">An URI like 'http://[agent ip]:[port]'.</param>
        public async Task InitializeAsync(Uri uri, AbsoluteFilePath exe)
        {
            // Create agent api.
            IRemoteAgentApi api = null;
            // This local shadows the config field; the field is passed in, so both the user-id
            // format and the test executable come through here.
            var config = new IdeService(exe, this.config);
            var f = new RemoteAgentFactory();

            var userId = new UserId(
                new NetworkService(),
                config.UIConfig.UserIdFormat);

            var apiFactory = ApiFactory.Create(id: userId);
            var arg = new CreateAgentApiOptions(uri);
            var internalapi = apiFactory.CreateAgentApi(arg);

            api = f.CreateAgentApi(internalapi);
            var agent = await f.CreateAgentAsync(api);

            RemoteAgent = agent;
            // The factory can return an agent without data when the endpoint does not answer, so a
            // missing Data is treated as a failed connection.
            if (RemoteAgent.Data == null)
            {
                throw new InvalidOperationException(
                    string.Format(Localization.ErrorCouldNotConnect1A, uri));
            }

            // Subscribed only after the connection check, so a failed connect leaves no handler
            // attached.
            RemoteAgent.NewLogEntries += NewLogData;
        }

        /// <summary>
        /// Download the Report from the performance Agent.
        /// </summary>
        /// <param name="resultUri">Uri of result in format 
        /// 'http://[agent ip]:[port]/job_3/ResultReport.rxzlog'. The local path will be constructed from
        /// the jobs name and uri.</param>
        /// <returns>The path of the downloaded file, or none if the download failed.</returns>
        public async Task<Opt<AbsoluteFilePath>> DownloadReport(
            string resultUri, DirPath destinationDir)
        {
            try
            {
                // An empty or blank result URI means there is no report, and it returns None
                // without writing anything.
                if(string.IsNullOrWhiteSpace(resultUri))
                {
                    return Opt<AbsoluteFilePath>.None;
                }
                output.Write(
                    string.Format(Localization.InfoDownloadUri1A, GetFileNameFromUri(resultUri)));

                // Creates the target directory before the download so the file can be written into
                // it.
                io.EnsureDirectoryExists(destinationDir.ToAbsolute());

                FileName filename = GetFileNameFromUri(resultUri);
                AbsoluteFilePath destination =
                    AbsoluteFilePath.WithPath(destinationDir.ToAbsolute()).AndFile(filename);

                // Progress is only printed in steps of at least 10 percent, e.g. 0, 12, 25, 37...
                // and 100 is always printed once even if the last step was smaller.
                var lastReportedPercentage = 0;
                await RemoteAgent.Files.DownloadFileAsync(destination, filename.Value, p =>
                {
                    if (p >= lastReportedPercentage + 10 || (p == 100 && lastReportedPercentage < 100))
                    {
                        lastReportedPercentage = p;
                        output.WriteLight($"{p}%");
                    }
                });

                // Any exception, including a malformed URI in GetFileNameFromUri, is caught below
                // and becomes None plus an error line.
                return destination.ToOpt();
            }
            catch (Exception e)
            {
                output.WriteError(
                    string.Format(Localization.DownloadError2A, (resultUri ?? string.Empty),
                        e.Message));
                return Opt<AbsoluteFilePath>.None;
            }
        }

        private static FileName GetFileNameFromUri(string resultUri)
        {
            // The last path segment, unescaped, becomes the local file name, e.g.
            // '.../job_3/My%20Report.rxzlog' gives 'My Report.rxzlog'.
            return FileName.FromString(Uri.UnescapeDataString(new Uri(resultUri).Segments.Last()));
        }

        /// <summary>
        /// Create a new log entry and write the info to
        /// the output window.
        /// </summary>
        /// <param name="sender">Sender of data.</param>
        /// <param name="e">New log entry.</param>
        private void NewLogData(object sender, ActivityLogEventArgs e)
        {
            foreach (var log in e.NewEntries)
            {
                // Only messages accepted by the filter are printed, so empty or already seen
                // entries are not echoed again.
                if (msgFilter.Apply(log.Message))
                    output.Write(log.Message);
            }
        }

        public void Dispose()
        {
            if (RemoteAgent != null)
            {
                RemoteAgent.NewLogEntries -= NewLogData;
                RemoteAgent = null;
            }
        }
    }
}
