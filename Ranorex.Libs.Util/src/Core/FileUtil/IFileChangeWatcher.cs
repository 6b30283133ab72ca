/*
 * Interface for a disposable watcher that raises FileChanged for one file name and can be switched
 * on or off through Enabled.
 */
namespace Ranorex.Core.FileUtil
{
    using System;
    using Ranorex.Common.IO;

    public interface IFileChangeWatcher : IDisposable
    {
        event EventHandler<FileChangeWatcher.FileChangedEventArgs> FileChanged;

        string FileName { get; }
        bool Enabled { get; set; }
    }
}
