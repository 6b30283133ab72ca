using System;
using Ranorex.Common.IO;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Core.Testing;
using Ranorex.Integrations.Jira.Api;
using Ranorex.Integrations.Jira.DataStore;
using Ranorex.Integrations.Jira.Services;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.Jira
{
    /// <summary>
    /// Registers the integration's services; the host (the IDE, or the core of a test run) runs it
    /// where this assembly is deployed beside the core. The host provides the studio, file system,
    /// content processor, credentials and variable services.
    /// </summary>
    internal sealed class JiraCompositionRoot : ICompositionRoot
    {
        public void Compose(IServiceRegistry serviceRegistry)
        {
            serviceRegistry.Register<IJiraCommand, JiraCommand>();
            serviceRegistry.Register<IJiraApiFactory, JiraApiFactory>();
            serviceRegistry.Register<IJiraTestConnectionApi, JiraTestConnectionApi>();
            serviceRegistry.Register<IJiraIdResolver, JiraIdResolver>();
            serviceRegistry.Register<IJiraUserIdResolver, JiraUserIdResolver>();
            serviceRegistry.Register<IFileDialogService, FileDialogService>();
            serviceRegistry.Register<IDataStore<JiraSettingsDto>, JiraDataStore>();
            // the wizard edits the settings with their variables as they are written
            serviceRegistry.Register<IDataStore<JiraSettingsDto>>(
                f => new JiraDataStore(f.GetInstance<IIntegrationStudioService>(), f.GetInstance<IFileSystemService>(), new NopProcessor()),
                "KeepVariablesJiraDataStore");
            serviceRegistry.Register<IJiraApi>(CreateApi);
        }

        /// <summary>
        /// The API of the server in the saved settings, signed in with the run's credentials, else
        /// with the ones stored for that server.
        /// </summary>
        private static IJiraApi CreateApi(IServiceFactory factory)
        {
            var dto = factory.GetInstance<IDataStore<JiraSettingsDto>>().Load()
                ?? throw new InvalidOperationException("Cannot connect to Jira because no corresponding settings exist.");
            var settings = JiraSettings.FromDto(dto);

            var runParams = factory.TryGetInstance<RunJiraParams>();
            var credentials = runParams != null && runParams.Credentials.HasValue
                ? runParams.Credentials
                : factory.GetInstance<ICredentialsService>().GetStoredCredentials(settings.ServerUrl.ToString());
            if (!credentials.HasValue)
            {
                throw new InvalidOperationException($"No credentials for the Jira server '{settings.ServerUrl}'.");
            }

            return factory.GetInstance<IJiraApiFactory>().CreateApi(settings.ServerUrl, credentials.Value);
        }
    }
}
