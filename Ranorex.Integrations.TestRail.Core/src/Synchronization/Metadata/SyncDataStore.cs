using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.Services;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    /// <summary>
    /// Keeps the synchronization data in "TestRail.trsd" beside the solution (beside the program in a test run);
    /// <see cref="SyncData.None"/> when there is no such file.
    /// </summary>
    internal sealed class SyncDataStore : DataStore<SyncData>
    {
        public const string StoreFile = "TestRail.trsd";

        public SyncDataStore(IIntegrationStudioService studioSvc, IFileSystemService fileSystemSvc, IContentProcessor preprocessor)
            : base(studioSvc, fileSystemSvc, preprocessor)
        {
            StoreFileName = FileName.FromString(StoreFile);
        }

        public override SyncData Load()
        {
            return base.Load() ?? SyncData.None;
        }
    }
}
