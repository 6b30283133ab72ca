/*
 * Builds a running local agent. The constructor null-checks only the path service and creates one
 * job storage factory and one execution agent factory, which every agent from CreateAsync shares.
 * CreateAsync puts a file-system store and its logger into an Agent wrapped by AgentLogger and
 * registers it with the network module factory. It then starts the network module on the given
 * ports and starts a timed cleanup of the upload location. The network module handle and the
 * cleanup are attached to the returned container, so disposing the container disposes both.
 */
using System;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Time;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.TestExecution;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.LocalStorage;

namespace Ranorex.Dex.Components.Domain
{
	public class AgentFactory : IAgentFactory
	{
		public AgentFactory(INetworkModuleFactory networkModuleFactory, IAgentMetadata metadata, IPathService pathService, IAgentFactoryConfig config)
		{
			// Only pathService is checked for null; the other three dependencies are stored as
			// given.
			this.pathService = pathService.CheckNotNull(nameof(pathService));
			this.metadata = metadata;
			this.networkModuleFactory = networkModuleFactory;
			this.config = config;

			jobStore = new StorageFactory(pathService);
			exe = new ExecutionAgentFactory(this.config, new TestExecutionFactory());
		}

		public async Task<AgentLifetimeContainer> CreateAsync(AgentHostingInformation ports)
		{
			var store = new FileSystemStore(pathService, BaseServices.FileSystem);
			var storeLogger = new FileSystemStoreLogger(store);
			var agent = new AgentLogger(new Agent(exe, jobStore, storeLogger, metadata));

			// Registration happens before StartAsync, so the factory already has the agent when
			// the module starts.
			networkModuleFactory.RegisterCurrentAgent(agent);
			var networkModuleConfig = new NetworkModuleConfiguration(ports.ApiPort, ports.DiscoveryPort, ports.Protocol, ports.IncludeErrorDetails);
			var networkModuleDisposable = await networkModuleFactory.StartAsync(networkModuleConfig);

			// Files in the upload location are kept for config.KeepFiles; the next line gives
			// .rxzlog files their own period, KeepReportFiles.
			var c = new TimedCleanup(pathService.UploadLocation, config.KeepFiles, ts => new SystemTimer(ts));
			c.AddCleanupTask(FileExtension.FromString(".rxzlog"), config.KeepReportFiles);
			c.Start();

			var container = new AgentLifetimeContainer(agent);
			container.AttachToLifetime(networkModuleDisposable);
			container.AttachToLifetime(c);

			return container;
		}

		internal ILocalStorageContextFactory jobStore;
		internal IAgentFactoryConfig config;
		internal INetworkModuleFactory networkModuleFactory;
		internal IAgentMetadata metadata;
		internal IPathService pathService;
		internal IExecutionAgentFactory exe;
	}
}
