using Ranorex.Common.IO;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.ADO.DataStore;
using Ranorex.Integrations.ADO.Services;
using Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.ADO
{
    /// <summary>
    /// Registers the integration's services; the IDE runs it from its composition root. The IDE provides the
    /// property, credentials, studio and file system services and the content processor.
    /// </summary>
    internal sealed class AdoCompositionRoot : ICompositionRoot
    {
        public void Compose(IServiceRegistry serviceRegistry)
        {
            serviceRegistry.Register<IAdoApi, AdoApi>();
            serviceRegistry.Register<IAdoCommand, AdoCommand>();
            serviceRegistry.Register<IDataStore<AdoSettingsDto>, AdoDataStore>();
            // the wizard edits the settings with their variables as they are written
            serviceRegistry.Register<IDataStore<AdoSettingsDto>>(
                f => new AdoDataStore(f.GetInstance<IIntegrationStudioService>(), f.GetInstance<IFileSystemService>(), new NopProcessor()),
                "KeepVariablesADODataStore");
        }
    }
}
