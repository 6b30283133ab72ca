using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ranorex.Core.Repository
{
    using Path = System.IO.Path;
    using Ranorex;
    using Ranorex.Core.Data;
    using Ranorex.Core.Reporting;
    using Ranorex.Core.Repository;
    
    
    /// <summary>Description of RepositoryFolder.</summary>
    public abstract class RepoGenBaseFolder : IReportMetadata, IRepositoryFolder, IRepositoryEntry
    {
        private RxPath basePath;
        private string basePathStr;
        private readonly string name;
        
        private Element _cachedFolderElement;
        private string _cachedResolvedBasePath;

        private readonly RepoGenBaseFolder parentFolder;
        private string imageResourceFileName;
        private Duration folderSearchTimeout;
        private Guid folderId;
        private bool useCache;

        [CLSCompliant(false)]
        protected readonly RepoItemInfo _selfInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryFolder"/> class.
        /// </summary>
        /// <param name="name"> The name of this folder.</param>
        /// <param name="basePath"> A bath used as a base path for daughter objects.</param>
        /// <param name="parentFolder"> The parent folder. (Leave it null for root folders.) </param>
        /// <param name="folderSearchTimeout"> The search timeout for this folder</param>
        /// <param name="folderId"> The unique identifier of this folder</param>
        /// <param name="imageResourceFileName"> The name of the embedded resource file that contains all of the repository's images. </param>
        /// <param name="useEnsureVisible">When true, always use ensure visible for the folder.</param>
        public RepoGenBaseFolder(string name, string basePath, RepoGenBaseFolder parentFolder, Duration folderSearchTimeout, bool? useEnsureVisible, bool useCache, string folderId, string imageResourceFileName)
        {
            DataProvider = parentFolder?.DataProvider ?? new ReflectionDataProvider(this);
            this.name = name;
            this.parentFolder = parentFolder;
            this.SearchTimeout = folderSearchTimeout;
            this.folderId = new Guid(folderId);
            this.BasePath = RxPath.Parse(basePath);
            this.UseCache = useCache;
            this.ImageResourceFileName = imageResourceFileName;
            
            _selfInfo = new RepoItemInfo(this, RepositoryFolder.SelfKeyword, RxPath.Parse(string.Empty), Duration.Zero, useEnsureVisible, folderId);
            
            if(parentFolder != null)
            {
                parentFolder.AddChild(_selfInfo);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryFolder"/> class.
        /// </summary>
        /// <param name="name"> The name of this folder.</param>
        /// <param name="basePath"> A bath used as a base path for daughter objects.</param>
        /// <param name="parentFolder"> The parent folder. (Leave it null for root folders.) </param>
        /// <param name="folderSearchTimeout"> The search timeout for this folder</param>
        /// <param name="folderId"> The unique identifier of this folder</param>
        /// <param name="imageResourceFileName"> The name of the embedded resource file that contains all of the repository's images. </param>
        public RepoGenBaseFolder(string name, string basePath, RepoGenBaseFolder parentFolder, Duration folderSearchTimeout, bool useCache, string folderId, string imageResourceFileName)
            : this(name, basePath, parentFolder, folderSearchTimeout, null, useCache, folderId, imageResourceFileName) {}
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryFolder"/> class.
        /// </summary>
        /// <param name="name"> The name of this folder.</param>
        /// <param name="basePath"> A bath used as a base path for daughter objects.</param>
        /// <param name="parentFolder"> The parent folder. (Leave it null for root folders.) </param>
        /// <param name="folderSearchTimeout"> The search timeout for this folder</param>
        /// <param name="folderId"> The unique identifier of this folder</param>
        public RepoGenBaseFolder(string name, string basePath, RepoGenBaseFolder parentFolder, Duration folderSearchTimeout, bool useCache, string folderId)
            : this(name, basePath, parentFolder, folderSearchTimeout, useCache, folderId, null)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryFolder"/> class.
        /// </summary>
        /// <param name="name"> The name of this folder.</param>
        /// <param name="basePath"> A bath used as a base path for daughter objects.</param>
        /// <param name="parentFolder"> The parent folder. (Leave it null for root folders.) </param>
        /// <param name="folderSearchTimeout"> The search timeout for this folder</param>
        public RepoGenBaseFolder(string name, string basePath, RepoGenBaseFolder parentFolder, Duration folderSearchTimeout, bool useCache)
            : this(name, basePath, parentFolder, folderSearchTimeout, useCache, Guid.Empty.ToString(), null)
        {
        }

        /// <summary>
        /// A bath used as a base path for daughter objects.
        /// All paths are based on this path relative to a parent folder.
        /// </summary>
        public RxPath BasePath
        {
            get { return basePath; }
            set
            {
                basePath = value ?? throw new ArgumentNullException(nameof(value));
                basePath.DataProvider = DataProvider;
                basePathStr = value.ToString();
                _cachedFolderElement = null;
            }
        }

        Element IRepositoryEntry.LiveElement { get; set; }

        void IRepositoryEntry.UpdateLiveElement(Element liveElement)
        {
            ((IRepositoryEntry) _selfInfo).UpdateLiveElement(liveElement);
        }
        
        /// <summary>The parent folder of this folder.</summary>
        public RepoGenBaseFolder ParentFolder
        {
            get { return parentFolder; }
        }

        /// <summary>The "absolute base path", i.e. the concatenation of all base paths. </summary>
        public RxPath AbsoluteBasePath
        {
            get
            {
                var path = basePath;

                if (parentFolder != null)
                {
                    path = RxPath.Concat(parentFolder.AbsoluteBasePath, path);
                }

                return path;
            }
        }

        /// <summary> Base path (only relative to parent). </summary>
        protected string BasePathString
        {
            get { return this.basePathStr; }
        }

        /// <summary>
        /// The default search timeout for all items in this folder 
        /// <remarks>
        /// (This value can be overriden by each item). Must not  be negative.
        /// </remarks>
        /// </summary>
        public Duration SearchTimeout
        {
            get { return folderSearchTimeout; }
            set
            {
                if (value < Duration.Zero)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "must not be negative.");
                }
                else
                {
                    folderSearchTimeout = (value == null) ? Duration.Zero : value;
                }
            }
        }

        internal string ImageResourceFileName
        {
            get
            {
                if (parentFolder != null) return parentFolder.ImageResourceFileName;
                else
                {
                    if (imageResourceFileName == null)
                    {
                        imageResourceFileName = string.Empty;
                    }

                    // For backwards compatibility, we resolve any path that is not absolute to
                    // an absolute path relative to the executing assembly. This should 
                    // always work when using repogen, but may not work if repository is 
                    // manually instantiated.
                    if (!File.Exists(imageResourceFileName) && !Path.IsPathRooted(imageResourceFileName))
                    {
                        if (TryResolveImageResourceFileName(System.Reflection.Assembly.GetEntryAssembly(), imageResourceFileName, out var resolvedImageResourceFileName) ||
                            TryResolveImageResourceFileName(AppDomain.CurrentDomain.BaseDirectory, imageResourceFileName, out resolvedImageResourceFileName) ||
                            TryResolveImageResourceFileName(System.Reflection.Assembly.GetCallingAssembly(), imageResourceFileName, out resolvedImageResourceFileName))
                        {
                            imageResourceFileName = resolvedImageResourceFileName;
                        }
                    }

                    return imageResourceFileName;
                }
            }
            private set { imageResourceFileName = value; }
        }

        private static bool TryResolveImageResourceFileName(System.Reflection.Assembly assemblyRef, string path, out string resolvedImageResourceFileName)
        {
            if (assemblyRef == null)
            {
                resolvedImageResourceFileName = null;
                return false;
            }
            return TryResolveImageResourceFileName(Path.GetDirectoryName(assemblyRef.Location), path, out resolvedImageResourceFileName);
        }

        private static bool TryResolveImageResourceFileName(string directory, string path, out string resolvedImageResourceFileName)
        {
            resolvedImageResourceFileName = Path.Combine(directory, path);
            if (File.Exists(resolvedImageResourceFileName))
            {
                return true;
            }

            resolvedImageResourceFileName = null;
            return false;
        }

        #region IRepositoryEntry IMPLEMENTATIONS

        Guid IRepositoryEntry.Id => folderId;

        
        internal IDataProvider DataProvider { get; }

        IDataProvider IRepositoryEntry.DataProvider => DataProvider;

        IRepositoryFolder IRepositoryEntry.ParentFolder => ParentFolder;

        bool IRepositoryFolder.IsRooted => true;

        IRepositoryFolder IRepositoryEntry.GetBestRootedParentFolderOrSelf() { return this; }

        RxPath IRepositoryEntry.AbsolutePath
        {
            get { return AbsoluteBasePath; }
            set { this.BasePath = RxPath.RemovePrefix(value, this.parentFolder?.AbsoluteBasePath ?? RxPath.Parse(string.Empty), true); }
        }

        RxPath IRepositoryEntry.RobustPath { get; set; }

        string IRepositoryEntry.FullName => _selfInfo.FullName;

        #endregion

        /// <summary> Retrieves the folder element. Warning: This can potentially take a lot of time.
        /// Consequently, this method shall only be used for low-level access (e.g., exploring a
        /// foldel and all children), and *not* for single item access. For that case, use
        /// <see cref="Element"/>'s or its derivated classes like <see cref="AdapterAccessor"/>.
        /// </summary>
        ///
        /// <returns> The folder element. </returns>
        ///
        /// <exception cref="ElementNotFoundException">
        /// In case the GUI element could not be found.
        /// </exception>
        [Obsolete("Create a RepoItemInfo instance instead and use its CreateAdapter method.")]
        protected internal Element FolderElement
        {
            get 
            {
                bool isCached;
                return GetFolderElement(out isCached);
            }
        }

        [Obsolete("Create a RepoItemInfo instance instead and use its CreateAdapter method.")]
        protected internal Element GetFolderElement(out bool isCached)
        {
            isCached = UseCache && FolderElementValid;

            try
            {
                var element = _selfInfo.CreateAdapter<Unknown>(true).Element;
                element.ReportMetadata = this;
                return element;
            }
            catch (ElementNotFoundException e)
            {
                var exc = new ElementNotFoundException("The folder '" + this.FullName + "' was not found.", this.basePath, e.InnerException, e.PathDiagnostics);
                exc.SetMetaInfos(this);
                throw exc;
            }
        }

        internal string Name
        {
            get { return name; }
        }

        internal string FullName
        {
            get
            {
                string name = this.name;
                if (this.parentFolder != null)
                {
                    name = this.parentFolder.FullName + "." + name;
                }

                return name;
            }
        }

        internal static readonly string UpdateCachedElementFailedMsgA2 = "Failed to update the cached element for folder '{0}'. In order to analyze this issue, please contact support at {1} with a copy of this report, the repository, and a snapshot of the automated application.";
        
        protected internal bool FolderElementValid
        {
            get { return _cachedFolderElement != null && _cachedFolderElement.Valid && !HasVarBasePathChanged(); }
        }

        private Element CachedFolderElement
        {
            get { return _cachedFolderElement; }
            set
            {
                _cachedFolderElement = value;
                _cachedResolvedBasePath = basePath.ToResolvedString();
            }
        }


        /// <summary>
        /// When <c>true</c>, then the found folder element (can be time consuming) will be buffered for folder lookups.
        /// </summary>
        /// <value><c>true</c> if cache is used; otherwise, <c>false</c>.</value>
        public bool UseCache
        {
            get
            {
                return this.useCache;
            }
            set
            {
                useCache = value;
            }
        }

        /// <summary>
        /// Returns the fully qualified type name of this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> containing a fully qualified type name.
        /// </returns>
        public override string ToString()
        {
            return this.FullName;
        }
        
        internal void AddChild(RepoItemInfo child)
        {
            if(_selfInfo != null)
            {
                _selfInfo.AddChild(child);
            }
        }
        
        internal Element GetCachedAncestorElement(out RepoGenBaseFolder cachedFolder, out RxPath pathFromCachedAncestor, out Duration effectiveTimeout)
        {
            Element element;
            if(UseCache && FolderElementValid)
            {
                element = CachedFolderElement;
                element.ReportMetadata = this;
                cachedFolder = this;
                pathFromCachedAncestor = null;
                effectiveTimeout = Duration.Zero;
            }
            else
            {
                if(ParentFolder != null)
                {
                    element = ParentFolder.GetCachedAncestorElement(out cachedFolder, out pathFromCachedAncestor, out effectiveTimeout);
                    pathFromCachedAncestor = (pathFromCachedAncestor != null) ? RxPath.Concat(pathFromCachedAncestor, basePath) : basePath;
                    effectiveTimeout += SearchTimeout;

                }
                else
                {
                    element = ElementEngine.Instance.RootElement;
                    cachedFolder = null;
                    pathFromCachedAncestor = basePath;
                    effectiveTimeout = folderSearchTimeout;
                }
            }
            return element;
        }

        /// <summary>
        /// Sets the cached folder element by starting the path <paramref name="descendantPath"/> starting at the direct child
        /// of folder <paramref name="cachedStartFolder"/>.
        /// </summary>
        /// <param name="cachedStartFolder">The highest level folder from which to look up to see if a sibling of this folder
        /// already has an adapter. If the current folder already had an adapter itself, or if the path resolution fails, then
        /// the cache is neither read nor written. Can be <c>null</c> in order to start from the current root folder.</param>
        /// <param name="descendantElement"> The found element that will be used for creating the cache.</param>
        /// <param name="descendantPath">The path that was used to resolve <paramref name="descendantElement"/> from the direct
        /// child of folder <paramref name="cachedStartFolder"/>.</param>
        internal void SetCachedFolderElement(RepoGenBaseFolder cachedStartFolder, Element descendantElement, RxPath descendantPath)
        {
            if(cachedStartFolder == this)
            {
                return;
            }
            var cachedFolderElementFullyDefined = false;
            if(UseCache)
            {
                // We cannot simply apply the path to get to the folder relative to cachedStartFolder, since we're 
                // working with a path from a found element to its root (that is, the inverse of the actual path).
                // Hence, we need to try to find an element for which this current path (folderAbsolutePath) as well as the base 
                // path (basePathToCachedFolder) actually resolves to our current folder.
                var workingPath = RxPath.Invert(descendantPath);
                var previousCachedFolderCandidates = workingPath.Apply(descendantElement, folderSearchTimeout, false);
                
                // Remove the base path of the cached folder element from our path, so that we can ascend the found element to see if it resolves to cachedStartFolderElement.
                var basePathToCachedFolder = cachedStartFolder != null ? RxPath.RemovePrefix(AbsoluteBasePath, cachedStartFolder.AbsoluteBasePath, true) : AbsoluteBasePath;
                var cachedStartFolderElement = cachedStartFolder != null ? cachedStartFolder.CachedFolderElement : ElementEngine.Instance.RootElement;
                var cachedPathFromCachedAncestorToCachedAncestorParent = RxPath.Invert(basePathToCachedFolder);
                Element previousCachedFolderCandidate = null;
                var minDepth = int.MaxValue;
                foreach(var folderElemCand in previousCachedFolderCandidates)
                {
                    var ancestorCandidates = cachedPathFromCachedAncestorToCachedAncestorParent.Apply(folderElemCand, folderSearchTimeout, false);
                    if(ancestorCandidates.Any(e => e.Equals(cachedStartFolderElement)))
                    {
                        var depth = CalculateDepth(folderElemCand);
                        if(depth < minDepth)
                        {
                            previousCachedFolderCandidate = folderElemCand;
                            minDepth = depth;
                        }
                    }
                }
                if(previousCachedFolderCandidate != null)
                {
                    descendantElement = CachedFolderElement = previousCachedFolderCandidate;
                    cachedFolderElementFullyDefined = true;
                }
                else if(SafeGetFlavorElementValid(descendantElement))
                {
                    // Here we actually found an element for the descendant path, but we failed to find an element that matches the metadata of the cached folder element correctly.
                    var logMsg = string.Format(UpdateCachedElementFailedMsgA2, this.FullName, CoreResources.SupportQueryLinkUrl);
                    var logMetaData = new SimpleReportMetadata(new Dictionary<string, string>
                                                               {
                                                                   { "descendantPath", descendantPath.ToResolvedString() },
                                                                   { "invertedPath", workingPath.ToResolvedString() },
                                                                   { "basePathToCachedFolder", basePathToCachedFolder.ToResolvedString()},
                                                                   { "invertedBasePath", cachedPathFromCachedAncestorToCachedAncestorParent.ToResolvedString()},
                                                                   { "AbsoluteBasePath", this.AbsoluteBasePath.ToResolvedString()},
                                                                   { "folderSearchTimeout", folderSearchTimeout.ToString()},
                                                                   { "folderElementCandidates.Count", previousCachedFolderCandidates.Count.ToString()},
                                                               });

                    Ranorex.Report.Log(ReportLevel.Warn, "Repository", logMsg, logMetaData);
                }

            }
            if(parentFolder != null)
            {
                descendantPath = cachedFolderElementFullyDefined ? basePath : RxPath.Concat(basePath, descendantPath);
                parentFolder.SetCachedFolderElement(cachedStartFolder, descendantElement, descendantPath);
            }
        }

        private static bool SafeGetFlavorElementValid(Element descendantElement)
        {
            try
            {
                return descendantElement.FlavorElement.Valid;
            }
            catch
            {
                return false;
            }
        }

        private bool HasVarBasePathChanged()
        {
            if(_cachedResolvedBasePath == null)
            {
                return false;
            }
            var basePathStr = basePath.ToResolvedString();
            return _cachedResolvedBasePath != basePathStr;
        }
        
        private static int CalculateDepth(Element cand)
        {
            var depth = 0;
            var parentElem = cand;
            while ((parentElem = parentElem.Parent) != null)
            {
                depth++;
            }
            return depth;
        }
        

        /// <summary>
        /// Returns a collection of key-value pairs defining this report metadata.
        /// </summary>
        /// <returns> A dictionary of key-value pairs.</returns>
        public IDictionary<string, string> GetMetaInfos()
        {
            var timeout = SearchTimeout * Configuration.Current.Adapter.TimeoutFactor;
            var metaData = new Dictionary<string, string> { { "type", "repofolder" },
                                                                 { "path", string.Intern(this.AbsoluteBasePath.ToResolvedString())},
                                                                 { "fullname", string.Intern(this.FullName)},
                                                                 { "id", string.Intern(this.folderId.ToString("N"))}, };
            metaData["timeout"] = timeout.Milliseconds.ToString();
            ActivityStack.AddCodeMetaInfo(metaData);
            return metaData;
        }
    }
}
