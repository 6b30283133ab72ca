/*
 * Wraps a FileSystemWatcher set on the file's folder and filtered to the file's own name, so only
 * that one file is watched. Its change, create, delete and rename notifications all feed the
 * single FileChanged event. Watching starts in the constructor, and Dispose releases the
 * underlying watcher.
 */
using System;
using System.IO;
using Ranorex.Core.FileUtil;

namespace Ranorex.Core
{
    /// <summary>
    /// Watches one file and raises <see cref="FileChanged"/> when it is changed, created, renamed or deleted.
    /// </summary>
    public sealed class FileChangeWatcher : IFileChangeWatcher
    {
        public sealed class FileChangedEventArgs : EventArgs
        {
            public FileChangedEventArgs(string fileName)
            {
                FileName = fileName;
            }

            public string FileName { get; }
        }

        readonly FileSystemWatcher watcher;

        public FileChangeWatcher(string fileName)
        {
            FileName = fileName;
            // A FileSystemWatcher needs a folder plus a name filter, so a relative name is first
            // resolved against the current directory and then split into those two parts.
            var fullPath = Path.GetFullPath(fileName);
            watcher = new FileSystemWatcher(Path.GetDirectoryName(fullPath), Path.GetFileName(fullPath))
            {
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size
            };
            watcher.Changed += OnChanged;
            watcher.Created += OnChanged;
            watcher.Deleted += OnChanged;
            watcher.Renamed += OnChanged;
            Enabled = true;
        }

        public event EventHandler<FileChangedEventArgs> FileChanged;

        public string FileName { get; }

        public bool Enabled
        {
            get { return watcher.EnableRaisingEvents; }
            // Enabling is skipped while the folder does not exist, so Enabled reads false in that
            // case instead of the underlying watcher failing.
            set { watcher.EnableRaisingEvents = value && Directory.Exists(watcher.Path); }
        }

        public void Dispose()
        {
            watcher.Dispose();
        }

        void OnChanged(object sender, FileSystemEventArgs e)
        {
            // The name passed to the constructor is reported, not the event's path, so a rename
            // still reports the watched name.
            FileChanged?.Invoke(this, new FileChangedEventArgs(FileName));
        }
    }
}
