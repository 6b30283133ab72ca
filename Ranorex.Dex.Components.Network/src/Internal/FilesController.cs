/*
 * Web API controller for the agent's file store that lists stored files as URLs, streams one as a
 * download, deletes one and accepts multipart uploads. StoreTemporaryStreamProvider first writes
 * uploads to the system temp folder under random names. It then moves them into the agent's
 * storage location under the names the client sent. Each action asks the injected factory for the
 * current agent.
 */
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace Ranorex.Dex.Components.Network.Internal
{
    public sealed class FilesController : ApiController
    {
        public const string ResourceName = "Files";
        private readonly Func<IAgentControllerApi> getAgent;
        public const int storeRetries = 5;
        public const int storeRetryDelayMs = 500;
        private readonly IFileSystemService io;

        public FilesController(Func<IAgentControllerApi> getAgent)
        {
            this.getAgent = getAgent.CheckNotNull("getAgent");
            io = BaseServices.FileSystem;
        }

        public List<string> Get()
        {
            // Each available file name is turned into a URL by appending it to the full request
            // URI, query included.
            return getAgent().Files.GetAvailableFiles().Select(r => Request.RequestUri.AbsoluteUri + "/" + r).ToList();
        }

        public string GetId(string resKey)
        {
            var currentHostUri = Request.RequestUri;
            // GetLeftPart(UriPartial.Path) keeps scheme, host, port and path but drops query and
            // fragment before resKey is appended.
            return currentHostUri.GetLeftPart(UriPartial.Path) + "/" + resKey;
        }

        [HttpDelete]
        public void Delete(string resKey)
        {
            getAgent().Files.DeleteFile(resKey);
        }

        public HttpResponseMessage Get(string id)
        {
            try
            {
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StreamContent(getAgent().Files.OpenFile(id));
                result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                result.Content.Headers.ContentDisposition.FileName = id;
                return result;
            }
            catch (Exception e)
            {
                // Failures while building the response surface as InvalidOperationException,
                // carrying the file id and the original exception.
                throw new InvalidOperationException("Failed to load file " + id + ".", e);
            }
        }

        public async Task<List<string>> PostAsync()
        {
            try
            {
                // Non-multipart bodies get 415, and that exception is also caught below, logged
                // and rethrown.
                if (Request.Content.IsMimeMultipartContent())
                {
                    var provider = new StoreTemporaryStreamProvider(getAgent().Files.StorageLocation, io);
                    await Request.Content.ReadAsMultipartAsync(provider);
                    // Temp files are moved into storage only after the whole body has been read,
                    // and the returned list holds the target paths.
                    var strings = provider.MoveToStorage();
                    FixMemoryIssue();
                    return strings;
                }
                throw new HttpResponseException(HttpStatusCode.UnsupportedMediaType);
            }
            catch (Exception e)
            {
                RanorexLog.WebApi.ControllerError(e);
                throw e;
            }
        }

        /// <summary>
        /// Disposes the request body and forces a full garbage collection after an upload. Failures
        /// are only logged, so a finished upload still returns its paths.
        /// </summary>
        private void FixMemoryIssue()
        {
            try
            {
                Request.Content.Dispose();
                GC.Collect();
            }
            catch (Exception e)
            {
                RanorexLog.WebApi.ControllerError(e);
            }
        }

        public class StoreTemporaryStreamProvider : MultipartFormDataStreamProvider
        {
            private readonly AbsoluteDirPath storageLocation;
            private readonly IFileSystemService io;
            /// <summary>
            /// The lock is static, so the exists check and the move are serialized across all
            /// concurrent uploads in the process.
            /// </summary>
            private static object moveLock = new object();
            private static readonly AbsoluteDirPath tempLocation = AbsoluteDirPath.FromString((System.IO.Path.GetTempPath()));
            private AbsoluteFilePath file;

            public StoreTemporaryStreamProvider(AbsoluteDirPath storageLocation, IFileSystemService io) : base(tempLocation.Value)
            {
                this.storageLocation = storageLocation;
                this.io = io;
            }

            public override string GetLocalFileName(HttpContentHeaders headers)
            {
                var filename = headers.ContentDisposition.FileName.Replace("\"", string.Empty);
                file = storageLocation/FileName.FromString(filename);
                // Each temp file gets a fresh GUID name, so parts with the same client file name
                // never collide on disk.
                return Guid.NewGuid() + ".data";
            }

            public List<string> MoveToStorage()
            {
                var result = new List<string>();
                foreach (var fd in FileData)
                {
                    var tempName = AbsoluteFilePath.FromString(fd.LocalFileName);
                    // The target name is the Content-Disposition file name with quotes removed, so
                    // "a.zip" becomes storageLocation/a.zip.
                    var target = storageLocation/FileName.FromString(fd.Headers.ContentDisposition.FileName.Replace("\"", string.Empty));
                    lock (moveLock)
                    {
                        // If a file with that name already exists, the upload is deleted and the
                        // existing file kept, and its path is still reported.
                        if (!io.File.Exists(target))
                        {
                            io.File.Move(tempName, target);
                        }
                        else
                        {
                            io.File.Delete(tempName);
                        }
                    }
                    result.Add(target.Value);
                }
                return result;
            }
        
        }

    }
}
