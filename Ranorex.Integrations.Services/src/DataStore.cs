using System;
using Newtonsoft.Json;
using Ranorex.Common.IO;
using Ranorex.Common.Json;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;

namespace Ranorex.Integrations.Services
{
    /// <summary>
    /// Keeps one settings value as a JSON file beside the open solution, or beside the program when no
    /// solution is open (a test run). The text passes the preprocessor before it is read.
    /// </summary>
    internal abstract class DataStore<T> : IDataStore<T> where T : class
    {
        protected readonly IIntegrationStudioService studioSvc;
        protected readonly IFileSystemService fileSystemSvc;
        private readonly IContentProcessor preprocessor;

        protected DataStore(IIntegrationStudioService studioSvc, IFileSystemService fileSystemSvc, IContentProcessor preprocessor)
        {
            this.studioSvc = studioSvc.CheckNotNull(nameof(studioSvc));
            this.fileSystemSvc = fileSystemSvc.CheckNotNull(nameof(fileSystemSvc));
            this.preprocessor = preprocessor.CheckNotNull(nameof(preprocessor));
        }

        protected FileName StoreFileName { get; set; }

        public virtual void Save(T data)
        {
            var path = ResolveStoreLocation(fileSystemSvc, studioSvc, out var inSolution);
            fileSystemSvc.WriteTextFile(path, JsonConvert.SerializeObject(data, Formatting.Indented));
            if (inSolution)
            {
                studioSvc.AddToSolutionFolder(path);
            }
        }

        /// <summary>
        /// Reads the file on every call; null when there is none.
        /// </summary>
        public virtual T Load()
        {
            var path = ResolveStoreLocation(fileSystemSvc, studioSvc, out _);
            if (!fileSystemSvc.File.Exists(path))
            {
                return null;
            }

            var text = preprocessor.Process(fileSystemSvc.ReadTextFile(path));
            return JsonConvert.DeserializeObject<T>(text, new DictCustomCreationConverter());
        }

        public virtual void Destroy()
        {
            var path = ResolveStoreLocation(fileSystemSvc, studioSvc, out var inSolution);
            fileSystemSvc.DeleteFileIfExists(path);
            if (inSolution)
            {
                studioSvc.RemoveFromSolutionFolder(StoreFileName.Value);
            }
        }

        /// <summary>
        /// Nothing is kept between loads, so there is nothing to drop.
        /// </summary>
        public virtual void Reload()
        {
        }

        protected internal AbsoluteFilePath ResolveStoreLocation(IFileSystemService fileSystem, IIntegrationStudioService studio, out bool inSolution)
        {
            var solutionDir = studio.GetCurrentlyOpenRxSolutionDirPath();
            inSolution = solutionDir.HasValue;
            var dir = inSolution ? solutionDir.Value : AbsoluteDirPath.FromString(AppDomain.CurrentDomain.BaseDirectory);
            return dir / StoreFileName;
        }
    }
}
