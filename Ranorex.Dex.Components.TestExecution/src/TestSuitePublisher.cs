/*
 * Publishes test suite packages and single files either by uploading them to remote storage or by
 * moving them into a shared directory. FilePublisher holds the transfer logic. The two test suite
 * publishers add packing and then delete the package once publishing ends. One of them first asks
 * the storage for its file list and skips packing and uploading when a package of the same name
 * already exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.TestExecution.Steps;


namespace Ranorex.Dex.Components.TestExecution
{
    internal sealed class DefaultTestSuitePublisher : TestSuitePublisher, ITestSuitePublisher
    {
        public DefaultTestSuitePublisher(ITestSuitePacker packer, IFileSystemService fileSystem, IRemoteFileStorage api)
            : base(packer, fileSystem, api)
        {
        }

        public async Task<Uri> PublishAsync(PublishLocation location, ITaskProgress<JobProgress> progress)
        {
            var i = await packer.PackAsync(progress);
            // ContinueWith runs after publishing succeeds or fails, so the package is always
            // deleted. Reading u.Result then rethrows a failure wrapped in an AggregateException.
            return await PublishAsync(location, i, progress).ContinueWith(u =>
            {
                packer.DeletePackage();
                return u.Result;
            });
        }
    }

    internal sealed class PublishOnlyNonExisting : TestSuitePublisher, ITestSuitePublisher
    {
        public PublishOnlyNonExisting(ITestSuitePacker packer, IFileSystemService fileSystem, IRemoteFileStorage api)
            : base(packer, fileSystem, api)
        {
        }

        public async Task<Uri> PublishAsync(PublishLocation location, ITaskProgress<JobProgress> progress)
        {
            var files = await storage.GetAvailableFilesAsync();
            var fn = GetPackageName(packer);
            // Only file names are compared, without directories, against the package name the
            // packer reports.
            if (!(files.Select(f => FileName.FromString(Path.GetFileName(f))).Contains(fn)))
            {
                var i = await packer.PackAsync(progress);
                return await PublishAsync(location, i, progress).ContinueWith(u =>
                {
                    packer.DeletePackage();
                    return u.Result;
                });
            }
            else
            {
               // An existing package is not uploaded again, and its URI is built from the location
               // base and the package name.
               return ToUri(location,fn.Value);
            }
        }

        internal static FileName GetPackageName(ITestSuitePacker p)
        {
            return p.PackageName.Value;
        }


    }

    internal abstract class TestSuitePublisher : FilePublisher
    {
        protected readonly ITestSuitePacker packer;

        protected TestSuitePublisher(ITestSuitePacker packer, IFileSystemService fileSystem, IRemoteFileStorage api)
            : base(fileSystem, api)
        {
            this.packer = packer;
        }

        /// <summary>
        /// This passes through to the packer, whose result is returned unchanged.
        /// </summary>
        public bool Update(AbsoluteFilePath executable)
        {
            return packer.Update(executable);
        }
    }

    internal class FilePublisher : IFilePublisher
    {
        protected readonly IRemoteFileStorage storage;
        protected readonly IFileSystemService fileSystem;

        public FilePublisher(IFileSystemService fileSystem, IRemoteFileStorage api)
        {
            storage = api.CheckNotNull(nameof(api));
            this.fileSystem = fileSystem.CheckNotNull(nameof(fileSystem));
        }

        public async Task<Uri> PublishAsync(PublishLocation location, AbsoluteFilePath package, ITaskProgress<JobProgress> progress)
        {
            // Progress starts at 0 so that listeners see the phase before any transfer begins.
            progress.Report(JobProgress.From("Publishing", 0));
            if (location.Type == LocationType.FileService)
            {
                var key = await storage.UploadFileAsync(package, s => progress.Report(JobProgress.From("Publishing", s)));
                fileSystem.DeleteFileIfExists(package);
                // The uploaded local package is deleted, and the returned URI joins the base URI
                // with the key from storage.
                return ToUri(location, key);
            }
            if (location.Type == LocationType.SharedDirectory)
            {
                // The package is moved, not copied, so it no longer exists at its source path
                // afterwards.
                var target = location.BaseDirectory.Value / package.File;
                fileSystem.File.Move(package,target);
                return new Uri(target.Value);
            }
            throw new InvalidOperationException("Unsupported location type "+location.Type);
        }

        protected static Uri ToUri(PublishLocation location, string key)
        {
            return new Uri(location.BaseUri.Value + key);
        }
    }
}
