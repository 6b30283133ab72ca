/*
 * Starts the agent program's models in this process through a LightInject container. Its data
 * folder and config.toml sit under a per-test temporary folder, and the config names the agent
 * "Lab Agent" and gives it free loopback ports. The panel's client code then reaches it over HTTP.
 * Other tests probe the address with no agent running. They check the failure message, that the
 * process-wide certificate check is left alone, and that HTTPS is tried first. They find this out
 * by reading the first byte a TcpListener receives on the agent's port. One test runs the agent
 * executor under Mono against the started agent. xUnit builds a new instance for each test, so
 * each test has its own folder and port. Dispose stops the main page and removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using LightInject;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Agent.Logic;
using Ranorex.Dex.Client.Agent.Logic.ViewModels;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Components.Network;
using Xunit;

namespace Ranorex.Dex.Client.Tests
{
    /// <summary>
    /// The agent program's models as its BootStrapper wires them (Ranorex.Dex.Client.Agent.Logic models, Ranorex.Dex.Components.Network module), with the
    /// program's data folder under a temporary folder and free loopback ports in its config file; the panel's
    /// view models talk to that agent.
    /// </summary>
    public sealed class LocalAgentTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so agents started by different tests never share data or
        /// config.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "DexClientTests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Chosen once per instance and shared by the agent's config and the raw listeners of the
        /// probe tests.
        /// </summary>
        private readonly int apiPort = FreePort();
        /// <summary>
        /// Set only by StartAgentProgramAsync. It stays null in tests that never start the agent,
        /// which is why Dispose uses ?..
        /// </summary>
        private IAgentMainPageViewModel mainPage;

        [Fact]
        public async Task MainWindow_StartsLocalAgent_WhichRemoteClientReaches()
        {
            await StartAgentProgramAsync();

            var factory = new RemoteAgentFactory();
            // A client API at the agent's api path on the chosen port, identified by host name.
            var api = factory.CreateAgentApi(ApiFactory.Create(new UserId(BaseServices.Network, UserId.Type.HostName))
                .CreateAgentApi(new CreateAgentApiOptions(new Uri($"http://localhost:{apiPort}/api/"))));
            using (var remote = await factory.CreateAgentAsync(api))
            {
                // The display name comes from the Name line written to config.toml.
                Assert.Equal("Lab Agent", remote.Data.DisplayName.Value);
            }
        }

        [Fact]
        public async Task ManageAgents_AddsAgentEnteredByAddress_WhenItAnswers()
        {
            await StartAgentProgramAsync();
            // The panel's settings live only in memory, so the test can read what was saved.
            var config = new PanelConfig();
            var networkUtil = ApiFactory.Create(new UserId(BaseServices.Network, config.UserIdFormat))
                .CreateNetworkUtil(config.ApiPort, config.DiscoveryPort);
            var manageAgents = new ManageAgentsViewModel(networkUtil, config);

            // Setting the address starts a probe in the background. The loop polls every 100 ms,
            // up to 300 times (30 s), until the probe yields valid manual info.
            manageAgents.EnterServerUrl.ServerUrl = $"localhost:{apiPort}";
            for (var i = 0; i < 300 && !manageAgents.EnterServerUrl.ValidManualInfo.HasValue; i++)
            {
                await Task.Delay(100);
            }
            // Adding stores the agent in the config and saves it, which is why SavedJson must
            // contain the name.
            manageAgents.CommandAddManually.Execute(null);

            var added = Assert.Single(config.ConfiguredAgents);
            Assert.Equal(new Uri($"http://localhost:{apiPort}/api/"), added.Location);
            Assert.Equal("Lab Agent", added.DisplayName);
            Assert.Contains("Lab Agent", config.SavedJson);
        }

        [Fact]
        public async Task ManageAgents_NamesTheEnteredAddress_WhenNoAgentAnswersThere()
        {
            // No agent is started, so nothing listens on apiPort and the probe must fail.
            var config = new PanelConfig();
            var networkUtil = ApiFactory.Create(new UserId(BaseServices.Network, config.UserIdFormat))
                .CreateNetworkUtil(config.ApiPort, config.DiscoveryPort);
            var manageAgents = new ManageAgentsViewModel(networkUtil, config);

            manageAgents.EnterServerUrl.ServerUrl = $"localhost:{apiPort}";
            await WaitForTheProbeToEnd(manageAgents);

            // The probe is over once its status leaves the connecting text and names the address
            // it failed on.
            Assert.Equal($"No valid agent found at 'localhost:{apiPort}'.", manageAgents.EnterServerUrl.ServerProbeStatus);
            Assert.False(manageAgents.CommandAddManually.CanExecute(null));
        }

        [Fact]
        public async Task ManageAgents_KeepsCertificateChecks_WhenProbingAnAddress()
        {
            var config = new PanelConfig();
            var networkUtil = ApiFactory.Create(new UserId(BaseServices.Network, config.UserIdFormat))
                .CreateNetworkUtil(config.ApiPort, config.DiscoveryPort);
            var manageAgents = new ManageAgentsViewModel(networkUtil, config);

            manageAgents.EnterServerUrl.ServerUrl = $"localhost:{apiPort}";
            await WaitForTheProbeToEnd(manageAgents);

            // the process's other connections still refuse a certificate that does not verify
            var check = ServicePointManager.ServerCertificateValidationCallback;
            // Passes if no global callback is set, or if the one set refuses a chain error.
            Assert.True(check == null || !check(this, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
        }

        [Fact]
        public async Task ManageAgentsAndDiscovery_AskAnAddressOverHttpsFirst()
        {
            var config = new PanelConfig();
            var userId = new UserId(BaseServices.Network, config.UserIdFormat);
            var manageAgents = new ManageAgentsViewModel(ApiFactory.Create(userId).CreateNetworkUtil(config.ApiPort, config.DiscoveryPort), config);
            // 0x16 as first byte means the probe opened with a TLS handshake, not plain HTTP.
            Assert.Equal(0x16, await FirstByteSentTo(() => manageAgents.EnterServerUrl.ServerUrl = $"localhost:{apiPort}"));
            // its fallback over http is done before the next listener takes the port
            await WaitForTheProbeToEnd(manageAgents);

            // a discovered agent's address, validated as discovery validates it
            var discovery = typeof(ApiFactory).Assembly.GetType("Ranorex.Dex.Components.Network.DiscoveryRequestCore");
            var request = Activator.CreateInstance(discovery, userId, new SyncAction<NetworkEndpointInfo>(),
                (Func<IPEndPoint, Task<Opt<NetworkEndpointInfo>>>)(e => Task.FromResult(Opt<NetworkEndpointInfo>.None)), config.DiscoveryPort);
            var validate = discovery.GetMethod("ValidateAgentEndpointAsync", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(0x16, await FirstByteSentTo(() => validate.Invoke(request, new object[] { new Uri($"http://127.0.0.1:{apiPort}/api/") })));
        }

        /// <summary>
        /// Waits (up to 30 s) while the entered address is still being probed.
        /// </summary>
        private static async Task WaitForTheProbeToEnd(ManageAgentsViewModel manageAgents)
        {
            // Returns quietly after 30 s if the status still shows the connecting text.
            for (var i = 0; i < 300 && manageAgents.EnterServerUrl.ServerProbeStatus == Localization.Panel.InfoConnectingTo; i++)
            {
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// The first byte that a probe sends to the address: 0x16 starts a TLS handshake, a plain HTTP request starts with its method.
        /// </summary>
        private async Task<int> FirstByteSentTo(Action probe)
        {
            // The listener must be started before the probe runs, so the probe's connection lands
            // here.
            var listener = new TcpListener(IPAddress.Loopback, apiPort);
            listener.Start();
            try
            {
                probe();
                // WaitAsync throws a TimeoutException if no connection arrives within 30 s.
                using (var client = await listener.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(30)))
                {
                    // ReadByte returns -1 if the client closes before sending anything, and that
                    // fails the 0x16 check.
                    return client.GetStream().ReadByte();
                }
            }
            finally
            {
                // Stopping in finally frees the port for the next listener or probe.
                listener.Stop();
            }
        }

        [Fact]
        public async Task AgentExecutor_RunsTestExecutableOnAgent_UntilTheWindowsProcessStart()
        {
            await StartAgentProgramAsync();
            // The executor and sample suite folders come from assembly metadata, resolved to full
            // paths.
            var executorDir = Path.GetFullPath(Metadata("AgentExecutorDir"));
            var suite = Path.Combine(Path.GetFullPath(Metadata("SampleTestSuiteDir")), "SampleTestSuite.exe");

            // the net48 executor under Mono, started from its folder with a relative path to the test executable
            var start = new ProcessStartInfo("mono")
            {
                WorkingDirectory = executorDir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add("Ranorex.AgentExecutor.exe");
            // The suite path is made relative to the executor folder, which is also the working
            // directory.
            start.ArgumentList.Add("/agenttestexe:" + Path.GetRelativePath(executorDir, suite));
            start.ArgumentList.Add($"/agent:127.0.0.1:{apiPort}");
            using var process = Process.Start(start);
            // Reading stderr starts before stdout is awaited, so neither pipe can fill up and
            // stall the child process.
            var errors = process.StandardError.ReadToEndAsync();
            var output = await process.StandardOutput.ReadToEndAsync();
            await process.WaitForExitAsync();

            // the job is posted and the agent's log echoed; the agent fails it where it starts the Windows executable
            var api = ApiFactory.Create(new UserId(BaseServices.Network, UserId.Type.HostName))
                .CreateAgentApi(new CreateAgentApiOptions(new Uri($"http://localhost:{apiPort}/api/")));
            // Exactly one job must be on the agent: the one the executor posted.
            var job = Assert.Single(await api.GetJobsAsync(TimeSpan.FromDays(1)));
            Assert.StartsWith("SampleTestSuite.exe", job.TestExecutionArguments);
            // If the job did not fail, the executor's stderr becomes the assertion message.
            Assert.True(job.Result.OverallResult.FailedOrAborted(), await errors);
            Assert.Contains("Searching for binary test executable", output);
            Assert.Equal(255, process.ExitCode);
        }

        private async Task StartAgentProgramAsync()
        {
            Directory.CreateDirectory(root);
            // config.toml names the agent, turns the wizard off and sets the API port. The
            // discovery port is a second free port.
            File.WriteAllText(Path.Combine(root, "config.toml"),
                $"Name = \"Lab Agent\"\nShowWizard = false\nApiPort = {apiPort}\nDiscoveryPort = {FreePort()}\n");

            var container = new ServiceContainer();
            // The container registers itself under both interfaces so the bootstrap code can
            // resolve and register through it.
            container.RegisterInstance<IServiceFactory>(container);
            container.RegisterInstance<IServiceRegistry>(container);
            // Sends every path the agent uses into the temporary root.
            container.RegisterInstance<IPathService>(new TempPathService(root));
            Agent.Logic.Bootstrap.RegisterModels(container, container);
            Components.Network.Bootstrap.Register(container);

            // The main window is a page navigation model, and its current page is the agent main
            // page.
            var window = (PageNavigationViewModel)container.GetInstance<IAgentMainWindowViewModel>();
            mainPage = (IAgentMainPageViewModel)window.CurrentPage;
            // As the bound view does; the page's notifications (and their timers) start with the first listener.
            ((System.ComponentModel.INotifyPropertyChanged)mainPage).PropertyChanged += delegate { };
            // Polls every 100 ms, up to 30 s, until the page shows the name from config.toml.
            for (var i = 0; i < 300 && mainPage.AgentDisplayName != "Lab Agent"; i++)
            {
                await Task.Delay(100);
            }

            Assert.Equal("Lab Agent", mainPage.AgentDisplayName);
        }

        /// <summary>
        /// Single throws if the key is missing or appears twice.
        /// </summary>
        private static string Metadata(string key) =>
            typeof(LocalAgentTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value;

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port. It is released at Stop, so another process
            // could take it before it is used.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            mainPage?.Dispose();
            try
            {
                // An IOException while deleting is swallowed, so files still in use do not fail
                // the test.
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Keeps the saved JSON in memory. LoadJson returns the last saved text, or an empty string
        /// before any save.
        /// </summary>
        private sealed class PanelConfig : DeployConfigBase
        {
            public string SavedJson { get; private set; } = string.Empty;

            protected override void SaveJson(string json) => SavedJson = json;

            protected override string LoadJson() => SavedJson;
        }

        /// <summary>
        /// Puts every path under the root. The config file also serves as the legacy config file.
        /// </summary>
        private sealed class TempPathService : IPathService
        {
            private readonly AbsoluteDirPath root;

            public TempPathService(string root)
            {
                this.root = AbsoluteDirPath.FromString(root);
            }

            public AbsoluteFilePath ConfigFile => root / FileName.FromString("config.toml");
            public AbsoluteDirPath AppDataStore => root;
            /// <summary>
            /// Download and upload folders are created on every access, so they always exist when
            /// used.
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
