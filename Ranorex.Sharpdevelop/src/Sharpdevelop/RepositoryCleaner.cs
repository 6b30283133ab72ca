/*
 * Finds entries and screenshots of one ElementRepository that nothing uses and passes them to the
 * base class's ShowResultsAndClean. Usage is collected in two passes into usedRepoEntries and
 * usedScreenshotGuids. The first pass reads the recordings associated with the repository: their
 * bound items and image-based locations. The second searches the compile items of each project
 * that contains a repository code file or references that project. ShowResultsToUserAndRemove then
 * checks every entry and image against those sets and builds a map of entries to show, each
 * flagged removable or kept only for context. The used sets are never cleared, so an instance
 * serves one run.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;

namespace Ranorex.Sharpdevelop
{
    public class RepositoryCleaner : RepoCleanerBase
    {
        /// <summary>
        /// These serve both as the method result and as the flag in the visibleEntries map. True
        /// marks an entry that may be removed; false marks one shown only as a path or for its
        /// screenshots.
        /// </summary>
        private const bool REMOVABLE = true;
        private const bool NOT_REMOVABLE = false;

        private readonly List<string> repoCodeFiles;
        /// <summary>
        /// Filled during both passes, keyed by entry id.
        /// </summary>
        private readonly RepositoryEntries usedRepoEntries = new RepositoryEntries();
        /// <summary>
        /// Works as a set of screenshot guid strings; key and value are the same.
        /// </summary>
        private readonly Dictionary<string, string> usedScreenshotGuids = new Dictionary<string, string>();

        private readonly List<string> codeFileIgnoreList = new List<string>();
        private readonly Dictionary<string, string> foundFolderReferenceFiles =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal RepositoryCleaner(List<string> repoCodeFiles, ElementRepository repoToClean) : base(repoToClean)
        {
            this.repoCodeFiles = repoCodeFiles;
        }

        internal bool RemoveUnusedRepositoryItems()
        {
            // The search runs only with an open solution and when a view for this repository is
            // found. Otherwise the method returns false without searching.
            AbstractViewContentWithRepository repoViewOfThisRepo = RepositoryUtil.GetOpenedRepositoryOrRecorderViewContent(repoToClean);
            
            if (ProjectService.OpenSolution != null && repoViewOfThisRepo != null)
            {
                try
                {
                    using (AsynchronousWaitDialog monitor = AsynchronousWaitDialog.ShowWaitDialog("Searching solution for unused repository items", true))
                    {
                        // Recordings are scanned first, under the same dialog whose cancellation
                        // token the later steps check.
                        AddUsedScreenshotAndRepoEntryGuids(monitor);

                        if (!monitor.CancellationToken.IsCancellationRequested)
                        {                          
                            FpiUtil.FindAllPrimaryCodeFiles().ConvertAll(fpi => fpi.FileName);

                            monitor.TaskName = "Collecting reference information.";

                            foreach (string repoCodeFile in repoCodeFiles)
                            {
                                // Each repository code file is searched against the code files of
                                // its own project and of the projects that reference it.
                                List<string> codeFileToSearch = GetCodeFilesToSearch(repoCodeFile);

                                for (int j = 0; j < codeFileToSearch.Count; j++)
                                {
                                    // Cancelling between files returns false, so nothing is
                                    // removed.
                                    if (monitor.CancellationToken.IsCancellationRequested)
                                    {
                                        return NOT_REMOVABLE;
                                    }

                                    var searchTable = codeFileToSearch[j];
                                    monitor.TaskName = "Searching for references in : " + searchTable;

                                    List<Guid> screenshotGuids;

                                    // Results from all files are merged by id, so an entry found
                                    // in several files is stored once. Unlike AddUsedRepoEntry,
                                    // this does not add the entry's parent folders.
                                    var referencedEntries 
                                        = RepoEntryCodeReferencesCache.GetReferencedEntries(
                                            repoToClean, repoCodeFile, searchTable, false, out screenshotGuids);

                                    foreach (RepositoryEntry re in referencedEntries)
                                    {
                                        usedRepoEntries[re.Id] = re;
                                    }

                                    foreach (var screenshotGuid in screenshotGuids)
                                    {
                                        // Stored as strings so they can be matched against the
                                        // image guids checked in
                                        // GetUnusedScreenshotsAndRepoEntries.
                                        string key = screenshotGuid.ToString();
                                        usedScreenshotGuids[key] = key;
                                    }
                                }
                            }
                            
                            if (monitor.CancellationToken.IsCancellationRequested)
                            {
                                return NOT_REMOVABLE;
                            }
                        }
                    }

                    // Runs after the dialog is disposed, and its result becomes the method's
                    // result.
                    return ShowResultsToUserAndRemove();
                }
                catch (Exception ex)
                {
                    // The error is shown to the user, and the method then falls through to return
                    // false.
                    MessageService.ShowException(ex, "An unexpected error has occurred while attempting to clean repository.");
                }
            }

            return NOT_REMOVABLE;
        }

        /// <summary>
        /// Returns an empty list when the file is not found in the open solution. Otherwise the
        /// file's own project comes first, followed by each other project with a project reference
        /// whose guid matches it case-insensitively. A project is added once for every matching
        /// reference item.
        /// </summary>
        private static List<string> GetCodeFilesToSearch(string repoCodeFile)
        {
            List<string> filesToSearch = new List<string>();

            // repoCodeFile may not be part of the currently opened solution
            FileProjectItem repoCodeFpi = ProjectService.FindFile(repoCodeFile);

            if (repoCodeFpi != null)
            {
                List<IProject> projectsToSearch = new List<IProject>
                    {
                        repoCodeFpi.Project
                    };

                foreach (var project in ProjectService.OpenSolution.Projects)
                {
                    if (project == repoCodeFpi.Project)
                    {
                        continue;
                    }

                    foreach (var pi in project.GetItemsOfType(ItemType.ProjectReference))
                    {
                        var prfpi = pi as ProjectReferenceProjectItem;
                        if (prfpi != null &&
                            String.Equals(prfpi.ProjectGuid, repoCodeFpi.Project.IdGuid, StringComparison.OrdinalIgnoreCase))
                        {
                            projectsToSearch.Add(project);
                        }
                    }
                }

                foreach (var project in projectsToSearch)
                {
                    foreach (var pi in project.GetItemsOfType(ItemType.Compile))
                    {
                        // Recording and repository code files are excluded from the search.
                        if (FpiUtil.IsRecCodeOrRepCodeFpi(pi)) continue;
                        filesToSearch.Add(pi.FileName);
                    }
                }
            }

            return filesToSearch;
        }

        /// <summary>
        /// Flags every descendant of the folder as removable, recursing through subfolders, whether
        /// or not that descendant was found in use.
        /// </summary>
        private static void AddVisibleChildEntries(RepositoryFolder entryToRemove, Dictionary<RepositoryEntry, bool> visibleEntries)
        {
            foreach (var child in entryToRemove.Children)
            {
                visibleEntries[child] = true;
                if (child is RepositoryFolder)
                {
                    AddVisibleChildEntries((RepositoryFolder) child, visibleEntries);
                }
            }
        }

        /// <summary>
        /// Element items add their image-based location. User-code items add each of their image
        /// locations and recurse into their inner items. Null items and other item types add
        /// nothing.
        /// </summary>
        private void AddUsedScreenshotAndRepoEntryGuids(RecordItem recItem, AsynchronousWaitDialog monitor)
        {
            if (recItem != null)
            {
                if (!monitor.CancellationToken.IsCancellationRequested)
                {
                    //  Check if ElementRecordItem

                    var elementRecordItem = recItem as ElementRecordItem;
                    if (elementRecordItem != null)
                    {
                        AddUsedScreenshotAndRepoEntryGuids(elementRecordItem.ImageBasedLocation, monitor);
                        return;
                    }

                    //  Check if UserCodeRecordItem

                    var ucri = recItem as UserCodeRecordItem;
                    if (ucri != null)
                    {
                        foreach (ImageBasedLocation imageBasedLocation in ucri.ImageBasedLocations)
                        {
                            AddUsedScreenshotAndRepoEntryGuids(imageBasedLocation.Location, monitor);
                        }

                        foreach (RecordItem innerItem in ucri.InternalRecordItems)
                        {
                            AddUsedScreenshotAndRepoEntryGuids(innerItem, monitor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens or reuses the record table of each associated recording file. When isOpen comes
        /// back false, the table gets repoToClean as its Repository before its bound items are
        /// read.
        /// </summary>
        private void AddUsedScreenshotAndRepoEntryGuids(AsynchronousWaitDialog monitor)
        {
            foreach (string fileToDelete in RepositoryUtil.FindAssociatedRecordingFiles(repoToClean))
            {
                if (!monitor.CancellationToken.IsCancellationRequested)
                {
                    RecordTable rt;
                    bool isOpen;

                    if ((rt = RecorderUtil.GetOrOpenRecordTable(fileToDelete, out isOpen)) != null)
                    {
                        if (!isOpen)
                        {
                            rt.Repository = repoToClean;
                        }

                        // exact used RepositoryEntries are returned here
                        foreach (RepositoryEntry entry in rt.GetBoundRepositoryItems())
                        {
                            AddUsedRepoEntry(entry, monitor);
                        }

                        // this is done for the ScreenshotGuids
                        foreach (RecordItem recitem in rt.RecordedItems)
                        {
                            AddUsedScreenshotAndRepoEntryGuids(recitem, monitor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a non-empty screenshot guid counts; it marks both the guid and its repository entry
        /// as used.
        /// </summary>
        private void AddUsedScreenshotAndRepoEntryGuids(ImageSearchProperties imageBasedLocation, AsynchronousWaitDialog monitor)
        {
            string imageSearchPropertyGuid = imageBasedLocation.ScreenshotGuid;
            if (String.IsNullOrEmpty(imageSearchPropertyGuid) == false)
            {
                usedScreenshotGuids[imageSearchPropertyGuid] = imageSearchPropertyGuid;
                RepositoryEntry re = imageBasedLocation.RepositoryEntry;

                AddUsedRepoEntry(re, monitor);
            }
        }

        /// <summary>
        /// Marks the entry, then each parent folder in turn. It stops at null, on cancellation, or
        /// at the first id already present, because that entry's ancestors were added along with
        /// it. Example: an item in folder B inside folder A first adds the item, B, A and any
        /// folders above them. A sibling item later adds only itself and then stops at B.
        /// </summary>
        private void AddUsedRepoEntry(RepositoryEntry repoEntry, AsynchronousWaitDialog monitor)
        {
            if (!monitor.CancellationToken.IsCancellationRequested && repoEntry != null && !usedRepoEntries.ContainsKey(repoEntry.Id))
            {
                usedRepoEntries[repoEntry.Id] = repoEntry;
                AddUsedRepoEntry(repoEntry.ParentFolder, monitor);
            }
        }

        /// <summary>
        /// Visits every entry once. Image guids missing from usedScreenshotGuids are grouped by
        /// entry, and entries whose id is missing from usedRepoEntries are listed as unused. One
        /// entry can appear in both results.
        /// </summary>
        private void GetUnusedScreenshotsAndRepoEntries(out Dictionary<RepositoryEntry, List<string>> unusedScreenShots, out List<RepositoryEntry> unusedRepoEntries)
        {
            unusedRepoEntries = new List<RepositoryEntry>();
            unusedScreenShots = new Dictionary<RepositoryEntry, List<string>>();

            foreach (var entry in repoToClean.AllEntries)
            {
                if (entry.Images != null)
                {
                    foreach (var img in entry.Images.Values)
                    {
                        if (!usedScreenshotGuids.ContainsKey(img.Guid))
                        {
                            List<string> unusedShotsForThisEntry;

                            unusedScreenShots.TryGetValue(entry, out unusedShotsForThisEntry);
                            if (unusedShotsForThisEntry == null)
                            {
                                unusedShotsForThisEntry = new List<string>();
                                unusedScreenShots[entry] = unusedShotsForThisEntry;
                            }

                            unusedShotsForThisEntry.Add(img.Guid);
                        }
                    }
                }

                if (!usedRepoEntries.ContainsKey(entry.Id))
                {
                    unusedRepoEntries.Add(entry);
                }
            }
        }

        /// <summary>
        /// Unused entries are flagged removable together with all their descendants, and their
        /// ancestors are added as not removable. Used entries that only have unused screenshots are
        /// added as not removable, unless they are already present. Because the indexer overwrites
        /// and AddParentEntries never downgrades a flag, an unused entry ends up removable whatever
        /// the processing order.
        /// </summary>
        private bool ShowResultsToUserAndRemove()
        {
            List<RepositoryEntry> unusedRepoEntries = new List<RepositoryEntry>();
            Dictionary<RepositoryEntry, List<string>> unusedScreenShots = new Dictionary<RepositoryEntry, List<string>>();

            GetUnusedScreenshotsAndRepoEntries(out unusedScreenShots, out unusedRepoEntries);

            Dictionary<RepositoryEntry, bool> visibleEntries = new Dictionary<RepositoryEntry, bool>();

            foreach (var entryToRemove in unusedRepoEntries)
            {
                // Entries without a parent folder are never offered for removal.
                if (entryToRemove.ParentFolder != null)
                {
                    visibleEntries[entryToRemove] = REMOVABLE;
                    if (entryToRemove is RepositoryFolder)
                    {
                        AddVisibleChildEntries(entryToRemove as RepositoryFolder, visibleEntries);
                    }
                    AddParentEntries(visibleEntries, entryToRemove);
                }
            }

            List<string> guids = new List<string>();
            foreach (var unusedEntry in unusedScreenShots)
            {
                // Every unused screenshot guid is passed on, even one belonging to an entry that
                // is not shown.
                guids.AddRange(unusedEntry.Value);
                if (unusedEntry.Key.ParentFolder != null && !visibleEntries.ContainsKey(unusedEntry.Key))
                {
                    visibleEntries[unusedEntry.Key] = NOT_REMOVABLE; // screenshot only, repoentry is still used
                    AddParentEntries(visibleEntries, unusedEntry.Key);
                }
            }

            return ShowResultsAndClean(visibleEntries, guids);
        }

        /// <summary>
        /// Walks upward from the entry's parent and stops before the repository's root folder or at
        /// null. Existing flags are kept.
        /// </summary>
        private void AddParentEntries(Dictionary<RepositoryEntry, bool> visibleEntries, RepositoryEntry entry)
        {
            for (
                RepositoryFolder parent = entry.ParentFolder;
                parent != null && parent != repoToClean.RootFolder;
                parent = parent.ParentFolder)
            {
                if (!visibleEntries.ContainsKey(parent))
                {
                    visibleEntries[parent] = NOT_REMOVABLE;
                }
            }
        }

    }
}
