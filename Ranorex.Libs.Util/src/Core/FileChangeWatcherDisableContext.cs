using System;
using Ranorex.Core.FileUtil;

namespace Ranorex.Core
{
    /// <summary>
    /// Turns off the watcher of a file until disposed; a watcher made for the context is removed again.
    /// </summary>
    internal sealed class FileChangeWatcherDisableContext : IDisposable
    {
        readonly FileChangeWatcherService service;
        readonly IFileChangeWatcher watcher;
        readonly bool created;
        readonly bool wasEnabled;

        internal FileChangeWatcherDisableContext(string fileName, FileChangeWatcherService service)
        {
            this.service = service;
            watcher = service.GetActiveFileWatcher(fileName);
            created = watcher == null;
            if (created)
                watcher = service.GetOrCreateActiveFileWatcher(fileName);
            wasEnabled = watcher.Enabled;
            watcher.Enabled = false;
        }

        public void Dispose()
        {
            if (created)
                service.RemoveFileWatcher(watcher);
            else
                watcher.Enabled = wasEnabled;
        }
    }
}
