using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Core;
using Ranorex.Core.Telemetry;
using Ranorex.Integrations.TestRail.Controls;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Ux;
using Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.TestRail.Service
{
    /// <summary>
    /// Registers the integration's services; the host (the IDE, or the core of a test run) runs it
    /// where this assembly is deployed beside the core. The host provides the studio, file system
    /// and content processor services that the synchronization data store uses, and the IDE the
    /// property service that keeps the last server address.
    /// </summary>
    internal sealed class TestRailCompositionRoot : ICompositionRoot
    {
        public void Compose(IServiceRegistry serviceRegistry)
        {
            serviceRegistry.Register<IDataStore<SyncData>, SyncDataStore>();
            serviceRegistry.Register<IReportingServiceBuilderFactory, ReportingServiceBuilderFactory>();
            serviceRegistry.Register<ISynchronizationLogicFactory, SynchronizationLogicFactory>();
            serviceRegistry.Register<ITestRailUrlHistory, TestRailUrlHistory>();
            serviceRegistry.Register<ITestRailControls>(factory => new TestRailControls(
                factory.GetInstance<ISynchronizationLogicFactory>(),
                factory.GetInstance<ICredentialsService>(),
                factory.GetInstance<ITestRailUrlHistory>(),
                new TelemetryService(RxTelemetry.Client),
                factory.GetInstance<IDataStore<SyncData>>()));
            serviceRegistry.Register<IIntegration, IntegrationsTestRailServiceImpl>();
        }
    }
}
