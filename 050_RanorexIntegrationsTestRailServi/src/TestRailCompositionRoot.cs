using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.TestRail.Service
{
    /// <summary>
    /// Registers the integration's services; the host (the IDE, or the core of a test run) runs it
    /// where this assembly is deployed beside the core. The host provides the studio, file system
    /// and content processor services that the synchronization data store uses.
    /// </summary>
    internal sealed class TestRailCompositionRoot : ICompositionRoot
    {
        public void Compose(IServiceRegistry serviceRegistry)
        {
            serviceRegistry.Register<IDataStore<SyncData>, SyncDataStore>();
            serviceRegistry.Register<IReportingServiceBuilderFactory, ReportingServiceBuilderFactory>();
        }
    }
}
