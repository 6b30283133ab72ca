namespace Ranorex.Libs
{
    /// <summary>
    /// Internal factory class for <see cref="Ranorex.Core.FileUtil.IFileChangeWatcher"/> instances.
    /// </summary>
    internal class FileChangeWatcherFactory : IFileChangeWatcherFactory
    {
        /// <inheritdoc />
        public Ranorex.Core.FileUtil.IFileChangeWatcher Create(string fileName)
        {
            // Each call creates a new watcher; nothing is cached.
            return new Ranorex.Core.FileChangeWatcher(fileName);
        }
    }
}
