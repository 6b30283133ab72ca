/*
 * Caches two things: the ids of repository items that each user code file references, stored per
 * pair of code file and repository code file, and one RepositoryMemberTree per repository code
 * file. GetReferencedEntries gets ids from GetReferencedIds and turns them back into repository
 * entries. GetReferencedIds reads both caches, builds a missing tree through
 * GetOrCreateRepoMemberTree, computes a missing id list with FindRepositoryReferencesVisitor and
 * stores the result. The first EnsureInitialized call clears both caches and subscribes to
 * solution, project-item and parser events, whose handlers evict entries for changed files.
 * Closing the solution clears everything and unsubscribes, so the next lookup initializes again.
 */
namespace Ranorex.Sharpdevelop
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using Ranorex.Core;
    using Ranorex.Core.Reporting;
    using Ranorex.Core.Repository;
    using ICSharpCode.Core;
    using ICSharpCode.SharpDevelop;
    using ICSharpCode.SharpDevelop.Dom;
    using ICSharpCode.SharpDevelop.Project;

    /// <summary>
    /// This class keeps a cache of determined code references for repository files.
    /// It cleans the cache when files are reparsed or removed and when the solution is closed.
    /// </summary>
    public static class RepoEntryCodeReferencesCache
    {
        /// <summary>
        /// Key is (code file, repository code file), both wrapped as CaseInsensitiveString; the
        /// value is the ids found in that code file. RemoveCodeFile matches entries on the key's
        /// Key, and RemoveRelatedCodeFiles matches them on its Value.
        /// </summary>
        private static readonly ConcurrentDictionary<KeyValuePair<CaseInsensitiveString, CaseInsensitiveString>, List<Guid>> codeRepoRefs =
            new ConcurrentDictionary<KeyValuePair<CaseInsensitiveString, CaseInsensitiveString>, List<Guid>>();
        /// <summary>
        /// Keyed by repository code file path, compared with ordinal case-insensitive rules, so
        /// paths differing only in letter case share one tree.
        /// </summary>
        private static readonly ConcurrentDictionary<string, RepositoryMemberTree> repoTreeLookup =
            new ConcurrentDictionary<string, RepositoryMemberTree>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set back to false when the solution closes, so the next EnsureInitialized call clears
        /// the caches and subscribes again.
        /// </summary>
        private static bool initialized = false;

        /// <summary>
        /// Also searches the code file's related compilation unit files, and discards the list of
        /// ids that matched only through screenshots.
        /// </summary>
        public static List<RepositoryEntry> GetReferencedEntries(ElementRepository repo, string repositoryCodeFile, string codeFile)
        {
            List<Guid> imageIds;
            return GetReferencedEntries(repo, repositoryCodeFile, codeFile, true, out imageIds);
        }

        /// <summary>
        /// Resolves each id in turn: first as an entry id, then as the root folder id, then as the
        /// guid of any entry's image. imageRefs receives only the ids that matched through an
        /// image. Entries are gathered in a HashSet, so an entry hit by several ids is returned
        /// once, and the order of the result does not follow the order of the ids.
        /// </summary>
        public static List<RepositoryEntry> GetReferencedEntries(ElementRepository repo,
                                                                 string repositoryCodeFile,
                                                                 string codeFile,
                                                                 bool findInRelatedCodeFiles,
                                                                 out List<Guid> imageRefs)
        {
            var ids = GetReferencedIds(repositoryCodeFile, codeFile, findInRelatedCodeFiles);
            var referencedEntries = new HashSet<RepositoryEntry>();
            // Built lazily, and only when some id is neither an entry nor the root folder. It maps
            // every image guid in the repository to its owning entry; if two entries share an
            // image guid, the entry enumerated last wins.
            Dictionary<Guid, RepositoryEntry> allEntriesByImage = null;
            var imageRefsDict = new Dictionary<Guid, Guid>();
            LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.GetReferencedEntries()");
            try {
                LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.GetReferencedEntries()");
                if (ids.Count > 0) {
                    // get repo Entries reffered by id
                    var idsToFix = new List<Guid>(ids.Count);
                    for (int i = 0; i < ids.Count; i++) {
                        var id = ids[i];
                        RepositoryEntry entry;
                        // The indexer result is tested for null, which is taken to mean the id
                        // names no entry, so the root folder and image lookups act as fallbacks.
                        if ((entry = repo[id]) == null) {
                            if (repo.RootFolder.Id == id) {
                                entry = repo.RootFolder;
                            } else {
                                if (allEntriesByImage == null) {
                                    allEntriesByImage = new Dictionary<Guid, RepositoryEntry>();
                                    foreach (var e in repo.AllEntries) {
                                        foreach (var imgKeyVal in e.Images) {
                                            allEntriesByImage[new Guid(imgKeyVal.Value.Guid)] = e;
                                        }
                                    }
                                }
                                if (allEntriesByImage.TryGetValue(id, out entry)) {
                                    // Used as a set, so an image id that appears twice in ids is
                                    // reported once.
                                    imageRefsDict[id] = id;
                                }
                            }
                        }
                        if (entry != null) {
                            referencedEntries.Add(entry);
                        } else {
                            // dissolved entry!
                            CaseInsensitiveString name;
                            // An id that matches nothing but still has a variable name in the
                            // repository's variable store is queued for removal; an id without a
                            // name is simply skipped.
                            if(repo.VariableStore.TryGetVariableName(id, out name)) {
                                idsToFix.Add(id);
                            }
                        }
                    }

                    // drop references to dissolved entries
                    foreach (var id in idsToFix) {
                        // When findInRelatedCodeFiles is false and the ids came from codeRepoRefs,
                        // this list is the cached instance itself, so the removal also drops those
                        // ids from the cache entry.
                        ids.Remove(id);
                    }
                }
            } finally {
                LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.GetReferencedEntries()");
            }
            imageRefs = new List<Guid>(imageRefsDict.Values);
            return referencedEntries.ToList();
        }

        /// <summary>
        /// GetOrAdd builds and initializes a tree only when the path is not cached yet. Under
        /// concurrent calls ConcurrentDictionary may run the factory more than once but stores a
        /// single result.
        /// </summary>
        internal static RepositoryMemberTree GetOrCreateRepoMemberTree(string repositoryCodeFile)
        {
            EnsureInitialized();
            LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.GetOrCreateRepoMemberTree()");
            try {
                LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.GetOrCreateRepoMemberTree()");
                return repoTreeLookup.GetOrAdd(repositoryCodeFile, (f) => {
                    var tree = new RepositoryMemberTree(f);
                    tree.Initialize();
                    return tree;
                });
            } finally {
                LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.GetOrCreateRepoMemberTree()");
            }
        }
        
        /// <summary>
        /// Always computes the ids afresh, returning the resolve results as well. Only the tree is
        /// taken from the cache; codeRepoRefs is neither read nor written.
        /// </summary>
        internal static List<Guid> FindReferences(string codeFile, string repositoryCodeFile, out List<RepoCodeReference> resolveResults)
        {
            RepositoryMemberTree repoMemberTree = GetOrCreateRepoMemberTree(repositoryCodeFile);
            return FindReferences(codeFile, repoMemberTree, out resolveResults);
        }

        /// <summary>
        /// Clears both caches before any subscription. Each handler is detached before it is
        /// attached, so repeated Init calls leave exactly one subscription per event.
        /// </summary>
        private static void Init()
        {
            // Set first, so a call to EnsureInitialized made while Init is running does not start
            // Init a second time.
            initialized = true;
            LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.Init()");
            try {
                LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.Init()");
                codeRepoRefs.Clear();
                repoTreeLookup.Clear();
            } finally {
                LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.Init()");
            }
            ProjectService.SolutionClosed -= ProjectService_SolutionClosed;
            ProjectService.ProjectItemRemoved -= ProjectService_ProjectItemRemoved;
            ParserService.ParseInformationUpdated -= ParserService_ParseInformationUpdated;
            // register for external events
            ProjectService.SolutionClosed += ProjectService_SolutionClosed;
            ProjectService.ProjectItemRemoved += ProjectService_ProjectItemRemoved;
            ParserService.ParseInformationUpdated += ParserService_ParseInformationUpdated;
        }

        private static void EnsureInitialized()
        {
            if (!initialized) {
                Init();
            }
        }

        /// <summary>
        /// Empties both caches and unsubscribes from all three events. The next GetReferencedIds or
        /// GetOrCreateRepoMemberTree call then runs Init again.
        /// </summary>
        private static void ProjectService_SolutionClosed(object sender, EventArgs e)
        {
            LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.ProjectService_SolutionClosed()");
            try {
                LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.ProjectService_SolutionClosed()");
                codeRepoRefs.Clear();
                repoTreeLookup.Clear();
            } finally {
                LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.ProjectService_SolutionClosed()");
            }
            // as soon as the project/solution is closed we want to stop listening for events
            // the cleanup above will stop the cache from being filled with new references anyways
            initialized = false;
            ProjectService.SolutionClosed -= ProjectService_SolutionClosed;
            ProjectService.ProjectItemRemoved -= ProjectService_ProjectItemRemoved;
            ParserService.ParseInformationUpdated -= ParserService_ParseInformationUpdated;
        }

        /// <summary>
        /// A null new compilation unit drops the file and all its dependent id lists. Otherwise
        /// every class in the new unit drops its file, and a partial class drops the file of each
        /// of its parts. Dependents are removed only when OldCompilationUnit is null.
        /// </summary>
        private static void ParserService_ParseInformationUpdated(object sender, ParseInformationEventArgs e)
        {
            // if NewCompilationUnit is null this means that the file was deleted or its references set was changed
            if (e.NewCompilationUnit == null) {
                RemoveFile(e.FileName, removeDependents: true);
            } else {
                foreach (var item in e.NewCompilationUnit.Classes)
                {
                    if (item.IsPartial) {
                        // Any result that is not a CompoundClass, including null, falls back to
                        // dropping only the class's own file.
                        var compoundClass = item.GetCompoundClass() as ICSharpCode.SharpDevelop.Dom.CompoundClass;
                        if (compoundClass != null) {
                            foreach (var part in compoundClass.Parts)
                            {
                                var fileName = part.CompilationUnit.FileName;
                                if (!string.IsNullOrEmpty(fileName)) {
                                    // when removing a part of a partial class then then 
                                    // we don't remove the dependent files, because the reopened part
                                    // is related
                                    RemoveFile(fileName, removeDependents: e.OldCompilationUnit == null);
                                }
                            }
                        } else {
                            RemoveFile(item.CompilationUnit.FileName, removeDependents: e.OldCompilationUnit == null);
                        }
                    } else {
                        RemoveFile(item.CompilationUnit.FileName, removeDependents: e.OldCompilationUnit == null);
                    }
                }
            }
        }

        /// <summary>
        /// A path that has no cached tree is treated as a user code file, so its id lists are
        /// dropped for every repository. Otherwise the tree is removed, and with removeDependents
        /// the id lists of all code files paired with this repository file are dropped as well.
        /// </summary>
        private static void RemoveFile(string fileName, bool removeDependents)
        {
            if (!repoTreeLookup.ContainsKey(fileName)) {
                RemoveCodeFile(fileName);
                return;
            }
            LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.RemoveFile()");
            try {
                LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.RemoveFile()");
                RepositoryMemberTree _;
                repoTreeLookup.TryRemove(fileName, out _);
                if (removeDependents) {
                    RemoveRelatedCodeFiles(fileName);
                }
            } finally {
                LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.RemoveFile()");
            }
        }
        
        private static void RemoveRelatedCodeFiles(string repoCodeFileName)
        {
            LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.RemoveRelatedCodeFiles()");
            try {
                LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.RemoveRelatedCodeFiles()");
                // ConcurrentDictionary allows removal during enumeration, so entries can be
                // dropped inside this loop.
                foreach (var refToRemove in
                    codeRepoRefs.Where(kvp => kvp.Key.Value == repoCodeFileName)
                                .Select(kvp => kvp.Key)) {
                    List<Guid> _;
                    codeRepoRefs.TryRemove(refToRemove, out _);
                }
            } finally {
                LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.RemoveRelatedCodeFiles()");
            }
        }

        private static void RemoveCodeFile(string codeFileName)
        {
            LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.RemoveCodeFile()");
            try {
                LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.RemoveCodeFile()");
                foreach (var refToRemove in
                    codeRepoRefs.Where(kvp => kvp.Key.Key == codeFileName)
                                .Select(kvp => kvp.Key)) {
                    List<Guid> _;
                    codeRepoRefs.TryRemove(refToRemove, out _);
                }
            } finally {
                LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.RemoveCodeFile()");
            }
        }

        /// <summary>
        /// Only file items are handled; other project items leave the caches unchanged.
        /// </summary>
        private static void ProjectService_ProjectItemRemoved(object sender, ProjectItemEventArgs e)
        {
            FileProjectItem item = e.ProjectItem as FileProjectItem;
            if (item != null) {
                RemoveFile(item.FileName, removeDependents: true);
            }
        }

        /// <summary>
        /// Returns cached or freshly computed ids for the pair. When either path is empty, an error
        /// is logged and no lookup is made. When findInRelatedCodeFiles is true, ids from related
        /// compilation unit files are merged in without duplicates.
        /// </summary>
        private static List<Guid> GetReferencedIds(string repositoryCodeFile, string codeFile, bool findInRelatedCodeFiles)
        {
            EnsureInitialized();
            var ids = new List<Guid>();
            bool codeFileEmpty = string.IsNullOrEmpty(codeFile);
            bool repoFileEmpty = string.IsNullOrEmpty(repositoryCodeFile);
            if (repoFileEmpty) {
                LoggingService.Error(new ArgumentOutOfRangeException("repositoryCodeFile"));
            }
            if (codeFileEmpty) {
                LoggingService.Error(new ArgumentOutOfRangeException("codeFile"));
            }
            if (!repoFileEmpty && !codeFileEmpty) {
                // A file still queued for parsing may have stale cache entries, so they are
                // dropped here and recomputed below. The repository file's dependents are kept,
                // because the code file check that follows handles its own entries.
                if (ParserService.IsQueued(FileName.Create(repositoryCodeFile))) {
                    RemoveFile(repositoryCodeFile, false);
                }
                if (ParserService.IsQueued(FileName.Create(codeFile))) {
                    RemoveCodeFile(codeFile);
                }

                var codeAndRepositoryPair = new KeyValuePair<CaseInsensitiveString, CaseInsensitiveString>(codeFile, repositoryCodeFile);
                bool treeFound, refsFound;
                RepositoryMemberTree repoMemberTree;
                LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.GetReferencedIds(1)");
                try {
                    LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.GetReferencedIds(1)");
                    treeFound = repoTreeLookup.TryGetValue(repositoryCodeFile, out repoMemberTree);
                    // On a miss, TryGetValue sets ids to null, replacing the list created above;
                    // the null check further down covers this case.
                    refsFound = codeRepoRefs.TryGetValue(codeAndRepositoryPair, out ids);
                } finally {
                    LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.GetReferencedIds(1)");
                }
                LoggingService.Trace($"- RepoEntryCodeReferencesCache.GetReferences(): code file: {codeFile}");
                LoggingService.Trace($"- RepoEntryCodeReferencesCache.GetReferences(): RepositoryMemberTree retrieved from cache: {treeFound}");
                LoggingService.Trace($"- RepoEntryCodeReferencesCache.GetReferences(): code references retrieved from cache: {refsFound}");

                if (!treeFound) {
                    repoMemberTree = GetOrCreateRepoMemberTree(repositoryCodeFile);
                }
                
                // If the tree has no entry nodes, nothing is computed or cached, so every later
                // call makes the attempt again.
                if (!refsFound && repoMemberTree.EntryNodeLookUp.Count > 0) {
                    try
                    {
                        ids = FindReferences(codeFile, repoMemberTree);
                    }
                    catch (ArgumentException)
                    {
                        // Returns before caching and before the related files are searched, so the
                        // next call runs FindReferences again.
                        return new List<Guid>();
                    }

                    LoggingService.Trace($"- RepoEntryCodeReferencesCache.FindReferences(): User code file: {codeFile}:");

                    // add code references to cache
                    LoggingService.Trace("Lock starting: RepoEntryCodeReferencesCache.GetReferencedIds(2)");
                    try {
                        LoggingService.Trace("Lock start: RepoEntryCodeReferencesCache.GetReferencedIds(2)");
                        // The indexer overwrites any list stored for the same pair in the
                        // meantime.
                        codeRepoRefs[codeAndRepositoryPair] = ids;
                    } finally {
                        LoggingService.Trace("Lock end: RepoEntryCodeReferencesCache.GetReferencedIds(2)");
                    }
                    LoggingService.Trace($"- RepoEntryCodeReferencesCache.GetReferences(): Reference Count:{ids.Count}:");
                }
            }
            // Covers empty paths, a cache miss with an empty tree, and a null list taken from the
            // cache.
            ids = ids ?? new List<Guid>();
            if (findInRelatedCodeFiles) {
                var idsHashSet = new HashSet<Guid>(ids);
                foreach (var relatedCodeFile in CodeGenUtil.GetRelatedCompilationUnitFiles(codeFile)) {
                    // Related files for which FpiUtil.IsRecCodeOrRepCodeFpi is true are skipped.
                    if (!FpiUtil.IsRecCodeOrRepCodeFpi(ProjectService.FindFile(relatedCodeFile))) {
                        // Called with findInRelatedCodeFiles false, so the search goes only one
                        // level deep. Each related file's ids are cached under its own pair.
                        idsHashSet.AddRange(GetReferencedIds(repositoryCodeFile, relatedCodeFile, findInRelatedCodeFiles: false));
                    }
                }
                ids = new List<Guid>(idsHashSet);
            }
            return ids;

        }

        private static List<Guid> FindReferences(string codeFile, RepositoryMemberTree repoMemberTree)
        {
            List<RepoCodeReference> _;
            return FindReferences(codeFile, repoMemberTree, out _);
        }

        /// <summary>
        /// Files that cannot see the repository code get empty lists without being visited.
        /// </summary>
        private static List<Guid> FindReferences(string codeFile, RepositoryMemberTree repoMemberTree, out List<RepoCodeReference> resolveResults)
        {
            if (GetIsPossibleReferencingFile(codeFile, repoMemberTree)) {
                var repoReferencesVisitor = new FindRepositoryReferencesVisitor(codeFile, repoMemberTree);
                repoReferencesVisitor.ResolveReferences();
                resolveResults = repoReferencesVisitor.ResolveResults;
                return repoReferencesVisitor.ReferencedIds;
            }
            resolveResults = new List<RepoCodeReference>();
            return new List<Guid>();
        }

        /// <summary>
        /// True only when both paths belong to project items, and the two items are either in the
        /// same project (compared by IdGuid) or the code file's project content references the
        /// repository file's project content. A missing project content also yields false.
        /// </summary>
        private static bool GetIsPossibleReferencingFile(string codeFile, RepositoryMemberTree repoMemberTree)
        {
            bool isPossibleRefFile = false;
            FileProjectItem repoCodeFileProjectItem = repoMemberTree.CodeFileProjectItem;
            FileProjectItem codeFileProjectItem = ProjectService.FindFile(codeFile);
            if (codeFileProjectItem != null && repoCodeFileProjectItem != null) {
                if (repoCodeFileProjectItem.Project.IdGuid == codeFileProjectItem.Project.IdGuid) {
                    isPossibleRefFile = true;
                } else {
                    IProjectContent repoCodeFileProjectContent = ParserService.GetProjectContent(repoCodeFileProjectItem.Project);
                    IProjectContent codeFileProjectContent = ParserService.GetProjectContent(codeFileProjectItem.Project);
                    if (repoCodeFileProjectContent != null && codeFileProjectContent != null &&
                        codeFileProjectContent.ContainsReferencedContent(repoCodeFileProjectContent)) {
                        isPossibleRefFile = true;
                    }
                }
            }
            return isPossibleRefFile;
        }
    }
}
