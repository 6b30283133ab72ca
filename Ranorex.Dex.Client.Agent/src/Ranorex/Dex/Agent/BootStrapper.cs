using Ranorex.Common;
using Ranorex.Dex.Client.Agent.Logic;
using Ranorex.Dex.Client.Agent.Views;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;
using LightInject;
using System.Windows;

namespace Ranorex.Dex.Agent
{
	/// <summary>
	/// This static class takes care of the bootstrapping process. It registers all interface
	/// and infrastructure settings.
	/// </summary>
	internal static class BootStrapper
    {
		/// <summary>
		/// Performs application startup.
		/// </summary>
		/// <returns> LightInjects container to resolve instances.</returns>
        public static ServiceContainer BootStrap()
		{
            // The process-wide services are set before the container is built, because the
            // registrations below may read them.
            BaseServices.WebIO = new WebIO();
			BaseServices.WindowsInterop = new WindowsInterop();
			return BootStrap(CompositionRoot.Container);
		}

        /// <summary>
        /// Performs application startup with a given container.
        /// </summary>
        /// <returns> LightInjects container to resolve instances.</returns>
        public static ServiceContainer BootStrap(ServiceContainer container)
        {
            // The container registers itself under both interfaces so that components can resolve
            // further instances or add their own registrations.
            container.RegisterInstance<IServiceFactory>(container);
            container.RegisterInstance<IServiceRegistry>(container);
            BootStrapInfrastructure(container);
            BootStrapComponents(container);
            BootStrapGui(container);
            // The cleaner is started here and stopped only by the exit command below, so every
            // shutdown should go through that command.
            NetCommCleaner.Start();
            AppCommands.ExitApplication = new DelegateCommand(
                () =>
                {
                    NetCommCleaner.Stop();
                    Application.Current.Shutdown();
                });
            // TryExit and the Exit composite both lead to the same command, so each exit path
            // stops the cleaner before shutting down.
            AppCommands.TryExit = AppCommands.ExitApplication;
            AppCommands.Exit.RegisterCommand(AppCommands.ExitApplication);
            return container;
        }

        private static void BootStrapInfrastructure(ServiceContainer container)
        {
            // One path service instance is shared by every consumer of the container.
            var pathService = new PathService(BaseServices.SystemIO, BaseServices.FileSystem);

            // make instance available to RanorexDex and share it together with the main container instance, too
            container.RegisterInstance<IPathService>(pathService);
        }

        private static void BootStrapComponents(ServiceContainer container)
        {
            // Models are registered before the network parts, which may depend on them.
            Bootstrap.RegisterModels(container, container);
            Components.Network.Bootstrap.Register(container);
        }

		private static void BootStrapGui(ServiceContainer container)
		{
            container.Register<AgentMainWindow>();
        }
	}}
