using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    /// <summary>
    /// A store decorator that keeps the data loaded in memory, so that it only has to be reloaded once.
    /// Please note that if this decorator is applied the data can only be changed via code,
    /// otherwise the changes will not be applied. The only way to get the data back to the
    /// loaded state is to <see cref="Reload"/> it, even if it is reloaded by the underlying store.
    /// </summary>
    internal sealed class KeepInMemorySyncDataStore : IDataStore<SyncData>
    {
        private readonly IDataStore<SyncData> store;
        private SyncData inMemory;

        public KeepInMemorySyncDataStore(IDataStore<SyncData> store, IIntegrationStudioService studioService)
        {
            studioService.CheckNotNull(nameof(studioService));
            this.store = store.CheckNotNull(nameof(store));

            studioService.SolutionClosed += (s, e) => WipeInMemoryData();
        }

        public SyncData Load()
        {
            //NOTE the data is loaded lazily because Ranorex.Core first needs to initialize which requires "loadIntegration" script
            if (inMemory == null)
                inMemory = store.Load();

            return inMemory;
        }

        public void Save(SyncData data)
        {
            store.Save(data); // call the underlying store
            inMemory = data; // update in memory data
        }

        public void Destroy()
        {
            inMemory = SyncData.None; // wipe in-memory data
            store.Destroy();
        }

        public void Reload()
        {
            WipeInMemoryData(); // wipe in-memory data
            Load();
        }

        private void WipeInMemoryData()
        {
            inMemory = null;
        }
    }
}
