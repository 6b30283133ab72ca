using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ranorex.Core.Data;
using Ranorex.Core.Path;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using StringTools = Ranorex.Core.StringTools;

namespace Ranorex.Core.Recorder
{
    public class RepositoryGenerator
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        #region Repository Generation
        /// <summary>Tries to better organize items into folders. Creates
        ///          missing folders, if necessary.</summary>
        /// <param name="repo">The repository to change.</param>
        /// <param name="pathElementMap">The path-to-element map.</param>
        /// <param name="config">Recording configuration settings.</param>
        public static ElementRepository UpdateRepositoryFromRecording(
            ElementRepository repo,
            IDictionary<RxPath, ElementInfo> pathElementMap,
            Configuration config = null)
        {
            var allNewItems = new List<RxPath>();
            foreach (RepositoryEntry item in new List<RepositoryEntry>(repo.RootFolder.Children))
            {
                var appFolder = item as RepositoryAppFolder;
                if (appFolder != null)
                {
                    allNewItems.Clear();

                    // get all items that belong to this app

                    foreach (var c in appFolder.AllChildItems)
                    {
                        if (c.IsNew && c.RelativePath.Length > 1 &&
                            // ignore items which are explicitly bound to other virtual roots
                            c.GetBestRootedParentFolder() is var bestParent &&
                            (bestParent == null || ReferenceEquals(bestParent, appFolder)))
                        {
                            allNewItems.Add(c.AbsolutePath);
                        }
                    }

                    // sort them into folders

                    var ElementPathMap = new Dictionary<RxPath, ElementInfo>();
                    foreach (RxPath path in pathElementMap.Keys)
                    {
                        path.IsAbsolute = true;
                        var ElementInfo = pathElementMap[path];
                        var tailPath = path.GetTailPath();
                        ElementPathMap[tailPath] = ElementInfo;
                    }

                    if (Configuration.Current.Repository.AutoGenerateFolders)
                    {
                        SortItemsIntoFolders(appFolder.AbsolutePath, allNewItems, ElementPathMap, repo, appFolder, config);
                    }
                }
            }
            return repo;
        }

        /// <summary>Updates a <see cref="RepositoryItem"/> with information from a
        ///          <see cref="RecordItem"/>. If no item with a matching path exists, one is
        ///          created.</summary>
        /// <param name="repo">The repository to be updated.</param>
        /// <param name="item">The <see cref="RecordItem"/>.</param>
        /// <param name="pathElementMap">The pathe-element map.</param>
        /// <param name="referenceImage"></param>
        /// <param name="config">Recording configuration settings.</param>
        /// <returns>True, if an existing item was reused and nothing was inserted; otherwise false.</returns>
        public static bool UpdateRepositoryWithRecordItem(ElementRepository repo, ElementRecordItem item,
                                                          IDictionary<RxPath, ElementInfo> pathElementMap,
                                                          System.Drawing.Bitmap referenceImage,
                                                          Configuration config = null)
        {
            var itemCreated = UpdateRepositoryWithElementInfo(repo, item.Info, pathElementMap, config, null, true,
                                             out var screenshotName, out var repoItem);
            if (repoItem != null)
            {
                item.Info.Id = repoItem.Id;
            }

            var entry = item.BindToRepository(repo);
            if (entry != null && referenceImage != null)
            {
                if (!entry.HasReferenceImage || entry.IsNew)
                    entry.SetReferenceImage(referenceImage);
            }
            (item as ElementRecordItem)!.ImageBasedLocation!.ScreenshotName = screenshotName;
            return itemCreated;
        }

        /// <summary>
        /// Updates a <see cref="RepositoryEntry"/> with information from a
        ///           <see cref="ElementInfo"/>. If no item with a matching path exists, one is
        ///          created. Mainly called by <see cref="RepositoryGenerator"/>.
        /// </summary>
        /// <param name="checkForEquivalentPaths">
        /// If set, the path in the <see cref="RepositoryEntry"/> of an existing item is updated if it
        /// differs from the new <see cref="ElementInfo"/> path only across repository boundaries, e.g.
        /// "main/wnd[RegiEditor|REGEDIT]" to "REGISTRY\USER\CTRL[SysTreeView32|Trees]".
        /// </param>
        public static bool UpdateRepositoryWithElementInfo(ElementRepository repo, ElementInfo info,
            bool checkForEquivalentPaths, Configuration config,
            out RepositoryEntry repoItem)
        {
            return UpdateRepositoryWithElementInfo(
                repo, info, info.PathElementMap, config, null, checkForEquivalentPaths,
                out _, out repoItem);
        }

        public static bool UpdateRepositoryWithElementInfo(ElementRepository repo, ElementInfo info,
            IDictionary<RxPath, ElementInfo> pathElementMap, Configuration config,
            RepositoryFolder preferredTargetFolder,
            bool checkForEquivalentPaths,
            out string screenshotName,
            out RepositoryEntry repoItem)
        {
            screenshotName = null;
            repoItem = UpdateRepositoryWithElementInfo(
                repo, info, pathElementMap, config, preferredTargetFolder, checkForEquivalentPaths,
                out var nothingInserted);
            if (info.ScreenShot != null)
            {
                screenshotName = repoItem.AppendImageChecked("Screenshot", info.ScreenShot, true, out _).Key;
            }
            return nothingInserted;
        }

        public static RepositoryEntry UpdateRepositoryWithElementInfo(
            ElementRepository repo, ElementInfo info,
            IDictionary<RxPath, ElementInfo> pathElementMap, Configuration config,
            RepositoryFolder preferredTargetFolder,
            bool checkForEquivalentPaths,
            out bool nothingInserted)
        {
            config ??= Configuration.Current;
            repo.RefreshApplicationFolderTokens();

            RepositoryAppFolder appFolder = null;

            // find best rooted target folder for virtual child
            RepositoryFolder curGenericFolder = preferredTargetFolder;
            while (curGenericFolder != null && !curGenericFolder.IsRooted)
            {
                curGenericFolder = curGenericFolder.ParentFolder;
            }

            var path = info.Path.GetTopLevelPath();

            ElementInfo topInfo = null;
            if (pathElementMap.ContainsKey(path))
            {
                topInfo = pathElementMap[path];
            }

            if (topInfo?.LiveReferenceElement is { FlavorElement: { } flavorElem, Valid: true })
            {
                appFolder = repo.GetEntryByToken(flavorElem.Token) as RepositoryAppFolder;
                // discard the folder if we don't use the cache
                if (appFolder is { UseCache: false })
                {
                    appFolder = null;
                }
            }

            // find path from other rooted folders, e.g. not the current app
            RepositoryEntry entry = repo.GetItemByPath(info.Path);
            if (entry == null && checkForEquivalentPaths)
            {
                var referencePath = info.ReferencePath != null ? RxPath.Parse(info.ReferencePath) : info.Path;
                entry = repo.GetEntryWithEquivalentPath(info.LiveReferenceElement, referencePath, true, true) as RepositoryItem;
                if (entry != null)
                {
                    info.Path = entry.AbsolutePath;
                }
            }

            if (entry != null)
            {
                nothingInserted = true;
                if (entry is RepositoryItem item)
                {
                    var label = RepositoryItemNameResolver.ResolveIdentifierLabel(info);
                    if (label != null && label != item.Name && !RepositoryItemNameResolver.GenericNames.Contains(label))
                    {
                        item.Name = ElementRepository.MakeUniqueName(item.ParentFolder, label);
                    }
                }

                if (!entry.HasReferenceImage && info.ReferenceImage != null)
                {
                    entry.SetReferenceImage(info.ReferenceImage);
                }
                return entry;
            }

            if (appFolder == null)
            {
                // try to locate app folder by absolute path
                appFolder = repo.GetAppFolderByBasePath(info.Path.GetTopLevelPath());
                // find existing app folder with this path
                if (appFolder == null && topInfo == null)
                {
                    // find path to first child of AUT->system object
                    foreach (var key in pathElementMap.Keys)
                    {
                        if (key.Length == 1 && RxPath.IsSimilar(key, path, out var unmatched, repo.VariableStore))
                        {
                            topInfo = pathElementMap[key];
                            topInfo.Path = path;
                            break;
                        }
                    }
                }

                if (topInfo is { } topInfoNN)
                {
                    if (appFolder == null & checkForEquivalentPaths && topInfoNN.LiveReferenceElement != null)
                    {
                        // find app folder with old path
                        var specificity = 0;
                        RepositoryAppFolder bestAppFolder = null;
                        var rootFolder = repo.RootFolder;
                        foreach (var kv in rootFolder.AllChildFolders)
                        {
                            if (kv is RepositoryAppFolder appChild && RxPath.IsSimilar(topInfoNN.Path, appChild.AbsolutePath, out _, repo.VariableStore))
                            {
                                var appSpecificity = RxPathBuilder.GetComplexityScore(appChild.AbsolutePath);
                                using (new DataProviderContext(repo.VariableStore))
                                {
                                    var parentPath = RxPath.Invert(appChild.AbsolutePath);
                                    if (appSpecificity > specificity && topInfoNN.LiveReferenceElement!.TryFindSingle(parentPath, out var parentElem) &&
                                        parentElem.Role == Role.Host)
                                    {
                                        bestAppFolder = appChild;
                                        specificity = appSpecificity;
                                    }
                                }
                            }
                        }
                        appFolder = bestAppFolder;
                    }
                    if (appFolder == null)
                    {
                        // generate new app folder
                        System.Drawing.Bitmap smallIcon = null;
                        try
                        {
                            if ((topInfoNN.LiveReferenceElement ?? topInfoNN.Element)!.GetAttributeValue("appicon") is System.Drawing.Icon icon)
                            {
                                smallIcon = (System.Drawing.Bitmap)icon.ToBitmap()
                                    .GetThumbnailImage(16, 16, null, IntPtr.Zero);
                            }
                        }
                        catch { /* no icon, ignore */ }

                        var targetFolder = preferredTargetFolder is { EffectiveBasePath.Length: 0 }
                            ? preferredTargetFolder
                            : repo.RootFolder;

                        appFolder = RepositoryAppFolder.Create(repo, targetFolder, ElementRepository.MakeUniqueName(targetFolder, StringTools.BuildElementLabel(topInfoNN.LiveElementOrSnapshot, true)),
                            topInfoNN.Element!.PreferredCapability.Name, topInfoNN.Path, smallIcon ?? topInfoNN.Element.PreferredCapability.Icon,
                            config.Repository.AppFolderTimeout,
                            !topInfoNN.Element.DontCache && config.Repository.UseAppFolderCache);

                        appFolder.ReferencePath = topInfoNN.ReferencePath;
                        SetAdditionalCapsForEntry(topInfoNN, appFolder);
                        appFolder.LiveElement = topInfoNN.LiveReferenceElement;
                        targetFolder.AddChild(appFolder);
                    }

                    if (appFolder != null)
                    {
                        if (!appFolder.HasReferenceImage && topInfoNN.ReferenceImage != null)
                        {
                            appFolder.SetReferenceImage(topInfoNN.ReferenceImage);
                        }
                        if (appFolder.LiveElement == null || !appFolder.LiveElement.Valid)
                        {
                            appFolder.LiveElement = topInfoNN.LiveReferenceElement;
                            appFolder.Token = topInfoNN.LiveReferenceElement?.FlavorElement.Token;
                        }
                    }
                }
            }

            if (appFolder == null)
            {
                appFolder = repo.RootFolder;
            }

            info.Path.IsAbsolute = true;

            var p = appFolder.AbsolutePath.Length > 0
                ? RxPath.Concat(appFolder.AbsolutePath, info.Path.GetTailPath())
                : info.Path;

            RxPath robustPath = info.RobustPath != null
                ? (appFolder.AbsolutePath.Length > 0
                    ? RxPath.Concat(appFolder.AbsolutePath, info.RobustPath.GetTailPath())
                    : info.RobustPath)
                : null;

            if (robustPath != null)
            {
                robustPath = PreserveSpecificPredicates(robustPath, p);
                var oldRxPath = TryParsePath(info.ReferencePath);
                if (oldRxPath != null)
                {
                    robustPath = PreserveSpecificPredicates(robustPath, oldRxPath);
                }
            }

            if (pathElementMap.ContainsKey(info.Path))
            {
                pathElementMap.Remove(info.Path);
                pathElementMap[p] = info;
            }
            info.Path = p;

            entry = repo.GetItemByPath(p);
            if (entry == null)
            {
                // path is new
                // try to locate to-be parent folder (also relies on LiveElement being set!)
                var folder = GetBestFolderForPath(appFolder, p, info.LiveReferenceElement, true, out var matchedLen);

                if (!folder.EffectiveBasePath.IsPrefixOf(p))
                {
                    p = RxPath.ChangePrefix(p, RxPath.GetPrefixPath(p, matchedLen), folder.EffectiveBasePath);
                }

                if (curGenericFolder != null
                    && curGenericFolder.EffectiveBasePath.Length > 0
                    && curGenericFolder.EffectiveBasePath.IsPrefixOf(p))
                {
                    folder = preferredTargetFolder;
                }

                // update robust path, too, but only if a corresponding folder with capability was found already
                if (robustPath != null)
                {
                    if (!folder.EffectiveBasePath.IsPrefixOf(robustPath))
                    {
                        // try to shorten and then variabilize the robust path

                        var folderVariablePath = ReplacePrefixWithFolderBasePath(
                            robustPath, folder.EffectiveBasePath, info.LiveReferenceElement, repo.VariableStore);

                        if (folderVariablePath != null)
                        {
                            robustPath = folderVariablePath;
                        }
                    }

                    if (curGenericFolder != null
                        && curGenericFolder.EffectiveBasePath.Length > 0
                        && curGenericFolder.EffectiveBasePath.IsPrefixOf(robustPath))
                    {
                        folder = preferredTargetFolder;
                    }
                }

                // if item == app folder and all other properties are the same, we can use the folder itself
                if (folder is RepositoryAppFolder && (folder.AbsolutePath.Length > 0 && folder.AbsolutePath.Equals(p)) &&
                    info.ScreenShot == null)
                {
                    entry = folder;
                }
                else
                {
                    var parentFolder = folder;
                    entry = new RepositoryItem(repo,
                        parentFolder,
                        ElementRepository.MakeUniqueName(parentFolder,
                            RepositoryItemNameResolver.ResolveIdentifierLabel(info)),
                        info.Element?.PreferredCapability.Name ?? Role.Unknown.ShortName, p, robustPath, config.Repository.ItemTimeout, null);

                    ((RepositoryItem)entry).ReferencePath = info.ReferencePath;
                    SetAdditionalCapsForEntry(info, entry);
                    parentFolder.AddChild(entry);
                }

                entry.IsNew = true;
                entry.LiveElement = info.LiveReferenceElement;
            }

            nothingInserted = false;
            if (entry != null && !entry.HasReferenceImage && info.ReferenceImage != null)
            {
                entry.SetReferenceImage(info.ReferenceImage);
            }
            return entry;
        }


        public static RepositoryFolder GetBestFolderForPath(RepositoryFolder parentFolder, RxPath path, Element liveElement, bool softMatchAllowed, out int pathPrefixLength)
        {
            var folder = parentFolder;
            var maxLength = 0;
            pathPrefixLength = parentFolder.EffectiveBasePath.Length;

            var allRootedFolders = parentFolder.AllRootedFolders;
            foreach (var rootedFolder in allRootedFolders)
            {
                if (rootedFolder.IsRooted && rootedFolder.EffectiveBasePath.IsPrefixOf(path) &&
                    rootedFolder.EffectiveBasePath.Length > maxLength)
                {
                    maxLength = rootedFolder.EffectiveBasePath.Length;
                    folder = rootedFolder;
                    pathPrefixLength = maxLength;
                }
            }

            if (!softMatchAllowed)
            {
                return folder;
            }

            // if no folder found yet, look for "similar" prefixes in hierarchy and matching parent element in repo folders
            var genericParentLength = parentFolder.EffectiveBasePath.Length;
            var prefixes = CreatePathPrefixes(path);

            var found = false;
            for (var i = path.Length - 1; i > genericParentLength; i--)
            {
                foreach (var kv in allRootedFolders)
                {
                    if (kv.IsRooted)
                    {
                        var info = kv.EffectiveBasePath;
                        if (i > pathPrefixLength &&
                            prefixes[i] != null &&
                            RxPath.IsSimilar(info, prefixes[i], out _, parentFolder.Owner!.VariableStore) )
                        {
                            var fullPath = RxPath.Invert(RxPath.ChangePrefix(path,
                                RxPath.GetPrefixPath(path, i),
                                kv.EffectiveBasePath));

                            if (liveElement != null &&
                                liveElement.TryFindSingle(fullPath, out var element) &&
                                element.Role == Role.Host)
                            {
                                pathPrefixLength = i;
                                folder = kv;
                                found = true;
                                break;
                            }
                        }
                    }
                }
                if (found)
                {
                    break;
                }
            }
            return folder;
        }

        public static RxPath ReplacePrefixWithFolderBasePath(RxPath originalPath, RxPath basePath, Element liveElement, IDataProvider dataProvider)
        {
            var prefixes = CreatePathPrefixes(originalPath, true);
            for (var i = originalPath.Length - 1; i > 0; i--)
            {
                if (prefixes[i] != null && RxPath.IsSimilar(basePath, prefixes[i], out _, dataProvider))
                {
                    var fullPath = RxPath.ChangePrefix(originalPath, RxPath.GetPrefixPath(originalPath, i), basePath);
                    var parentPath = RxPath.Invert(fullPath);

                    if (liveElement != null &&
                        liveElement.TryFindSingle(parentPath, out var parentElem) &&
                        parentElem.Role == Role.Host)
                    {
                        return fullPath;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Merging

        /// <summary>Checks whether given RepositoryEntry can be moved to the given target folder.</summary>
        /// <param name="sourceEntry">Entry to be moved.</param>
        /// <param name="targetContainerFolder">The folder to add the entry.</param>
        /// <returns>True, if merge is allowed; otherwise false.</returns>
        public static bool IsMergeAllowed(RepositoryEntry sourceEntry,
                                          RepositoryFolder targetContainerFolder)
        {
            return !ReferenceEquals(targetContainerFolder, sourceEntry)
                   && RepositoryFolder.IsMoveChildAllowed(sourceEntry, targetContainerFolder, true, out _);
        }

        /// <summary>Recursively merges given folders in the model into folders of the target repo.</summary>
        /// <param name="sourceRepoFolder">The folders to be merged.</param>
        /// <param name="targetRepoFolder">The targetFolder in the repo for merging new items.</param>
        /// <param name="oldIdNewIdMap">Optional map indicating the translation of old item ids to new item ids.</param>
        public static void MergeFolders(RepositoryFolder sourceRepoFolder, RepositoryFolder targetRepoFolder,
                                        IDictionary<Guid, Guid> oldIdNewIdMap = null)
        {
            RepositoryFolder folder = null;
            try
            {
                folder = MergeFolderIntoFolder(sourceRepoFolder, targetRepoFolder, oldIdNewIdMap);

                var hasSourceChildren = sourceRepoFolder.Children.Count > 0;

                foreach (RepositoryEntry child in sourceRepoFolder.Children)
                {
                    if (child is RepositoryFolder subfolder)
                    {
                        MergeFolders(subfolder, folder, oldIdNewIdMap);
                    }
                }
                foreach (RepositoryEntry child in sourceRepoFolder.Children)
                {
                    if (child is RepositoryItem item)
                    {
                        MergeItemIntoFolder(item, folder, oldIdNewIdMap);
                    }
                }

                // srcFolder had children but folder has none -> no allowed children in target safe folder; try removing it
                if (hasSourceChildren && folder.Children.Count < 1 && folder.ParentFolder != null)
                {
                    folder.ParentFolder.RemoveChild(folder);
                }
            }
            catch (Exception)
            {
                // clean up
                if (folder != null && folder.ParentFolder != null)
                {
                    // if we fail and there is an empty new folder, try removing it
                    folder.ParentFolder.RemoveChild(folder);
                }
            }

        }

        /// <summary>Copies the given item to the target folder, renaming it if necessary.</summary>
        /// <param name="child">The item to be copied.</param>
        /// <param name="preferredTargetFolder">The folder in the target repo where to change element repo.</param>
        /// <returns></returns>
        public static RepositoryItem MergeItemIntoFolder(RepositoryItem child,
                                                         RepositoryFolder preferredTargetFolder)
        {
            return MergeItemIntoFolder(child, preferredTargetFolder, null);
        }

        /// <summary>Copies the given item to the target folder, renaming it if necessary.</summary>
        /// <param name="child">The item to be copied.</param>
        /// <param name="preferredTargetFolder">The folder in the target repo where to change element repo.</param>
        /// <param name="oldIdNewIdMap">The map with old item ids and new item ids which will be updated,
        ///                             if given.</param>
        /// <returns></returns>
        public static RepositoryItem MergeItemIntoFolder(RepositoryItem child,
                                                         RepositoryFolder preferredTargetFolder,
                                                         IDictionary<Guid, Guid> oldIdNewIdMap)
        {
            // first, try to find an already existing equivalent item
            // we don't look for items with only matching paths because the user may
            // want to have several items with identical paths in the repo... merge
            // should not alter the repo semantically.
            var newItem = FindMatchForItemNameAndPathInChildren(preferredTargetFolder,
                                                                child.Name + child.AbsolutePath);
            if (newItem == null)
            {
                // no existing equivalent item was found
                if (IsMergeAllowed(child, preferredTargetFolder))
                {
                    // copy item into target folder
                    var newName = child.Name;
                    if (preferredTargetFolder.IsNameUsed(newName) != null)
                    {
                        // try number appending later for name collision resolution
                        newName = ElementRepository.MakeUniqueName(preferredTargetFolder, newName);
                    }

                    newItem = CreateItemFromItem(child, preferredTargetFolder, newName);
                }
                else
                {
                    // not allowed to copy into preferred target folder (probably caused by a merge collision)
                    var folder = GetBestFolderForPath(preferredTargetFolder.Owner!.RootFolder,
                                                      child.AbsolutePath, null, false, out _);
                    if (folder != preferredTargetFolder)
                    {
                        // found a better entry, so try again
                        return MergeItemIntoFolder(child, folder, oldIdNewIdMap);
                    }
                    return null;
                }
                preferredTargetFolder.AddChild(newItem);
            }

            if (oldIdNewIdMap != null)
            {
                oldIdNewIdMap[child.Id] = newItem.Id;
            }

            return newItem;
        }
        #endregion

        #region Filtering

        /// <summary>Returns a new repository with only the (directly or indirectly) used items from the given
        ///          repository.</summary>
        /// <param name="repo">The repository to be filtered, i.e. the model.</param>
        /// <param name="recordTable">The recorded actions.</param>
        /// <returns>A new repository containing only the needed items.</returns>
        public static ElementRepository GetRecordingItemFilteredList(ElementRepository repo, RecordTable recordTable)
        {
            return GetRecordingItemFilteredList(repo, recordTable, out _);
        }

        /// <summary>Returns a new repository with only the (directly or indirectly) used items from the given
        ///          repository.</summary>
        /// <param name="repo">The repository to be filtered, i.e. the model.</param>
        /// <param name="recordTable">The recorded actions.</param>
        /// <param name="oldIdNewIdMap">A map with the translation for each item's old id and new id.</param>
        /// <returns>A new repository containing only the needed items.</returns>
        public static ElementRepository GetRecordingItemFilteredList(ElementRepository repo, RecordTable recordTable,
                                                                      out IDictionary<Guid, Guid> oldIdNewIdMap)
        {
            var itemList = recordTable.GetBoundRepositoryItems();
            if (itemList is { Count: 0 })
            {
                // fallback: look into recordItems instead of repo items while filtering
                itemList = recordTable.GetBoundRepositoryItems(recordTable.RecordedItems, repo);
            }
            return GetRepositoryEntryFilteredList(repo, itemList, out oldIdNewIdMap);
        }

        /// <summary>Returns a new repository with only the given (and all parent folders) of the given repository.</summary>
        /// <param name="repo">The repository to be filtered, i.e. the model.</param>
        /// <param name="entryList">The repository entries that are to be included</param>
        /// <param name="oldIdNewIdMap">A map with the translation for each item's old id and new id.</param>
        /// <returns>A new repository containing only the needed items.</returns>
        public static ElementRepository GetRepositoryEntryFilteredList(ElementRepository repo,
                                                                      IList<RepositoryEntry> entryList,
                                                                      out IDictionary<Guid, Guid> oldIdNewIdMap)
        {
            var filteredList = new Dictionary<RepositoryFolder, List<RepositoryEntry>>();
            foreach (var entry in entryList)
            {
                if (entry is RepositoryItem item)
                {
                    if (!filteredList.ContainsKey(item.ParentFolder))
                    {
                        filteredList[item.ParentFolder] = new List<RepositoryEntry>();
                    }
                    filteredList[item.ParentFolder].Add(item);
                }

                if (entry is RepositoryFolder folder && !filteredList.ContainsKey(folder))
                {
                    filteredList[folder] = new List<RepositoryEntry>();
                }
            }
            var newRepo = new ElementRepository(repo.Name, repo.VariableStore);

            oldIdNewIdMap = MergeFilteredList(filteredList, newRepo);

            return newRepo;
        }
        #endregion

        #region Private helper methods

        /// <summary>
        /// Copies information such as AdditionalCapabilities from ElementInfo to RepositoryEntry.
        /// Note that loads of properties are handled elsewhere.
        /// </summary>
        /// <param name="info">Source object.</param>
        /// <param name="repoEntry">Target object.</param>
        private static void SetAdditionalCapsForEntry(ElementInfo info, RepositoryEntry repoEntry)
        {
            if (repoEntry == null || info.Element == null)
                 return;

            repoEntry.AdditionalCapabilities.Add(info.Element.Role.Name);
            foreach (var cap in info.Element.Capabilities)
            {
                repoEntry.AdditionalCapabilities.Add(cap.Name);
            }
        }

        private static RxPath[] CreatePathPrefixes(RxPath path, bool allowAllPrefixes = false)
        {
            var result = new RxPath[path.Length];
            for (var i = 1; i < path.Length; i++)
            {
                var prefix = RxPath.GetPrefixPath(path, i);
                if (allowAllPrefixes)
                {
                    result[i] = prefix;
                }
                else
                {
                    var step = prefix.LocationSteps[prefix.LocationSteps.Count - 1];
                    if (!step.Optional && step.NodeTest == 0)
                    {
                        result[i] = prefix;
                    }
                }
            }
            return result;
        }

        private static void SortItemsIntoFolders(RxPath currentPrefixPath, List<RxPath> fullPaths,
                                                 IDictionary<RxPath, ElementInfo> elementPathMap,
                                                 ElementRepository repo,
                                                 RepositoryFolder curFolder,
                                                 Configuration config = null)
        {
            var modifiedPaths = new List<RxPath>();
            fullPaths.Sort(); // sorting makes stuff easier because of the ordering below

            for (var j = 0; j < fullPaths.Count; j++)
            {
                var rxPath = fullPaths[j];
                if (rxPath.Length > 0 && currentPrefixPath.IsPrefixOf(rxPath))
                {
                    rxPath = RxPath.RemovePrefix(rxPath, currentPrefixPath, true);
                }
                modifiedPaths.Add(rxPath);
            }

            for (var i = 0; i < modifiedPaths.Count; i++)
            {
                // find as many items that have a common prefix as possible
                var maxPrefixLen = 0;
                var maxFrom = -1;
                RxPath commonPrefix = RxPath.Parse(string.Empty);
                for (var j = i + 1; j < modifiedPaths.Count; j++)
                {
                    var batch = new List<RxPath>();
                    for (var k = i; k <= j; k++)
                    {
                        batch.Add(modifiedPaths[k]);
                    }
                    var prefix = RxPath.ExtractCommonPrefix(batch);

                    // cut all steps off the prefix that don't have a child axis (we need a valid folder pattern)
                    while (prefix.Length > 0 && prefix.LocationSteps[prefix.Length - 1].Axis != Axis.Child)
                    {
                        prefix.LocationSteps.RemoveAt(prefix.Length - 1);
                    }

                    if (batch.Count > 2 && prefix.Length >= maxPrefixLen && prefix.Length > 0)
                    {
                        if (prefix.Length > 1 || prefix.LocationSteps[0].Axis != Axis.DescendantOrSelf)
                        {
                            maxPrefixLen = prefix.Length;
                            maxFrom = j;
                            commonPrefix = prefix;
                        }
                    }
                }

                // create a new folder
                if (maxFrom != -1)
                {
                    var realPrefix = commonPrefix;

                    // try to find a folder already
                    var newFolder = curFolder.GetChildRepositoryFolderByPath(commonPrefix);
                    if (newFolder == null)
                    {
                        // cut node-tests off of found common prefix until there is a child repo item
                        GetUsefulParentElement(commonPrefix, elementPathMap, out realPrefix);
                        if (realPrefix != null)
                        {
                            newFolder = curFolder.GetChildRepositoryFolderByPath(realPrefix);
                        }
                    }

                    if (realPrefix != null && realPrefix.Length > 0)
                    {
                        if ((newFolder == null || newFolder is RepositoryAppFolder))
                        {
                            // create a valid folder + complete absolute path for new folders
                            var absolutePrefix = RxPath.Concat(curFolder.GetOwnerAppFolderPath(), realPrefix);

                            // create a new folder
                            newFolder = RootedRepositoryFolder.Create(repo, curFolder,
                                                      TryBuildItemLabel(elementPathMap, realPrefix, repo, curFolder),
                                                      realPrefix.GetCapabilityForTailNodeTest().Name,
                                                      absolutePrefix, (config ?? Configuration.Current).Repository.FolderTimeout, false);
                            newFolder.IsNew = true;

                            var info = GetInfoByPath(elementPathMap, realPrefix);
                            if (info != null)
                            {
                                newFolder.LiveElement = info.LiveReferenceElement;
                                newFolder.ReferencePath = info.ReferencePath;
                                SetAdditionalCapsForEntry(info, newFolder);
                                if (info.Element != null)
                                {
                                    ((RootedRepositoryFolder)newFolder).UseCache &= !info.Element.DontCache;
                                }

                                if (newFolder != null && !newFolder.HasReferenceImage && info.ReferenceImage != null)
                                {
                                    newFolder.SetReferenceImage(info.ReferenceImage);
                                }
                            }
                            curFolder.AddChild(newFolder);
                        }

                        // move old items into this folder
                        for (var pos = i; pos <= maxFrom; pos++)
                        {
                            if (fullPaths[pos].Length > realPrefix.Length - curFolder.AbsolutePath.Length)
                            {
                                var item = repo.GetItemByPath(fullPaths[pos]);
                                if (item != null)
                                {
                                    try
                                    {
                                        item.ParentFolder!.MoveChild(item, newFolder);
                                    }
                                    catch (ArgumentException)
                                    {
                                        // don't let single failing should break the whole process
                                        logger.Warn(() => $"MoveChild failed for item '{item.AbsolutePath}' to folder '{newFolder.EffectiveBasePath}'.");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // prefix did not find any useful common containers
                        maxFrom = -1;
                    }
                }

                if (maxFrom != -1)
                {
                    // skip to leftmost item in found group
                    i = maxFrom;
                }
            }
        }


        /// <summary>create new, unique label for given path</summary>
        private static string TryBuildItemLabel(IDictionary<RxPath, ElementInfo> elementMap, RxPath path, ElementRepository repo, RepositoryFolder parentFolder)
        {
            var element = GetElementFromPathMap(elementMap, path);
            var name = "NewFolder";
            if (element != null)
            {
                name = StringTools.BuildElementLabel(element, true);
            }

            return ElementRepository.MakeUniqueName(parentFolder, name);
        }

        private static ElementInfo GetInfoByPath(IDictionary<RxPath, ElementInfo> elementMap, RxPath path)
        {
            var element = GetElementFromPathMap(elementMap, path);
            if (element != null)
            {
                foreach (var kv in elementMap)
                {
                    if (kv.Value.Element is { } valueElement && valueElement.IsEqual(element))
                    {
                        return kv.Value;
                    }
                }
            }
            return null;
        }

        private static Element GetUsefulParentElement(RxPath prefix, IDictionary<RxPath, ElementInfo> pathMap, out RxPath parentPath)
        {
            parentPath = null;
            if (pathMap == null || pathMap.Count == 0)
            {
                return null;
            }

            prefix = (RxPath)prefix.Clone();

            while (prefix.Length > 0)
            {
                while (prefix.Length > 0 && prefix.LocationSteps[prefix.Length - 1].NodeTest != 0)
                {
                    prefix.LocationSteps.RemoveAt(prefix.Length - 1);
                }

                if (prefix.Length == 0)
                {
                    break;
                }

                var parentElem = GetElementFromPathMap(pathMap, prefix);
                if (parentElem != null)
                {
                    // cap type check is to break on memory location, ...
                    if (parentElem.PreferredCapability.IsUsefulContainer || parentElem.Role.IsUsefulContainer)
                    {
                        parentPath = prefix;
                        return parentElem;
                    }
                }

                prefix.LocationSteps.RemoveAt(prefix.Length - 1);
            }

            return null;
        }

        private static Element GetElementFromPathMap(IDictionary<RxPath, ElementInfo> pathMap, RxPath path)
        {
            var relativePath = FilterIndexPredsFromPath(path);
            foreach (var kv in pathMap)
            {
                var c = kv.Value;
                if (c.Path != null && c.Path.Equals(path))
                {
                    return c.Element;
                }

                while (c.Parent != null)
                {
                    c = c.Parent;
                }

                if (c.Element != null)
                {
                    var r = c.Element.Find(relativePath);
                    if (r.Count > 0)
                    {
                        return r[0];
                    }
                }
            }
            return null;
        }

        private static RxPath FilterIndexPredsFromPath(RxPath p)
        {
            p = (RxPath)p.Clone();
            foreach (var step in p.LocationSteps)
            {
                if (step.Predicates.Count > 0)
                {
                    if (step.Predicates[0] is ComparisonPredicate pred && pred.op == ComparisonOperator.Index)
                    {
                        step.Predicates.Clear();
                    }
                }
            }
            return p;
        }


        /// <summary>
        /// Attempts to preserve specific predicates from the source path into the robust path.
        /// Specific predicates are all predicates that aren't Index or Path.
        /// </summary>
        /// <param name="robustPath">The robust failover path to be updated</param>
        /// <param name="sourcePath">The source path containing the predicates to be preserved</param>
        /// <returns>The updated robust path with preserved specific predicates</returns>
        private static RxPath PreserveSpecificPredicates(RxPath robustPath, RxPath sourcePath)
        {
            if (robustPath == null || sourcePath == null || robustPath.Length == 0 || sourcePath.Length == 0)
            {
                return robustPath;
            }

            var modifiedPath = (RxPath)robustPath.Clone();
            var sourceIndex = sourcePath.Length - 1;

            // Start from the end of both paths and work backwards
            for (var robustIndex = modifiedPath.Length - 1; robustIndex >= 0 && sourceIndex >= 0; sourceIndex--)
            {
                var robustStep = modifiedPath.LocationSteps[robustIndex];
                var sourceStep = sourcePath.LocationSteps[sourceIndex];

                // Only compare if the node tests match
                if (robustStep.NodeTest == sourceStep.NodeTest)
                {                    
                    // Only copy predicates if the robust path's current nestep has no predicates.
                    // The reason for this check we only copy specific predicates per location step level
                    // when there are no predicates available.
                    if (robustStep.Predicates.Count == 0)
                    {
                        CopyNonIndexPredicates(sourceStep, robustStep);
                    }
                    
                    robustIndex--;
                }
            }

            return modifiedPath;
        }

        /// <summary>
        /// Copies all non-index predicates from source step to target step.
        /// </summary>
        /// <param name="sourceStep">The source location step containing the predicates</param>
        /// <param name="targetStep">The target location step to receive the predicates</param>
        private static void CopyNonIndexPredicates(LocationStep sourceStep, LocationStep targetStep)
        {
            foreach (var pred in sourceStep.Predicates)
            {
                if (!(pred is ComparisonPredicate { op: ComparisonOperator.Index }))
                {
                    targetStep.Predicates.Add(pred);
                }
            }
        }

        /// <summary>
        /// Tries to parse a path in the format [A/B/C] to an RxPath.
        /// </summary>
        /// <param name="path">The Path in the text format [A/B/C].</param>
        /// <returns>Null if the path is invalid or empty, the parsed RxPath otherwise.</returns>
        private static RxPath TryParsePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }
            try
            {
                return RxPath.Parse(path);
            }
            catch
            {
                // just in case. Paths might be invalid in older versions, so don't crash here.
                return null;
            }
        }

        #region Merge

        /// <summary>Merges given folder with compatible item in the target repo or creates new folder with item
        ///          in target repo.</summary>
        /// <param name="child">The folder to be merged.</param>
        /// <param name="targetRepoFolder">The folder in the target repo used for merging.</param>
        /// <param name="oldIdNewIdMap">Optional map indicating the translation of old item ids to new item ids.</param>
        private static RepositoryFolder MergeFolderIntoFolder(RepositoryFolder child,
                                                              RepositoryFolder targetRepoFolder,
                                                              IDictionary<Guid, Guid> oldIdNewIdMap)
        {
            RepositoryFolder newFolder;

            // first, try to find an already existing equivalent folder
            // we don't look for folders with only matching paths because the user may
            // want to have several folders with identical paths in the repo... merge
            // should not alter the repo semantically.
            if ((newFolder = FindMatchForFolderNameAndPathInChildren(
                                targetRepoFolder, child.Name + child.EffectiveBasePath)) == null)
            {
                if (child.IsRooted && child.EffectiveBasePath == targetRepoFolder.EffectiveBasePath)
                {
                    // if folders are the same (and rooted), treat this as success
                    newFolder = targetRepoFolder;
                }
                else
                {
                    // no existing equivalent folder was found
                    if (!RepositoryFolder.IsMoveChildAllowed(child, targetRepoFolder, true, out _))
                    {
                        //can't create folder directly into preferred location; try to find better path suitable folders
                        var path = child.EffectiveBasePath;
                        targetRepoFolder = GetBestFolderForPath(
                            targetRepoFolder.Owner!.RootFolder, path, null, false, out _);
                    }

                    // create a folder in target folder with unique name
                    var newName = child.Name;
                    if (targetRepoFolder.IsNameUsed(newName) != null)
                    {
                        // try number appending later for name collision resolution
                        newName = ElementRepository.MakeUniqueName(targetRepoFolder, newName);
                    }

                    newFolder = CreateNewMergedFolder(child, targetRepoFolder, newName);
                    targetRepoFolder.AddChild(newFolder);
                }
            }

            if (oldIdNewIdMap != null)
            {
                oldIdNewIdMap[child.Id] = newFolder.Id;
            }

            return newFolder;
        }

        /// <summary>Creates a new folder based on the given one at the target repo folder.</summary>
        /// <param name="sourceFolder">The folder in the source repo to be copied.</param>
        /// <param name="targetRepoFolder">The parent folder in the target repo.</param>
        /// <param name="name">The new unique name of the folder.</param>
        /// <returns>The created folder.</returns>
        /// <exception cref="RanorexCoreException">Will be thrown if an invalid RepositoryFolder type was passed.</exception>
        private static RepositoryFolder CreateNewMergedFolder(RepositoryFolder sourceFolder,
                                                              RepositoryFolder targetRepoFolder,
                                                              string name)
        {
            if (sourceFolder is RepositoryAppFolder appFolder)
            {
                var folder = RepositoryAppFolder.Create(targetRepoFolder.Owner!,
                                                        targetRepoFolder, name,
                                                        targetRepoFolder.CapabilityName,
                                                        (RxPath)appFolder.AbsolutePath.Clone(),
                                                        appFolder.FolderIcon,
                                                        sourceFolder.SearchTimeout, appFolder.UseCache);

                folder.ReferencePath = appFolder.ReferencePath;

                TryCloneRefImage(folder, appFolder);

                return folder;
            }

            if (sourceFolder is RootedRepositoryFolder rootedFolder)
            {
                var folder = RootedRepositoryFolder.Create(targetRepoFolder.Owner!,
                                                           targetRepoFolder, name,
                                                           targetRepoFolder.CapabilityName,
                                                           (RxPath)sourceFolder.EffectiveBasePath.Clone(),
                                                           sourceFolder.SearchTimeout, rootedFolder.UseCache);

                folder.ReferencePath = sourceFolder.ReferencePath;

                TryCloneRefImage(folder, sourceFolder);

                return folder;
            }

            if (sourceFolder is SimpleRepositoryFolder)
            {
                return new SimpleRepositoryFolder(targetRepoFolder.Owner!, targetRepoFolder, name,
                                                  targetRepoFolder.CapabilityName);
            }

            throw new RanorexCoreException("Invalid folder type: " + sourceFolder.GetType());
        }

        /// <summary>
        /// Tries to clone the reference image of the old entry to the new entry.
        /// </summary>
        /// <param name="newEntry">The new entry the image should be cloned to if there is any</param>
        /// <param name="oldEntry">The entry the image should be cloned from if there is any</param>
        private static void TryCloneRefImage(RepositoryEntry newEntry, RepositoryEntry oldEntry)
        {
            if (oldEntry.HasReferenceImage)
            {
                // The reference image might not be set properly to the repo file
                if (oldEntry.RefImageToSave != null)
                {
                    newEntry.SetReferenceImage(oldEntry.RefImageToSave);
                }
                else
                {
                    newEntry.SetReferenceImage(oldEntry.GetReferenceScreenshot());
                }
            }
        }

        /// <summary>
        /// Merges the given filtered list of folders to the new repository.
        /// </summary>
        /// <param name="foldersAndItemsToAdd">The folders and items of the old repository that await merging</param>
        /// <param name="newRepo">The new repository that items and folders should be merged into</param>
        /// <returns>A map containing the old item ids (key) and the new item ids (value)</returns>
        private static Dictionary<Guid, Guid> MergeFilteredList(
            Dictionary<RepositoryFolder, List<RepositoryEntry>> foldersAndItemsToAdd,
            ElementRepository newRepo)
        {
            var idMap = new Dictionary<Guid, Guid>();
            /*
             * We are making a stack to get all RepositoryFolders that are to be
             * merged down- and upwards the hierarchy
             */
            var folderStack = new Stack<RepositoryFolder>();
            foreach (var f in foldersAndItemsToAdd.Keys)
            {
                if (!folderStack.Contains(f))
                {
                    folderStack.Push(f);    // since the items are stored with it's folder
                                            // all folders in this dictionary are disticnt
                }
                var parentFolder = f.ParentFolder;
                while (parentFolder != null)    // push all parents until we have reached the root folder
                {
                    if (parentFolder == parentFolder.Owner.RootFolder)
                    {
                        break;
                    }
                    folderStack.Push(parentFolder);
                    parentFolder = parentFolder.ParentFolder;
                }
            }

            // A mapping of old (key) and new (value) RepositoryFolders
            var foldersMap = new Dictionary<RepositoryFolder, RepositoryFolder>();

            while (folderStack.Count > 0)
            {
                RepositoryFolder target = null;
                var folder = folderStack.Pop();
                if (folder == folder.Owner.RootFolder)
                {
                    // Because we never pushed the root folder, we have to map it to the new repos root folder
                    target = newRepo.RootFolder;
                }
                else if (foldersMap.ContainsKey(folder.ParentFolder) && !foldersMap.ContainsKey(folder))
                {
                    // the new repo has already created the parent folder of the folder that is to be created
                    target = CreateNewMergedFolder(folder, foldersMap[folder.ParentFolder], folder.Name);
                    foldersMap[folder.ParentFolder].AddChild(target);
                }
                else if (!foldersMap.ContainsKey(folder))
                {
                    // The parent folder wasn't created yet, use Root instead, next RepositoryFolder will
                    // hopefully find the parent then
                    target = CreateNewMergedFolder(folder,
                                                   newRepo.RootFolder,
                                                   folder.Name);
                    newRepo.RootFolder.AddChild(target);
                }

                if (foldersAndItemsToAdd.ContainsKey(folder) && target != null)
                {
                    // We have found a RepositoryFolder that contains RepositoryItems and these are to be merged
                    foreach (RepositoryEntry ritem in foldersAndItemsToAdd[folder])
                    {
                        if (ritem is RepositoryItem item)
                        {
                            var newItem = CreateItemFromItem(
                                           item,
                                           target,
                                           ritem.Name);
                            if (target.IsNameUsed(newItem.Name) == null)
                            {
                                // no name collision
                                target.AddChild(newItem);
                                idMap[ritem.Id] = newItem.Id;
                            }
                        }
                    }
                }

                if (target != null)
                {
                    foldersMap[folder] = target;
                    idMap[folder.Id] = target.Id;
                }
            }
            return idMap;
        }

        /// <summary>Creates a new item in the target folder based upon the given one.</summary>
        /// <param name="oldItem"></param>
        /// <param name="preferredFolder"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        private static RepositoryItem CreateItemFromItem(RepositoryItem oldItem,
                                                         RepositoryFolder preferredFolder,
                                                         string newName)
        {
            var newAbsolutePath = (RxPath)oldItem.AbsolutePath.Clone();
            var newRobustPath = oldItem.RobustPath != null ? (RxPath)oldItem.RobustPath.Clone() : null;

            var item = new RepositoryItem(preferredFolder.Owner!,
                                          preferredFolder, newName, oldItem.CapabilityName,
                                          newAbsolutePath, newRobustPath,
                                          oldItem.SearchTimeout, oldItem.UseEnsureVisible,
                                          new SortedList<string, CompressedImage>(oldItem.Images),
                                          oldItem.AdditionalCapabilities);

            item.ReferencePath = oldItem.ReferencePath;
            TryCloneRefImage(item, oldItem);

            return item;
        }

        /// <summary>Recursively searches all (given) folders children for a folder matching the given name and
        ///          path and returns it (or null).</summary>
        /// <param name="targetRepoFolder">The list of folders to be searched.</param>
        /// <param name="nameAndRelativeBasePath">The string [name][relative-base-path].</param>
        /// <returns>The folder in the safe folder list matching the name and relative base path; otherwise null.</returns>
        private static RepositoryFolder FindMatchForFolderNameAndPathInChildren(RepositoryFolder targetRepoFolder,
                                                                                string nameAndRelativeBasePath)
        {
            if (targetRepoFolder.Name + targetRepoFolder.GetBestRootedParentFolderOrSelf().RelativeBasePath == nameAndRelativeBasePath)
            {
                return targetRepoFolder;
            }

            foreach (RepositoryEntry c in targetRepoFolder.Children)
            {
                if (c is RepositoryFolder folder)
                {
                    if (folder.Name + folder.EffectiveBasePath == nameAndRelativeBasePath)
                    {
                        return folder;
                    }
                }
            }

            foreach (RepositoryEntry child in targetRepoFolder.Children)
            {
                if (child is RepositoryFolder childFolder)
                {
                    RepositoryFolder match;
                    if ((match = FindMatchForFolderNameAndPathInChildren(childFolder, nameAndRelativeBasePath)) != null)
                    {
                        return match;
                    }
                }
            }

            return null;
        }

        /// <summary>Searches all (given) folders children for an item matching the given name and
        ///          path and returns it (or null).</summary>
        /// <param name="targetRepoFolder">The list of folders to be searched.</param>
        /// <param name="nameAndRelativeBasePath">The string [name][relative-base-path].</param>
        /// <returns>The item in the given list matching the name and relative base path; otherwise null.</returns>
        private static RepositoryItem FindMatchForItemNameAndPathInChildren(RepositoryFolder targetRepoFolder,
                                                                            string nameAndRelativeBasePath)
        {
            foreach (RepositoryEntry c in targetRepoFolder.Children)
            {
                if (c is RepositoryItem folder)
                {
                    if (folder.Name + folder.AbsolutePath == nameAndRelativeBasePath)
                    {
                        return folder;
                    }
                }
            }

            return null;
        }
        #endregion
        #endregion // Private helper methods
    }
}
