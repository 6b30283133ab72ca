/*
 * Saves Jira settings through the generic data store under a fixed file name, then reports each
 * save through the file utility so listeners learn the file changed. StoreFilePath resolves the
 * effective location again on every read and ignores the resolver's extra output.
 */
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.Jira.Settings;
using ICSharpCode.Core;
using FileName = Ranorex.Common.Types.FileName;
using Ranorex.Integrations.Services;

namespace Ranorex.Integrations.Jira.DataStore
{
    /// <summary>
    /// A settings store for Jira integration.
    /// </summary>
    internal class JiraDataStore : Integrations.Services.DataStore<JiraSettingsDto>
    {
        const string dataFileName = "Jira.jsd";

        public JiraDataStore(IIntegrationStudioService studioSvc, IFileSystemService fileSystemSvc, IContentProcessor preprocessor) :
            base(studioSvc, fileSystemSvc, preprocessor)
        {
            StoreFileName = FileName.FromString(dataFileName);
        }

        public override void Save(JiraSettingsDto data)
        {
            base.Save(data);
            // Runs only after the base save returns, so a save that throws raises no file-saved
            // event.
            FileUtility.RaiseFileSaved(new FileNameEventArgs(dataFileName));
        }

        /// <summary>
        /// Gets the effective settings store location.
        /// </summary>
        internal AbsoluteFilePath StoreFilePath => ResolveStoreLocation(fileSystemSvc, studioSvc, out _);
    }
}
