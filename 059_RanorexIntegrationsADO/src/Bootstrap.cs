using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Integrations.ADO.DataStore;
using Ranorex.Integrations.ADO.Services;
using Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.ADO
{
    /// <summary>
    /// Registers the integration's services with the IDE's locator (called from its composition root).
    /// The host registers what they take in: the property, credentials, studio and file system services and
    /// the content processor.
    /// </summary>
    internal static class Bootstrap
    {
        public static void Register(IServiceRegistry registry)
        {
            registry.Register<IAdoApi, AdoApi>();
            registry.Register<IAdoCommand, AdoCommand>();
            registry.Register<IDataStore<AdoSettingsDto>, AdoDataStore>();
            registry.Register<IDataStore<AdoSettingsDto>, AdoDataStore>("KeepVariablesADODataStore");
        }
    }
}
