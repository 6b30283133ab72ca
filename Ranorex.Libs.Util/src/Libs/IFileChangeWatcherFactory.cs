/*
 * Creates a file change watcher for one given file name.
 */
namespace Ranorex.Libs
{
    using Ranorex.Core.FileUtil;

    internal interface IFileChangeWatcherFactory
    {
        IFileChangeWatcher Create(string fileName);
    }
}
