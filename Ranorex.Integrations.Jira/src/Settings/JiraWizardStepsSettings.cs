/*
 * Collects the choices made across the wizard's steps (server, credentials and project) and caches
 * the metadata fetched for the chosen project.
 */
using System;
using System.Security;
using System.Threading.Tasks;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Contracts.Integrations.Studio;

namespace Ranorex.Integrations.Jira.Settings
{
    internal class JiraWizardStepsSettings
    {
        Metadata metadata;

        public Uri ServerUrl { get; set; }

        public string UserName { get; set; }

        public SecureString Password { get; set; }

        public Project SelectedProject { get; set; }

        public async Task<Metadata> GetMetadata(IJiraApi api)
        {
            // Fetches again only when nothing is cached or the cached project name differs.
            // SelectedProject must be set, or reading its Name throws.
            if (metadata == null || !metadata.ProjectName.Equals(SelectedProject.Name))
                metadata = await api.GetMetadataAsync(SelectedProject.Id.AsProjKey());
            return metadata;
        }
    }
}
