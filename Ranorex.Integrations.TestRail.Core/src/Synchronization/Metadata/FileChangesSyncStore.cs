/*
 * Wraps a DataStore and compares the backing file's last write time with the time it last
 * recorded. Save writes only if the file is missing or unchanged since then. Otherwise it reloads
 * the inner store, discards the passed data and shows a message. Load reloads the inner store
 * first when the file is newer than the recorded time or no time has been recorded yet.
 */
using System;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;
using System.IO;
using Ranorex.Common.IO;
using Ranorex.Integrations.Services;
using Ranorex.Integrations.TestRail.Core.Resources;
using MessageBox = System.Windows.MessageBox;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    using DateTime = System.DateTime;

    /// <summary>
    /// A synchronization data store decorator that warns about the file changed when saving.
    /// </summary>
    internal sealed class FileChangesSyncStore : IDataStore<SyncData>
    {
        private readonly IDataStore<SyncData> store;
        private readonly IFileSystemService fileSystemSvc;
        private readonly IIntegrationStudioService studioSvc;
        /// <summary>
        /// DateTime.MinValue means no write time has been recorded yet.
        /// </summary>
        private DateTime saveTime;

        public FileChangesSyncStore(IDataStore<SyncData> store, IFileSystemService fileSystemSvc, IIntegrationStudioService studioSvc)
        {
            this.store = store;
            this.fileSystemSvc = fileSystemSvc;
            this.studioSvc = studioSvc;
            this.saveTime = DateTime.MinValue;
        }

        public void Save(SyncData data)
        {
            bool legacyFileFound;
            // The cast requires the wrapped store to be a DataStore<SyncData>; any other
            // implementation throws InvalidCastException.
            var path = new FileInfo(((DataStore<SyncData>)store).ResolveStoreLocation(fileSystemSvc, studioSvc, out legacyFileFound).Value);
            if (!path.Exists || path.LastWriteTime <= saveTime)
            {
                store.Save(data);
            }
            else
            {
                // The caller's data is not written here; the inner store picks up the newer file
                // contents instead.
                Reload();
                MessageBox.Show(SyncServiceResources.ExternalChangesInFile);
            }

            // FileInfo caches its attributes, so Refresh is needed to read the time of the write
            // that just happened. Recording it keeps the next Save from treating its own write as
            // an external change.
            path.Refresh();
            saveTime = path.LastWriteTime;
        }

        public SyncData Load()
        {
            bool legacyFileFound;
            var path = new FileInfo(((DataStore<SyncData>)store).ResolveStoreLocation(fileSystemSvc, studioSvc, out legacyFileFound).Value);
            if (path.Exists)
            {
                // Strictly newer only: a file written at exactly the recorded time is not
                // reloaded.
                if (this.saveTime == DateTime.MinValue || path.LastWriteTime > this.saveTime)
                {
                    store.Reload();
                    saveTime = path.LastWriteTime;
                }
            }
            return store.Load();
        }

        public void Destroy()
        {
            store.Destroy();
        }

        public void Reload()
        {
            store.Reload();
        }
    }
}
