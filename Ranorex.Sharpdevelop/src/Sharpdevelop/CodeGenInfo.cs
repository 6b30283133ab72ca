using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs;

namespace Ranorex.Sharpdevelop
{

    /// <summary>
    /// Abstract base class for RepositoryCodeGenInfo and RecorderCodeGenInfo.
    /// </summary>

    public abstract class CodeGenInfo : IEquatable<CodeGenInfo>, IDisposable
    {
        protected List<CodeFileInfo> codeItems;
        readonly FileProjectItem primaryFpi;
        private readonly string primaryFileName;
        private readonly IProject project;
        protected GuidHash? primaryChangeStateHash;
        RanorexException error;
        /// <summary>
        /// The file change hash of the primary file, e.g. .rxrep, .rec as gathered of the FileProjectItem.
        /// </summary>
        ///<remarks>
        ///If a file exists but the file hash is not found, the file hash must be computed
        /// </remarks>
        abstract internal GuidHash? PrimaryChangeStateHash {get;}

        abstract internal bool IsRepositoryOwner { get; }
        abstract internal bool IsDirty { get; }

        protected readonly CodeGenTracker codeGenTracker = CodeGenTracker.Instance;
        #region Constructors
        protected CodeGenInfo(FileProjectItem primaryFpi, bool versionCheckRequired)
        {
            if (primaryFpi == null)
                throw new ArgumentNullException("primaryFpi");

            // DO not move this down. This needs to be the first thing that we do here, because the cancellation token will get overwritten.
            CancelToken = CodeGenUtil.CodeGenCancelToken;

            FpiIdGuid = primaryFpi.IdGuid;
            this.primaryFpi = primaryFpi;
            primaryFileName = primaryFpi.FileName;
            project = primaryFpi.Project;
            VersionCheckRequired = versionCheckRequired;
        }

        #endregion Constructors

        #region Public Properties
        /// <summary/>
        /// <remarks>
        /// Setting a non-null value also sets <see cref="CancelToken"/>.<see cref="CancellationToken.Cancelled"/>
        /// to true, which causes code gen processing to stop.
        /// </remarks>
        public RanorexException Error
        {
            get { return error; }
            set
            {
                CancelToken.Cancelled = value != null;
                error = value;
            }
        }
        #endregion Public Properties
        #region Internal Properties
        internal string FpiIdGuid { get; private set;}//the recording (rec or filter) fpi; stored as just a string for serialization ease.
        internal  bool VersionCheckRequired { get; private set; }
        internal CancellationToken CancelToken { get; set; }
        internal RepositoryCodeGenInfo ReferencedRepoInfo { get; set; }
        internal IEnumerable<CodeFileInfo> CodeItems
        {
            get { foreach (var item in codeItems)
                    yield return item; }
        }

        internal CodeGenLanguage Language { get { return CodeGenUtil.MapLanguageToCodeGenLanguage(Project.Language); } }
        internal string PrimaryFileName { get { return PrimaryFpi.FileName; } }
        internal FileProjectItem PrimaryFpi { get { return primaryFpi;}}
        internal IProject Project { get { return PrimaryFpi.Project; } }

        internal virtual bool IsValid
        {
            get
            {                                                                  //obsolete fpi object (project is no longer valid either)

                var fpi = ProjectService.FindFileByID(primaryFpi.IdGuid);
                if (!File.Exists(PrimaryFileName) || !FileUtility.IsEqualFileName(primaryFpi.FileName, primaryFileName) || fpi == null)
                    return false;

                if (fpi.Project.IdGuid != primaryFpi.Project.IdGuid)
                {
                    FileErrorTask.AddFileError(primaryFpi.FileName, "Code update error: '{0}'. The project item for this file is invalid.");
                    return false;
                }

                if (FileService.IsOpened(PrimaryFileName))
                {
                    var isValid = true;
                    WorkbenchSingleton.SafeThreadCall(() =>
                        {
                            var viewContent = CodeGenUtil.GetOpenViewContentWithRepository(fpi);
                            isValid = viewContent == null || viewContent.IsLoaded;
                        });
                    return isValid;
                }
                return true;
            }
        }
        #endregion Internal Properties

        #region IEquatable

        private UpdateRequiredResult? PrimaryUpdateRequiredResult { get; set; }
        public override bool Equals(object obj)
        {
            var ci = obj as CodeGenInfo;
            return ci != null && Equals(ci);
        }

        public override int GetHashCode()
        {
            return FpiIdGuid.GetHashCode(); //We don't expect a CodeGenInfo to be included in another project. if we do, we break things.
        }

        public bool Equals(CodeGenInfo other)
        {
            return FpiIdGuid == other.FpiIdGuid && Project.IdGuid == other.Project.IdGuid;
        }
        #endregion IEquatable

        #region Methods for Update requirements

        /// <returns>YesFullCode if relevant primary file was changed since codegen last ran.
        /// YesUserCode if only a partial class for user code is missing. 
        /// No if no update is required..
        /// </returns>
        internal UpdateRequiredResult IsCodeUpdateRequired()
        {
            PrimaryUpdateRequiredResult = PrimaryUpdateRequiredResult ?? 
                codeGenTracker.IsUpdateRequiredForFileProjectItem(PrimaryFpi, PrimaryChangeStateHash, VersionCheckRequired);
            return PrimaryUpdateRequiredResult.Value;
        }

        /// <summary>
        /// Updates the code-change hash of the repo/recording if the rxrep / traing file contains code-generating changes.
        /// </summary>
        internal virtual void UpdateFileChangeInfo()
        {
            codeGenTracker.UpdatePrimaryFileChangeInfo(this);
        }
        
        internal void UpdatePrimaryFile()
        {
            /* If the primary file is dirty, we need to save it. 
             * The primary file includes:
             *  - Repo (including repo class) 
             *  - Recorded Item 
             *  - Filter 
             *  - Variable Collection 
             *  - Test Suit - Test cases 
             *  - Test suits with children
          */
            if (codeGenTracker.IsPrimaryFileDirty(PrimaryFpi, PrimaryChangeStateHash, IsRepositoryOwner) || IsDirty)
            {
                if (!FileService.IsOpened(PrimaryFileName))
                {
                    SavePrimaryFile();
                }
                else
                {
                    WorkbenchSingleton.SafeThreadCall( ()=>
                        {
                            var file = FileService.GetOpenedFile(PrimaryFileName);
                            if (file != null)
                            {
                                foreach (var viewContentWithRepository in file.RegisteredViewContents.OfType<AbstractViewContentWithRepository>())
                                {
                                    if (!viewContentWithRepository.IsDirty)
                                        viewContentWithRepository.UpdateIsDirty();
                                }
                            }
                            else
                            {
                                SavePrimaryFile();
                            }
                        });
                }
            }
        }

        internal virtual void UpdateCodeFileProjectItems()
        {
            try
            {
                if (IsRepositoryOwner)
                {
                    RepositoryUtil.ResolveImageStoreFile(null, primaryFpi);
                }
                
                foreach (var ci in CodeItems)
                {
                    if (File.Exists(ci.FileName) && ci.FileProjectItem == null)
                    {
                        //this can happen when a template is retargeted. since we're not retargeting the template itself, but it's base class, we need to reattach the fpi that holds the new filename.

                        var existingCodeItem = ProjectUtil.GetFileProjectItemForMetadata(Project, PrimaryFileName, ci.MetadataTagName);

                        if (existingCodeItem == null)
                            ProjectUtil.AddFileItemToProjectBrowser(Project, ci.FileName, PrimaryFileName, ci.MetadataTagName);
                    }
                    else if (!File.Exists(ci.FileName) && ci.FileProjectItem == null)
                    {//if the file does not exist, then check if we have an fpi with the required association.

                        //this can happen when a template is retargeted. since we're not retargeting the template itself, but it's base class, we need to reattach the fpi that holds the new filename.

                        var existingCodeItem = ProjectUtil.GetFileProjectItemForMetadata(Project, PrimaryFileName, ci.MetadataTagName);

                        //Here, we need to handle the same case as above, but just the other way around. If the templates has just been retargeted,
                        //the file will not exist, because the Template has not been saved yet. Therefore, we need to rename the wrong file to the correct filename.
                        //We need to check here as well in GenerateCode in the Repository, and rename the Generated code file if that file name is wrong as well.

                        if (existingCodeItem != null && FileUtility.IsBaseDirectory(Path.GetDirectoryName(ci.FileName), existingCodeItem.FileName))
                        {
                            WorkbenchSingleton.SafeThreadCall( () =>
                            {
                                if (!FileService.RenameFile(existingCodeItem.FileName, ci.FileName, false))
                                    throw new RanorexException(String.Format("Failed to Update code file : \"{0}\"", existingCodeItem.FileName));
                            }
                                );
                        }
                    }
                    else if (ProjectUtil.UpdateFileDependencyInfo(primaryFpi, ci.FileProjectItem, ci.MetadataTagName))
                    {
                        ProjectUtil.RefreshProjectBrowserFileNode(ci.FileName);
                        ProjectUtil.QueueProjectForSave(Project);
                    }
                }
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }



        internal UpdateRequiredResult IsCodeUpdateRequired(CodeFileInfo ci)
        {
            if (string.IsNullOrWhiteSpace(ci.Code))
                return UpdateRequiredResult.No;

            //If the code has been loaded but not changed in-memory (e.g. by the user formatting the code file,
            //we can skip the hash comparison. It would basically do the same.
            if (ci.RawHashBeforeEdit.HasValue)
            {
                if (ci.CodeHash == ci.RawHashBeforeEdit.Value)
                    return UpdateRequiredResult.No;
            }

            if (ci.CodeHashUpdateResult == UpdateRequiredResult.CodeHashCheckRequired)
            {//only if the primary file has changed, we have to check if any code belonging to this CodeGenInfo needs to be updated.

                return ci.CodeHashUpdateResult = codeGenTracker.IsUpdateRequiredForCodeHash(this, ci, GuidHash.FromLongs(ci.CodeHash));
            }

            return ci.CodeHashUpdateResult;
        }

        #endregion Methods for Update requirements
        #region Other helper
        protected void UpDateRepoItemNames(ElementRepository repo)
        {
            RepositoryCodeDomUtil.UpdateChangedEntryNames(repo, PrimaryFpi, RepositoryCodeFullFileName);
        }

        /// <summary>
        /// Update the name of the generated class associated with the given repository
        /// </summary>
        /// <param name="repository">repo which contains the new class name in ElementRepository.GeneratedCodeClassName</param>
        /// <returns>True if the operation was successful, false otherwise.</returns>
        protected bool UpdateRepoClassName(ElementRepository repository)
        {
            var codeClass = CodeGenUtil.GetRepositoryCodeClass(RepositoryCodeFullFileName);
            if (codeClass != null && repository.GeneratedCodeClassName != codeClass.Name)
            {
                var progressMonitor = AsynchronousWaitDialog.ShowWaitDialog("Updating Class Name");
                using (progressMonitor)
                {
                    UpdateClassName(codeClass, repository.GeneratedCodeClassName, progressMonitor);
                    if (progressMonitor.CancellationToken.IsCancellationRequested)
                    {
                        // restore current class name
                        repository.GeneratedCodeClassName = codeClass.Name;
                        return false;
                    }
                }
            }
            return true;
        }

        protected void UpdateClassName(IClass codeClass, string newClassName, IProgressMonitor progressMonitor)
        {
            if (!progressMonitor.CancellationToken.IsCancellationRequested)
            {
                progressMonitor.TaskName = "Updating Class References";

                if (WorkbenchSingleton.InvokeRequired)
                {
                    WorkbenchSingleton.SafeThreadCall(
                        () => FindReferencesAndRenameHelper.RenameClass(codeClass, newClassName, false));
                }
                else
                {
                    FindReferencesAndRenameHelper.RenameClass(codeClass, newClassName, false);
                }
                progressMonitor.Progress = 1;
            }
        }
        internal abstract string RepositoryCodeFullFileName { get;}
        internal abstract void SavePrimaryFile();
        #endregion Other helper
        public abstract void Dispose();
    }
}
