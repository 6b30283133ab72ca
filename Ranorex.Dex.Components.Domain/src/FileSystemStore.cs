/*
 * Stores files flat in the upload directory supplied by the path service, using each file's name
 * as its id. The constructor creates that directory, GetFile and OpenFile resolve an id against
 * it, StoreFile and UploadFileAsync write into it, and deletion strips any leading path segments
 * before resolving the name. FileSystemStoreLogger wraps any IFileStorage, runs each call inside a
 * NewCtx scope and forwards it.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain.Common;
using Ranorex.Dex.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ranorex.Dex.Components.Domain {

    internal class FileSystemStore : IFileStorage, IRemoteFileStorage {
        readonly IPathService path;
        readonly IFileSystemService io;

        public AbsoluteDirPath StorageLocation => path.UploadLocation;

        public FileSystemStore(IPathService path, IFileSystemService io) {
            this.path = path;
            this.io = io;
            // Runs before any other member, so later listing and writing can assume the directory
            // exists.
            this.io.EnsureDirectoryExists(StorageLocation);
        }
        public IEnumerable<string> GetAvailableFiles() {
            // Lists the top level only, giving bare file names, which are the ids the other
            // members accept.
            return io.Directory
                        .GetFiles(StorageLocation, Pattern.MatchAny, SearchOption.TopDirectoryOnly)
                        .Select(p => Path.GetFileName(p.Value));
        }
        public AbsoluteFilePath GetFile(string fileId) => StorageLocation / FileName.FromString(fileId);
        /// <summary>
        /// Opens read-only and throws if the id names no existing file, because of FileMode.Open.
        /// </summary>
        public FileStream OpenFile(string fileId) => File.Open(GetFile(fileId).Value, FileMode.Open, FileAccess.Read);
        public string StoreFile(Stream source, FileName name) {
            io.WriteStream(StorageLocation / name, source);
            // The returned id is just the file name, so GetFile(StoreFile(s, n)) resolves to the
            // path just written.
            return name.Value;
        }

        public Task<List<string>> GetAvailableFilesAsync() {
            // The listing runs synchronously, and the result comes back as an already completed
            // task.
            return Task.FromResult(GetAvailableFiles().ToList());
        }
        public async Task DownloadFileAsync(AbsoluteFilePath destination, string fileId, Action<int> progressCallback) {
            var f = OpenFile(fileId);
            // File.Create overwrites any existing destination file.
            var d = File.Create(destination.Value);
            await f.CopyToAsync(d);
            f.Close();
            d.Close();
        }
        public async Task<string> UploadFileAsync(AbsoluteFilePath source, Action<int> progressCallback) {
            var f = File.OpenRead(source.Value);
            // The target is formed by string interpolation with '/' and the source's file name,
            // unlike the '/' path operator used elsewhere.
            var destination = File.Create($"{this.StorageLocation }/{ source.File}");
            await f.CopyToAsync(destination);
            f.Close();
            destination.Close();

            // Returns the FileStream's Name, the path the stream was created with, not just the
            // file name as StoreFile does.
            return destination.Name;
        }
        public void DeleteFile(string fileId) => TryDeleteFile(fileId);

        public void TryDeleteFile(string res) {
            try {
                // Null, empty or whitespace ids are ignored rather than resolved to the storage
                // directory itself.
                if (string.IsNullOrWhiteSpace(res))
                    return;
                io.DeleteFileIfExists(StorageLocation / ToFileName(res));
            } catch(Exception x) {
                // Failures are logged and swallowed, so callers of DeleteFile never see an
                // exception from this method.
                RanorexLog.BackgroundTasks.FailedWithMessage("Failed to delete resource " + res + ". (" + x.Message + ")", "DeleteJob");
            }
            
        }

        /// <summary>
        /// Keeps only the text after the last '/', so "jobs/42/report.zip" becomes "report.zip".
        /// </summary>
        private static FileName ToFileName(string res) => FileName.FromString(res.Split('/').Last());
    }

    internal class FileSystemStoreLogger : LoggerBase<IFileStorage>, IFileStorage, IRemoteFileStorage {
        public FileSystemStoreLogger(IFileStorage inner) : base(inner) { }
        /// <summary>
        /// Forwarded without a scope.
        /// </summary>
        public AbsoluteDirPath StorageLocation => Inner.StorageLocation;

        public IEnumerable<string> GetAvailableFiles() {
            using (NewCtx()) {
                return Inner.GetAvailableFiles();
            }
        }
        public Task<List<string>> GetAvailableFilesAsync() {
            using (NewCtx()) {
                // The cast throws InvalidCastException unless Inner also implements
                // IRemoteFileStorage; all three async members need this.
                return ((IRemoteFileStorage)Inner).GetAvailableFilesAsync();
            }
        }
        public Task DownloadFileAsync(AbsoluteFilePath destination, string fileId, Action<int> progressCallback) {
            string details = $"With id {fileId} to {destination}.";
            using (NewCtx(details: details)) {
                // The scope closes once the task is returned, not when the download finishes.
                return ((IRemoteFileStorage)Inner).DownloadFileAsync(destination, fileId, progressCallback);
            }
        }
        public Task<string> UploadFileAsync(AbsoluteFilePath source, Action<int> progressCallback) {
            using (NewCtx(details: $"{source}")) {
                return ((IRemoteFileStorage)Inner).UploadFileAsync(source, progressCallback);
            }
        }
        public FileStream OpenFile(string fileId) {
            using (NewCtx(details: $"FileId={fileId}")) {
                return Inner.OpenFile(fileId);
            }
        }
        public string StoreFile(Stream source, FileName name) {
            using (NewCtx(details: $"File={name}")) {
                return Inner.StoreFile(source, name);
            }
        }
        public void DeleteFile(string resKey) {
            using (NewCtx(details: $"FileId={resKey}")) {
                Inner.DeleteFile(resKey);
            }
        }
        public void TryDeleteFile(string resKey) {
            using (NewCtx(details: $"FileId={resKey}")) {
                // Forwards to Inner.DeleteFile, which in FileSystemStore delegates to
                // TryDeleteFile.
                Inner.DeleteFile(resKey);
            }
        }
        public AbsoluteFilePath GetFile(string fileId) {
            using (NewCtx(details: $"FileId={fileId}")) {
                return Inner.GetFile(fileId);
            }
        }
    }
}
