using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Common;
using Ranorex.Libs;
using Ranorex.Core.FileUtil;

namespace Ranorex.Core
{
    /// <summary>
    /// Keeps one watcher per full file path and re-raises each watcher's FileChanged as its own
    /// event.
    /// </summary>
    public class FileChangeWatcherService
    {
        static FileChangeWatcherService instance;
        internal IFileChangeWatcherFactory fileWatcherFactory = new FileChangeWatcherFactory ();
        readonly List<IFileChangeWatcher> activeWatchers = new List<IFileChangeWatcher> ();

        public static FileChangeWatcherService Instance {
            get { return instance ?? (instance = new FileChangeWatcherService ()); }
        }

        public IFileChangeWatcher GetActiveFileWatcher(string fileName)
        {
            // The match is an exact string comparison with w.FileName, so it only finds a watcher
            // whose FileName holds this same full path.
            var fullFileName = Path.GetFullPath (fileName);
            foreach (var w in activeWatchers) {
                if (w.FileName == fullFileName) {
                    return w;
                }
            }
            return null;
        }

        public IFileChangeWatcher GetOrCreateActiveFileWatcher(string fileName)
        {
            // A new watcher is made only when none is found, so creating through here keeps a
            // single watcher per path.
            return GetActiveFileWatcher (fileName) ?? CreateFileWatcher (fileName);
        }

        public void ClearActiveFileWatchers()
        {
            // Iterates over a copy because RemoveFileWatcher removes from activeWatchers, and
            // changing a List while enumerating it throws InvalidOperationException.
            foreach (var w in activeWatchers.ToArray()) {
                RemoveFileWatcher (w);
            }
            //in case RemoveFileWatcher does not remove the watcher of that match the filename
            activeWatchers.Clear ();
        }

        public void ClearActiveFileWatchers(IList<string> ignoreFileNames)
        {
            // Watchers are collected first and removed afterwards for the same reason. Ignored
            // names are matched exactly against w.FileName, so they must be given as the same full
            // paths.
            var watchersToClear = new List<IFileChangeWatcher> ();
            foreach (var w in activeWatchers) {
                if (!ignoreFileNames.Contains (w.FileName)) {
                    watchersToClear.Add (w);
                }
            }
            foreach (var w in watchersToClear) {
                RemoveFileWatcher (w);
            }
        }

        /// <summary>
        /// Enters a "context" where changes to the file are ignored as long as the context is not finished (call Dispose on it).
        /// This is necessary when you know you are changing the file yourself and don't want to get change notifications.
        /// If the file does not exist, a new changewatcher is created and then removed again once the context is exited.
        /// If a changewatcher existed it is not removed.
        /// </summary>
        /// <returns>Something to be disposed which will stop ignoring actually</returns>
        public IDisposable EnterDisableContext(string fileName)
        {
            return new FileChangeWatcherDisableContext(fileName, this);
        }

        internal void RemoveFileWatcher(IFileChangeWatcher fileWatcher)
        {
            activeWatchers.Remove (fileWatcher);
            // Unsubscribing before disposing stops a disposed watcher from forwarding events
            // through the service.
            fileWatcher.FileChanged -= fileWatcher_FileChanged;
            fileWatcher.Dispose ();
        }

        IFileChangeWatcher CreateFileWatcher(string fileName)
        {
            // fileWatcherFactory is internal and can be replaced; a null factory makes every
            // creation fail here.
            if (fileWatcherFactory == null) {
                throw new NotSupportedException ("fileWatcherFactory must not be null");
            }
            // The factory gets fileName as passed, not the full path used for lookup.
            var fileWatcher = fileWatcherFactory.Create (fileName);
            fileWatcher.FileChanged += fileWatcher_FileChanged;
            activeWatchers.Add (fileWatcher);
            return fileWatcher;
        }

        public event EventHandler<FileChangeWatcher.FileChangedEventArgs> FileChanged;
        void fileWatcher_FileChanged(object sender, FileChangeWatcher.FileChangedEventArgs e)
        {
            if (FileChanged != null) {
                FileChanged (this, e);
            }
        }
    }
}
