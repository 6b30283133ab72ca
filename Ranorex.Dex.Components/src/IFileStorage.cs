/*
 * Extends IRemoteFileStorage with local access to files kept under StorageLocation, each addressed
 * by a string file id.
 */
using System.Collections.Generic;
using System.IO;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Components
{
    public interface IFileStorage : IRemoteFileStorage
    {
        AbsoluteDirPath StorageLocation { get; }
        IEnumerable<string> GetAvailableFiles();
        FileStream OpenFile(string fileId);
        AbsoluteFilePath GetFile(string fileId);
        string StoreFile(Stream source, FileName name);
        void DeleteFile(string fileId);
        void TryDeleteFile(string res);
    }
}
