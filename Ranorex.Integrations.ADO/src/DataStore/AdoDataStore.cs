using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Contracts.Integrations.Studio;

namespace Ranorex.Integrations.ADO.DataStore
{
    /// <summary>
    /// A settings store for the Azure DevOps integration. The organization is also kept as an IDE property
    /// (<see cref="AdoPropertyName"/>); its credentials are stored under the organization.
    /// </summary>
    internal class AdoDataStore : Integrations.Services.DataStore<AdoSettingsDto>
    {
        internal const string DataFileName = "ADO" + AdoUtil.AdoSettingsFileExtension;

        internal const string AdoPropertyName = "Ranorex.Integrations.ADO.Organization";

        public AdoDataStore(IIntegrationStudioService studioSvc, IFileSystemService fileSystemSvc, IContentProcessor preprocessor) :
            base(studioSvc, fileSystemSvc, preprocessor)
        {
            StoreFileName = FileName.FromString(DataFileName);
        }

        /// <summary>
        /// Gets the effective settings store location.
        /// </summary>
        internal AbsoluteFilePath StoreFilePath => ResolveStoreLocation(fileSystemSvc, studioSvc, out _);

        internal string GetStoreFilePath() => StoreFilePath.Value;
    }
}
