/*
 * Each test starts a full agent through AgentFactory in a LightInject container, and then talks to
 * it over HTTP. The path service, the metadata and the factory configuration are replaced so that
 * all of the agent's files live under a per-instance temporary folder and it listens on free
 * loopback ports. The tests use the network client from CreateClient, or a raw HttpClient, to
 * cover file upload and download, posting and listing jobs, a rejected non-multipart upload, and a
 * remote agent that loses its agent. StartAgentAsync must run before any client call can be
 * answered. Dispose stops whatever agent is still running and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using LightInject;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Components.Network;
using Xunit;

namespace Ranorex.Dex.Tests
{
    /// <summary>
    /// The agent as its app starts it: AgentFactory with the real network module and SQLite storage,
    /// here under a temporary folder and on a free loopback port.
    /// </summary>
    public sealed class AgentServerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder named by a
        /// dash-free Guid.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "DexTests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The port is picked once, when the instance is built, and StartAgentAsync and
        /// CreateClient both use it.
        /// </summary>
        private readonly int apiPort = FreePort();
        /// <summary>
        /// Stays null until StartAgentAsync runs, and is set back to null by a test that stops the
        /// agent itself, so that Dispose only disposes a live agent.
        /// </summary>
        private AgentLifetimeContainer agent;

        [Fact]
        public async Task PostedJobAndUploadedFile_AreServedBack()
        {
            await StartAgentAsync();
            var api = CreateClient();

            // The / operator joins the folder and the file name, and Value turns the result into
            // the plain path string that File expects.
            var package = (AbsoluteDirPath.FromString(root) / FileName.FromString("suite.zip")).Value;
            File.WriteAllBytes(package, new byte[] { 1, 2, 3, 4 });
            await api.UploadFileAsync(AbsoluteFilePath.FromString(package), _ => { });

            var files = await api.GetAvailableFilesAsync();
            // The listing is matched by its ending, so an entry counts whatever path or address
            // comes before "/suite.zip".
            Assert.Contains(files, f => f.EndsWith("/suite.zip"));

            var download = (AbsoluteDirPath.FromString(root) / FileName.FromString("download.zip")).Value;
            // The download goes to a second file, so the bytes compared next are the ones the
            // agent served, not the local original.
            await api.DownloadFileAsync(AbsoluteFilePath.FromString(download), "suite.zip", _ => { });
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(download));

            var posted = await api.AssignNewJobAsync(new JobData
            {
                DisplayName = "Suite",
                TestArtifactLocation = new Uri(api.Uri, "files/suite.zip").ToString(),
                TestExecutionArguments = "Suite.exe",
            });

            // The one-day maximum age is wide enough to include the job posted a moment ago.
            var jobs = await api.GetJobsAsync(TimeSpan.FromDays(1));
            var job = Assert.Single(jobs, j => j.Id == posted.Id);
            Assert.Equal("Suite", job.DisplayName);
            // The client from CreateClient identifies itself by a host-name UserId, and the agent
            // records that identity's display name as the job's issuer.
            Assert.Equal(new UserId(BaseServices.Network, UserId.Type.HostName).DisplayName.Value, job.Issuer);
        }

        [Fact]
        public async Task UploadWithoutMultipartBody_IsRejected()
        {
            await StartAgentAsync();

            using var http = new HttpClient();
            // The body is plain text with no multipart parts, which the Files endpoint must answer
            // with 400.
            var response = await http.PostAsync($"http://localhost:{apiPort}/api/Files", new StringContent("suite"));

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }

        [Fact]
        public async Task RemoteAgent_KeepsItsJobs_WhenTheAgentStopsAnswering()
        {
            await StartAgentAsync();
            var factory = new RemoteAgentFactory();
            var posted = await CreateClient().AssignNewJobAsync(new JobData
            {
                DisplayName = "Suite",
                TestExecutionArguments = "Suite.exe",
            });

            using (var remote = await factory.CreateAgentAsync(factory.CreateAgentApi(CreateClient())))
            {
                Assert.Contains(remote.Jobs, j => j.Id == posted.Id);

                // Stopping the agent here makes the next update fail; the null keeps Dispose from
                // disposing it a second time.
                agent.Dispose();
                agent = null;
                // The update runs against an agent that no longer answers, so the remote agent
                // must enter its error state and keep the job list it already had.
                await remote.UpdateAsync();

                Assert.True(remote.ErrorState.InErrorState);
                Assert.Contains(remote.Jobs, j => j.Id == posted.Id);
            }
        }

        private async Task StartAgentAsync()
        {
            var container = new ServiceContainer();
            // The instances registered after Bootstrap.Register take the place of its
            // registrations for the same service types.
            Bootstrap.Register(container);
            container.RegisterInstance<IPathService>(new TempPathService(root));
            container.RegisterInstance<IAgentMetadata>(new NoMetadata());
            // Reconnects give up after 5 seconds and jobs run in "run" under the test folder; the
            // keep periods are the ones AgentFactory reads for temporary, uploaded and report
            // files.
            container.RegisterInstance<IAgentFactoryConfig>(new AgentFactoryConfig
            {
                SessionReconnectTimeout = TimeSpan.FromSeconds(5),
                CustomExecutionDir = Opt.From(AbsoluteDirPath.FromString(root) / DirName.FromString("run")),
                KeepTempFilesAndFolders = TimeSpan.FromHours(1),
                KeepFiles = TimeSpan.FromDays(1),
                KeepReportFiles = TimeSpan.FromDays(10),
            });
            container.Register<IAgentFactory, AgentFactory>();

            // The discovery port is a second free port, so parallel test instances do not collide
            // on it.
            agent = await container.GetInstance<IAgentFactory>().CreateAsync(new AgentHostingInformation
            {
                ApiPort = new Port(apiPort),
                DiscoveryPort = new Port(FreePort()),
                Protocol = NetworkConstants.Protocol,
            });
        }

        /// <summary>
        /// The base address ends with "/api/", so the client's relative routes resolve beneath it.
        /// </summary>
        private IAgentNetworkApi CreateClient() =>
            ApiFactory.Create(new UserId(BaseServices.Network, UserId.Type.HostName))
                      .CreateAgentApi(new CreateAgentApiOptions(new Uri($"http://localhost:{apiPort}/api/")));

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose a free port; it is read back from the
            // endpoint and released again.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The null check covers a test that already stopped the agent, or a start that never
            // finished.
            agent?.Dispose();
            try
            {
                // The deletion is recursive, taking the agent's database, uploads and run folder
                // with it.
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
                // The job started by the first test may still be working in the folder.
            }
        }

        private sealed class NoMetadata : IAgentMetadata
        {
            public Dictionary<string, string> Fetch() => new Dictionary<string, string>();
        }

        /// <summary>
        /// Maps every location the agent asks for into the test folder; the constructor creates
        /// that folder.
        /// </summary>
        private sealed class TempPathService : IPathService
        {
            private readonly AbsoluteDirPath root;

            public TempPathService(string root)
            {
                this.root = AbsoluteDirPath.FromString(root);
                Directory.CreateDirectory(this.root.Value);
            }

            public AbsoluteFilePath ConfigFile => root / FileName.FromString("config.toml");
            public AbsoluteDirPath AppDataStore => root;
            /// <summary>
            /// The download and upload folders are created on each read, so the agent can write to
            /// them without creating them itself.
            /// </summary>
            public AbsoluteDirPath DownloadLocation => Ensure(root / DirName.FromString("Downloads"));
            public AbsoluteDirPath UploadLocation => Ensure(root / DirName.FromString("Uploads"));
            public AbsoluteFilePath LegacyConfigFile => ConfigFile;

            private static AbsoluteDirPath Ensure(AbsoluteDirPath dir)
            {
                Directory.CreateDirectory(dir.Value);
                return dir;
            }
        }
    }
}
