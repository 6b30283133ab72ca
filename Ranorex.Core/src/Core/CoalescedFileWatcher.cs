/*
 * Watches a single file and turns bursts of create, change and delete events into one callback.
 * Every file system event restarts a one-shot 200 ms timer, so the supplied action runs once, on
 * the timer's thread, about 200 ms after the last event of a burst.
 */
using System;
using System.IO;
using System.Threading;
using Ranorex.Common.Types;

namespace Ranorex.Core
{
    internal sealed class CoalescedFileWatcher : IDisposable
    {
        private readonly Action OnFileChanged;
        private readonly Timer settingsFileChangesCollecter;
        private readonly FileSystemWatcher watcher;

        private CoalescedFileWatcher(AbsoluteFilePath file, Action onChange)
        {
            OnFileChanged = onChange;
            // The timer starts stopped, with both due time and period infinite, and only runs once
            // an event arrives.
            settingsFileChangesCollecter = new Timer(settingsFileChangedCoalesced, null, Timeout.Infinite, Timeout.Infinite);
            watcher = new FileSystemWatcher
            {
                IncludeSubdirectories = false,
                NotifyFilter = NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime
            };
            watcher.Created += settingsFileChanged;
            watcher.Changed += settingsFileChanged;
            watcher.Deleted += settingsFileChanged;

            // The path is set before events are enabled, because the watcher cannot raise events
            // without a directory to watch.
            SetFile(file);
            SetEnabled(true);
        }

        public static CoalescedFileWatcher Create(AbsoluteFilePath file, Action onChange)
        {
            return new CoalescedFileWatcher(file, onChange);
        }

        public void SetEnabled(bool value)
        {
            watcher.EnableRaisingEvents = value;
        }

        public void SetFile(AbsoluteFilePath value)
        {
            // For example, C:\data\a.cfg gives Path C:\data and Filter a.cfg, so only that one
            // file in that directory is watched.
            watcher.Path = System.IO.Path.GetDirectoryName(value.Value);
            watcher.Filter = System.IO.Path.GetFileName(value.Value);
        }

        public void Dispose()
        {
            watcher.Dispose();
            settingsFileChangesCollecter.Dispose();
        }

        private void settingsFileChanged(object sender, FileSystemEventArgs e)
        {
            // Each event moves the due time forward again with no period, so the callback waits
            // until events have stopped for 200 ms.
            settingsFileChangesCollecter.Change(200, Timeout.Infinite);
        }

        private void settingsFileChangedCoalesced(object state)
        {
            OnFileChanged();
        }
    }
}
