using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Libs.Domain;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Util Class for manipulation and easy work with FileProjectItems
    /// </summary>
    public static class FpiUtil
    {
        #region Basic Methods

        /// <summary>
        /// Searches for the first item with given predicate.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <param name="fpiList">FPI list.</param>
        /// <param name="predicate">Predicate.</param>
        /// <returns></returns>
        public static T FindFpi<T>(List<T> fpiList, Predicate<T> predicate) where T : class
        {
            try
            {
                return fpiList.Find(predicate);
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }

            return null;
        }

        /// <summary>
        /// Searches for all items with given predicate.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <param name="fpiList">FPI list.</param>
        /// <param name="predicate">Predicate.</param>
        /// <returns></returns>
        public static List<T> FindAllFpis<T>(List<T> fpiList, Predicate<T> predicate)
        {
            try
            {
                return fpiList.FindAll(predicate);
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }

            return null;
        }

        /// <summary>
        /// Searches for all items with a given predicate.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <param name="fpiList">FPI list.</param>
        /// <param name="fpiCheck">FPI check.</param>
        /// <param name="project">Project.</param>
        /// <returns></returns>
        public static List<T> FindAllFpis<T>(List<T> fpiList, Func<T, bool> fpiCheck, IProject project) where T : IProjectProperty
        {
            if (project == null) return null;

            var predicate = new Predicate<T>((fpi) =>
                                      fpiCheck(fpi)
                                      && fpi.Project != null
                                      && fpi.Project.IdGuid == project.IdGuid);

            return FindAllFpis(fpiList, predicate);
        }

        #endregion

        #region Recording FPIs

        /// <summary>
        /// Returns true if the source item is a recording FPI.
        /// </summary>
        /// <param name="piCopyArgs">PI copy args.</param>
        /// <returns></returns>
        public static bool IsSourceRecFpi(ProjectItemCopyEventArgs piCopyArgs)
        {
            return IsSourceFpi(piCopyArgs, IsRecFpi);
        }

        /// <summary>
        /// Returns true if the target item is a recording FPI.
        /// </summary>
        /// <param name="piCopyArgs">PI copy args.</param>
        /// <returns></returns>
        public static bool IsTargetRecFpi(ProjectItemCopyEventArgs piCopyArgs)
        {
            return IsTargetFpi(piCopyArgs, IsRecFpi);
        }

        /// <summary>
        /// Returns true if the source item is a repository FPI.
        /// </summary>
        /// <param name="piCopyArgs">PI copy args.</param>
        /// <returns></returns>
        public static bool IsSourceRepoFpi(ProjectItemCopyEventArgs piCopyArgs)
        {
            return IsSourceFpi(piCopyArgs, IsRepoFpi);
        }

        /// <summary>
        /// Returns true if the target item is a repository FPI.
        /// </summary>
        /// <param name="piCopyArgs">PI copy args.</param>
        /// <returns></returns>
        public static bool IsTargetRepoFpi(ProjectItemCopyEventArgs piCopyArgs)
        {
            return IsTargetFpi(piCopyArgs, IsRepoFpi);
        }

        /// <summary>
        /// Returns true if the project item is a recording FPI.
        /// </summary>
        /// <param name="pi">Project item.</param>
        /// <returns></returns>
        public static bool IsRecFpi(this ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;

            return fpi != null && fpi.IsRecording;
        }

        /// <summary>
        /// Returns true if the project item is a recorder or repository code FPI.
        /// </summary>
        /// <param name="pi">Project item.</param>
        /// <returns></returns>
        public static bool IsRecCodeOrRepCodeFpi(this ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;

            return fpi != null && (IsRecCodeFpi(fpi) || IsRepoCodeFpi(fpi));
        }

        /// <summary>
        /// Returns true if the project item is a repository FPI.
        /// </summary>
        /// <param name="pi">Project item.</param>
        /// <returns></returns>
        public static bool IsRepoFpi(this ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;

            return fpi != null && fpi.IsRepository;
        }

        /// <summary>
        /// Returns true if the project item is a recorder code FPI.
        /// </summary>
        /// <param name="pi">Project item.</param>
        /// <returns></returns>
        public static bool IsRecCodeFpi(ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;

            return fpi != null
                   && fpi.ItemType == ItemType.Compile
                   && fpi.HasMetadata("RecorderCode");
        }

        /// <summary>
        /// Returns true if the project item is a repository code FPI.
        /// </summary>
        /// <param name="pi">Project item.</param>
        /// <returns></returns>
        public static bool IsRepoCodeFpi(ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;

            return fpi != null
                   && fpi.ItemType == ItemType.Compile
                   && fpi.HasMetadata("RepositoryCode");
        }

        /// <summary>
        /// Returns true if the project item is a recorder or repository FPI.
        /// </summary>
        /// <param name="projectItem">Project item.</param>
        /// <returns></returns>
        public static bool IsRecOrRepoFpi(this ProjectItem projectItem)
        {
            var fileProjectItem = projectItem as FileProjectItem;
            return IsRecFpi(fileProjectItem) || IsRepoFpi(fileProjectItem);
        }

        #endregion Recording FPIs

        #region Other FPI Checks

        /// <summary>
        /// Returns a FileProjectItem that is a repository and has the provided ID.
        /// </summary>
        /// <param name="p">Project.</param>
        /// <param name="repoId">Repository ID.</param>
        /// <returns></returns>
        public static FileProjectItem FindRepoFpiByRepoId(this IProject p, string repoId)
        {
            return repoId != null
                ? FindFpi(p.Items.ToList(), (pItem) => IsRepoFpi(pItem)
                                                       && RepositoryUtil.GetRepoId(pItem as FileProjectItem) == repoId) as FileProjectItem
                : null;
        }

        /// <summary>
        /// Returns a FileProjectItem that is a repository and has the provided root ID.
        /// </summary>
        /// <param name="p">Project.</param>
        /// <param name="repoRootId">Repository root ID.</param>
        /// <returns></returns>
        public static FileProjectItem FindRepoFpiByRepoRootId(this IProject p, string repoRootId)
        {
            return repoRootId != null
                ? FindFpi(p.Items.ToList(), (pItem) => IsRepoFpi(pItem)
                                             && RepositoryUtil.GetRepoRootId(pItem as FileProjectItem) == repoRootId) as FileProjectItem
                : null;
        }

        /// <summary>
        /// Finds the repository file with the given ID.
        /// </summary>
        /// <param name="idGuid">IdGuid.</param>
        /// <returns></returns>
        public static List<FileProjectItem> FindAllRepoFpisByID(string idGuid)
        {
            var repoFpis = new List<FileProjectItem>();
            if (ProjectService.OpenSolution != null)
            {
                foreach (var proj in ProjectService.OpenSolution.Projects)
                {
                    repoFpis.AddRange(FindAllFpis(proj.Items.ToList(),
                        (pItem) => IsRepoFpi(pItem)
                                   && pItem.IdGuid == idGuid).Cast<FileProjectItem>());
                }
            }

            return repoFpis;
        }

        /// <summary>
        /// Find fileProjectIthems with given path
        /// </summary>
        /// <param name="fileName">Filename of FileProjectItem</param>
        /// <returns>
        /// List of all FPI in the project with fileName
        /// </returns>
        public static List<FileProjectItem> FindAllFileProjectItems(string fileName)
        {
            var fpis = new List<FileProjectItem>();
            if (ProjectService.OpenSolution != null && !string.IsNullOrEmpty(fileName))
            {
                foreach (var proj in ProjectService.OpenSolution.Projects)
                {
                    var searchResult = proj.FindFile(fileName);
                    if (searchResult != null)
                    {
                        fpis.Add(searchResult);
                    }
                }
            }
            return fpis;
        }

        /// <summary>
        /// Finds all linked repository items for the given repository ID.
        /// </summary>
        /// <param name="targetRepoGuid">Target Repo Guid.</param>
        /// <returns></returns>
        public static List<FileProjectItem> FindAllLinkedRepositoryItems(string targetRepoGuid)
        {
            var fpis = new List<FileProjectItem>();
            if (ProjectService.OpenSolution != null && !string.IsNullOrEmpty(targetRepoGuid))
            {
                foreach (var proj in ProjectService.OpenSolution.Projects)
                {
                    foreach (var item in proj.Items)
                    {
                        var repoItem = item as FileProjectItem;
                        if ((repoItem != null)
                            && repoItem.IsRepository
                            && repoItem.IsLink
                            && RepositoryUtil.GetRepoId(repoItem) == targetRepoGuid)
                        {
                            fpis.Add(repoItem);
                        }
                    }
                }
            }
            return fpis;
        }

        /// <summary>
        /// Returns true if the project item is a user code FPI.
        /// </summary>
        /// <param name="pi">Project item.</param>
        /// <returns></returns>
        internal static bool IsRecUserCodeFpi(this ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;

            return fpi != null
                   && fpi.ItemType == ItemType.Compile
                   && (fpi.HasMetadata("UserCode") || (System.IO.Path.GetFileNameWithoutExtension(fpi.FileName)
                                                                   .EndsWith(".usercode", StringComparison.InvariantCultureIgnoreCase)));
        }

        #endregion

        #region FPI Listings

        internal static List<FileProjectItem> FindAllNonPrimaryCodeFiles()
        {
            return FindAllFpis(IsNonPrimaryCodeFile);
        }

        internal static List<FileProjectItem> FindAllPrimaryCodeFiles()
        {
            return FindAllFpis(IsRecCodeOrRepCodeFpi);
        }

        internal static List<FileProjectItem> FindAllRecFpis()
        {
            return FindAllFpis(IsRecFpi);
        }

        internal static List<FileProjectItem> FindAllRecFpis(IProject project)
        {
            return FindAllFpis(project, IsRecFpi);
        }

        internal static List<FileProjectItem> FindAllUnBoundRecFpis(this IProject project)
        {
            return FindAllFpis(project, IsUnBoundRecFpi);
        }

        internal static List<FileProjectItem> FindAllUnBoundRecFpis()
        {
            return FindAllFpis(IsUnBoundRecFpi);
        }

        internal static List<FileProjectItem> FindAllRepoFpis()
        {
            return FindAllFpis(IsRepoFpi);
        }

        internal static List<FileProjectItem> FindAllRepoCodeFpis()
        {
            return FindAllFpis(IsRepoCodeFpi);
        }

        internal static List<FileProjectItem> FindAllRepoFpis(this IProject project)
        {
            return FindAllFpis(project, IsRepoFpi);
        }

        internal static List<FileProjectItem> FindAllDependentRecFpis(FileProjectItem repoFpi)
        {
            if (repoFpi != null)
            {
                var recFpisResult = new List<FileProjectItem>();

                // search all dependent rec fpis within the project
                foreach (var item in repoFpi.Project.Items)
                {
                    var recFpi = item as FileProjectItem;
                    if (recFpi != null && recFpi.IsRecording
                        && !String.IsNullOrEmpty(recFpi.DependentUponID))
                    {
                        if (recFpi.DependentUponID.Equals(repoFpi.IdGuid,StringComparison.OrdinalIgnoreCase))
                        {
                            recFpisResult.Add(recFpi);
                        }
                        else
                        {
                            // broken or uninitialized dependet rec fpi found
                            // try to Resolve repository and check again
                            if (repoFpi.Project.FindFileByID(recFpi.DependentUponID) == null
                                && RepositoryReferenceResolver.Instance.TryResolve(recFpi, false) == ResolveResult.OK
                                && recFpi.DependentUponID.Equals(repoFpi.IdGuid,StringComparison.OrdinalIgnoreCase))
                            {
                                recFpisResult.Add(recFpi);
                            }
                        }
                    }
                }
                return recFpisResult;
            }
            return new List<FileProjectItem>();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Determines whether the specified depended Recorder File ProjectItem is an ImageStore file
        /// inside an .ImageStore folder.
        /// </summary>
        /// <param name="depFpi">The dependent FileProjectItem.</param>
        internal static bool IsImageStoreFile(FileProjectItem depFpi)
        {
            return depFpi.HasMetadata("imageblob") ||
                    System.IO.Path.GetExtension(depFpi.FileName).Equals(
                        "." + FileExtensions.ImageBlobExtension,
                        StringComparison.OrdinalIgnoreCase);
        }

        #endregion Helpers

        #region Private Methods

        private static bool IsSourceFpi(ProjectItemCopyEventArgs piCopyArgs, Func<FileProjectItem, bool> fpiCheck)
        {
            return piCopyArgs != null && fpiCheck(piCopyArgs.SourceItem as FileProjectItem);
        }

        private static bool IsTargetFpi(ProjectItemCopyEventArgs piCopyArgs, Func<FileProjectItem, bool> fpiCheck)
        {
            return piCopyArgs != null && fpiCheck(piCopyArgs.TargetItem as FileProjectItem);
        }

        private static bool IsUnBoundRecFpi(ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;

            return fpi != null && fpi.IsRecording && String.IsNullOrEmpty(fpi.DependentUponID);
        }

        private static bool IsNonPrimaryCodeFile(ProjectItem pi)
        {
            var fpi = pi as FileProjectItem;
            return fpi != null
                   && fpi.ItemType == ItemType.Compile
                   && !IsRecCodeFpi(pi) && !IsRepoCodeFpi(pi);
        }

        private static List<FileProjectItem> FindAllFpis(Func<ProjectItem, bool> fpiCheck)
        {
            var allFpis = new List<FileProjectItem>();
            if (ProjectService.OpenSolution != null)
            {
                foreach (var project in ProjectService.OpenSolution.Projects)
                {
                    allFpis.AddRange(FindAllFpis(project, fpiCheck));
                }
            }
            return allFpis;
        }

        private static List<FileProjectItem> FindAllFpis(IProject project, Func<ProjectItem, bool> fpiCheck)
        {
            var fpiList = new List<FileProjectItem>();
            if (project != null)
            {
                foreach (var item in project.Items)
                {
                    if (item is FileProjectItem && fpiCheck(item))
                    {
                        fpiList.Add(item as FileProjectItem);
                    }
                }
            }
            return fpiList;
        }

        #endregion
    }
}
