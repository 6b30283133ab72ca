/*
 * Generates and tracks the code files for one recording. Initalize must run first: it enters the
 * user-code cache context, fixes the recording's repository reference and namespace, and registers
 * up to three code files: embedded repository code, recording code and user code. Each file has an
 * init callback that fills its code later. It then stores RecordTableClone, which the hash,
 * validity and dirty members read. While the recording code is being generated, image search
 * property renames are collected. Those renames are then applied as reference renames in the user
 * code file. Dispose releases the cache context under the same lock its getter and Initalize use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Ranorex.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.Core;


namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Description of RecorderCodeGenInfo.
	/// </summary>
	public class RecorderCodeGenInfo : CodeGenInfo, IDisposable
	{
		/// <summary>
		/// Captured hash of the record table. Initalize sets it only when it reuses the table and
		/// none of its fix-ups changed anything; otherwise it stays null and PrimaryChangeStateHash
		/// passes null into the full hash computation.
		/// </summary>
		private uint? recordTableChangeStateHash;
		private string repositoryCodeFileFullPath;
		/// <summary>
		/// The table passed to Initalize. SavePrimaryFile writes this one rather than the clone,
		/// and the image property handler compares owners against it.
		/// </summary>
		private RecordTable recordTable;
		private UserCodeCacheContext userCodeCacheContext;

		/// <summary>
		/// The selected indices are kept for InitializeRecordingCode, which passes them to
		/// CreateCodeWithClass.
		/// </summary>
		internal RecorderCodeGenInfo(FileProjectItem fpi, IList<int> selectedIndices, bool versionCheckRequired)
			: base(fpi, versionCheckRequired)
		{
			SelectedIndices = selectedIndices;
		}

		public CodeFileInfo RecordingCodeFileInfo
		{
			get;
			private set;
		}

		/// <summary>
		/// Computed lazily and cached; stays null while no clone exists. The repository part is the
		/// low hash of the referenced repository info when that info is initialized, else computed
		/// from the clone's own repository. InitializeRecordingCode clears the cache after property
		/// renames so the next read recomputes.
		/// </summary>
		internal override GuidHash? PrimaryChangeStateHash
		{
			get
			{
				if (!primaryChangeStateHash.HasValue && RecordTableClone != null)
				{
					long primaryHash;
					if(ReferencedRepoInfo != null && ReferencedRepoInfo.IsInitalized)
						primaryHash = ReferencedRepoInfo.PrimaryChangeStateHash.Value.ToLowHash();
					else
					 	primaryHash = RecordTableClone.Repository.ComputeChangeStateHash();
					
					primaryChangeStateHash = RecordTableClone.ComputeFullChangeStateHash((long?)recordTableChangeStateHash, primaryHash);
				}
				return primaryChangeStateHash;
			}
		}

		internal RecordTable RecordTableClone
		{
			get;
			private set;
		}

		internal override string RepositoryCodeFullFileName
		{
			get
			{
				return repositoryCodeFileFullPath;
			}
		}

		/// <summary>
		/// Only a recording with an embedded repository owns it; a referenced repository belongs to
		/// its own info.
		/// </summary>
		internal override bool IsRepositoryOwner
		{
			get
			{
				return IsRepositoryEmbedded;
			}
		}

		/// <summary>
		/// Beyond the base checks, a referenced repository must itself be valid and the primary
		/// item must be dependent upon that repository's item; the record table is then checked
		/// without showing the task pad or throwing.
		/// </summary>
		internal override bool IsValid
		{
			get
			{
				var result = base.IsValid;
				
				if(result)
				{
					result = (IsRepositoryEmbedded || ReferencedRepoInfo == null ||
						(ReferencedRepoInfo.IsValid && PrimaryFpi.DependentUponID == ReferencedRepoInfo.PrimaryFpi.IdGuid)) &&
						ValidateRecordTable(false, false);
				}
					
				
				return result;
			}
		}

		/// <summary>
		/// Unsaved changes in an embedded repository count as changes to the recording.
		/// RecordTableClone is dereferenced without a null check, so this needs Initalize to have
		/// run.
		/// </summary>
		internal override bool IsDirty
		{
			get
			{
				var result = RecordTableClone.IsDirty;
				if(!result && IsRepositoryEmbedded && RecordTableClone.Repository.IsDirty)
					result = true;
					
				return result;
			}	
		}

		private UserCodeCacheContext UserCodeCacheContext
		{
			get
			{
				lock (this)
				{
					return userCodeCacheContext;
				}
			}
		}
		
		private IList<int> SelectedIndices
		{
			get;
		}
		
		/// <summary>
		/// Before initialization this falls back to the project item: an item with no DependentUpon
		/// ID is treated as having an embedded repository.
		/// </summary>
		private bool IsRepositoryEmbedded
		{
			get
			{
				return RecordTableClone != null && RecordTableClone.IsRepositoryEmbedded ||
					(RecordTableClone == null && string.IsNullOrEmpty(PrimaryFpi.DependentUponID));
			}
		}

		private CodeFileInfo UserCodeFileInfo
		{
			get;
			set;
		}

		#region IDisposable
		private readonly bool disposed;

		/// <summary>
		/// Releases the cache context entered in Initalize, when entering it succeeded.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				if (!disposed && userCodeCacheContext != null)
					userCodeCacheContext.Dispose();
			}
		}
		#endregion

		internal override void SavePrimaryFile()
		{
			var xmlDoc = recordTable.ToXmlDoc();
			FileService.SafeFileSave(PrimaryFileName, xmlDoc, false);
		}

		/// <summary>
		/// cloneNeeded decides whether RecordTableClone is a copy bound to repositoryClone or the
		/// passed table itself rebound to it. Every step below that alters the table clears
		/// updateChangeStateHash, so the captured hash is adopted only when nothing changed.
		/// </summary>
		internal void Initalize(RecordTable recordTable, ElementRepository repositoryClone, bool cloneNeeded)
		{
			// A failure here is only logged; the context stays null, and ValidateRecordTable then
			// reports the recording invalid.
			try
			{
				lock (this)
				{
					userCodeCacheContext = UserCodeCacheContext.Enter(PrimaryFpi);
				}
			}
			catch (Exception ex)
			{
				LoggingService.Error(ex);
			}

			this.recordTable = recordTable;
			RecorderUtil.SetRecordTableId(PrimaryFpi, recordTable.Id.ToString());

			var updateChangeStateHash = true;

			// A referenced repository whose file name differs from the clone's is refused if the
			// recording is open in a view. Otherwise the clone replaces it when the Ids differ, or
			// only its file name is updated when they match.
			if (!recordTable.IsRepositoryEmbedded && recordTable.Repository.FileName != repositoryClone.FileName)
			{
				if (RecorderUtil.GetOpenedRecordingViewContent(recordTable.FileName) != null)
					throw new RanorexException("Failed to initialize code generation. The repository reference for " +
						recordTable.FileName + " is invalid.");

				if (recordTable.Repository.Id != repositoryClone.Id)
				{
					recordTable.Repository = repositoryClone;
				}
				else
				{
					recordTable.Repository.FileName = repositoryClone.FileName;
				}
				
				updateChangeStateHash = false;
			}

			var generatedCodeNamespace = CodeGenUtil.GetRelativeNamespaceFromFilename(Project, PrimaryFileName);
			if (generatedCodeNamespace != recordTable.GeneratedCodeNamespace)
			{
				recordTable.GeneratedCodeNamespace = generatedCodeNamespace;
				updateChangeStateHash = false;
			}

			// Capacity three matches the most code files added below.
			codeItems = new List<CodeFileInfo>(3);
			
			// Both repository objects get the project directory as image base, since either one
			// can end up attached to RecordTableClone.
			repositoryClone.ImageResourceBaseDirectory = Project.Directory;
			recordTable.Repository.ImageResourceBaseDirectory = Project.Directory;
			
			var repoCodeFileName = RepositoryUtil.GetRepositoryCodeFileName(recordTable, Project);
			// Embedded repository code is placed beside the recording file, referenced repository
			// code beside the repository file.
			var repoFileName = recordTable.IsRepositoryEmbedded
				? PrimaryFileName
				: recordTable.Repository.FileName;
			repositoryCodeFileFullPath = CodeGenUtil.GetFullPathForCodeFile(Project, repoCodeFileName, repoFileName);
			
			// A repository code file is registered only for an embedded repository; a referenced
			// one is not given a repository code entry here.
			if (recordTable.IsRepositoryEmbedded)
			{
				codeItems.Add(new CodeFileInfo(repositoryCodeFileFullPath,
					Project, InitializeRepoCode, "RepositoryCode"));
			}
			
			// The recording code file is named after the table plus the project language's file
			// extension, then adjusted by FixCodeFileName.
			var recordingCodeFileName = recordTable.Name + CodeGenUtil.MapLanguageToFileExt(Project.Language);
			CodeGenUtil.FixCodeFileName(Project, ref recordingCodeFileName);

			
			var recordingCodeFileFullPath = CodeGenUtil.GetFullPathForCodeFile(PrimaryFpi.Project, recordingCodeFileName, PrimaryFpi.FileName);

			RecordingCodeFileInfo = new CodeFileInfo(recordingCodeFileFullPath, Project, InitializeRecordingCode, "RecorderCode");
			codeItems.Add(RecordingCodeFileInfo);
			
			var userCodeFilePath = RecorderUtil.GetOrCreateUserCodeFileName(recordTable, true);
			UserCodeFileInfo = new CodeFileInfo(userCodeFilePath, Project, InitializeUserCode, "UserCode");
			codeItems.Add(UserCodeFileInfo);
			
			// A cancelled class rename returns false, which keeps the captured hash from being
			// adopted.
			if (!UpdateRecordingClassName(recordTable))
				updateChangeStateHash = false;

			if (recordTable.IsRepositoryEmbedded && !UpdateRepoClassName(recordTable.Repository))
				updateChangeStateHash = false;
			
			if (recordTable.Repository.IsInternal && generatedCodeNamespace != recordTable.Repository.GeneratedCodeNamespace)
			{
				recordTable.Repository.GeneratedCodeNamespace = generatedCodeNamespace;
				updateChangeStateHash = false;
			}

			// Here a true result clears the flag, the opposite sense of the class-name updates
			// above.
			if(RecorderUtil.UpdateCodeGenConfig(PrimaryFileName, recordTable.GeneratedCodeClassName, recordTable, true))
				updateChangeStateHash = false;

			if (cloneNeeded)
			{
				RecordTableClone = (RecordTable)recordTable.Clone(repositoryClone);
			}
			else
			{
				RecordTableClone = recordTable;
				RecordTableClone.Repository = repositoryClone;

				// Only the shared-table path adopts the captured hash; a cloned table leaves it
				// null.
				if (updateChangeStateHash)
					recordTableChangeStateHash = (uint)recordTable.CapturedChangeStateHash;
			}
		}

		internal override void UpdateCodeFileProjectItems()
		{
			if (!IsRepositoryEmbedded)
			{
				//this might be a change of a recording (Repository View) or an executed recording
				//->remove the embedded repository code and the repo codebehind file
				//NOTE: embedded user code isn't affected, because we want to preserve customizations made to this user module
				foreach (FileProjectItem projectItem in ProjectService.FindDependentUponID(PrimaryFpi.IdGuid))
				{
					if (FpiUtil.IsRepoCodeFpi(projectItem) || FpiUtil.IsImageStoreFile(projectItem))
					{
						ProjectUtil.RemoveFileProjectItem(projectItem);
					}
				}
			}
			
			base.UpdateCodeFileProjectItems();
		}

		/// <summary>
		/// After the base update, any record table errors show the task pad and throw.
		/// </summary>
		internal override void UpdateFileChangeInfo()
		{
			base.UpdateFileChangeInfo();
			// check project state
			ValidateRecordTable(true, true);
		}

		/// <summary>
		/// Returns false without showing or throwing in these cases: the clone's file name differs
		/// from the primary file, a referenced repository file is not found in the projects, or
		/// there is no cache context. Only the table's own validation errors trigger the flags.
		/// With no clone the result is true.
		/// </summary>
		private bool ValidateRecordTable(bool throwError, bool showTaskPad)
		{
			var result = true;

			if (RecordTableClone != null)
			{
				if (RecordTableClone.FileName != PrimaryFileName ||
				    !IsRepositoryEmbedded && ProjectService.FindFile(RecordTableClone.Repository.FileName) == null ||
				    UserCodeCacheContext == null)
				{
					result = false;
				}
				else
				{
					var validationResult = RecordTableClone.ValidationResult;
					if (validationResult.HasErrors)
					{
						if (showTaskPad)
							ShowTaskPad();

						if (throwError && validationResult.HasErrors)
							throw new RanorexException("The recording '" + RecordTableClone.Name + "' has some invalid items.");
					}

					result = !validationResult.HasErrors;
				}
			}

			return result;
		}

		/// <summary>
		/// Binding requests and, for a non-clone table, image property rename events are subscribed
		/// only while the code is generated. The rename handler may be marshalled to the GUI
		/// thread, so renames are gathered under a private lock. The finally block detaches both
		/// handlers even when generation fails.
		/// </summary>
		private void InitializeRecordingCode(CodeFileInfo codeFileInfo)
		{
			object propNameChangesLock;
			Dictionary<string, string> propNameChanges;
			EventHandler<ImageSearchProperties.CodeGenPropertyNameChangedArgs> propNameChangedEventHandler = null;
			try
			{
				propNameChanges = new Dictionary<string, string>(StringComparer.Ordinal);
				propNameChangesLock = new object();

				RecordTableClone.BoundUserCodeRepositoryItemsRequested += OnBoundUserCodeRepositoryItemsRequested;

				// This tests recordTable, not the clone.
				if (!recordTable.IsClone)
				{
					propNameChangedEventHandler = (sender, e) =>
					{
						if (WorkbenchSingleton.InvokeRequired)
						{
							WorkbenchSingleton.SafeThreadCall(OnImageSearchPropNameChanged, propNameChangesLock,
								propNameChanges, sender, e);
						}
						else
						{
							OnImageSearchPropNameChanged(propNameChangesLock, propNameChanges, sender, e);
						}
					};
					ImageSearchProperties.CodeGenPropertyNameChanged += propNameChangedEventHandler;
				}

				codeFileInfo.InitCode(RecordTableClone.CreateCodeWithClass(Language, SelectedIndices, true, Project.RootNamespace));

				// Indentation is normalized only when an update is required.
				if (IsCodeUpdateRequired(codeFileInfo) != UpdateRequiredResult.No)
					codeFileInfo.Code = CodeGenUtil.UpdateIndent(codeFileInfo.Code);

				// The rename handler is detached before the renames below and nulled so the
				// finally block does not detach it twice.
				if (propNameChangedEventHandler != null)
				{
					ImageSearchProperties.CodeGenPropertyNameChanged -= propNameChangedEventHandler;
					propNameChangedEventHandler = null;
				}

				Dictionary<string, string> tmp;
				lock (propNameChangesLock)
				{
					tmp = new Dictionary<string, string>(propNameChanges, StringComparer.Ordinal);
				}

				// Any rename invalidates the cached hash and is pushed into the user code.
				if (tmp.Count > 0)
				{
					primaryChangeStateHash = null;
					RenameImageSearchProperties(codeFileInfo, tmp);
				}
			}
			catch (Exception ex)
			{
				throw new RanorexException("Failed to initialize recording code.", ex);
			}
			finally
			{
				RecordTableClone.BoundUserCodeRepositoryItemsRequested -= OnBoundUserCodeRepositoryItemsRequested;

				if (propNameChangedEventHandler != null)
					ImageSearchProperties.CodeGenPropertyNameChanged -= propNameChangedEventHandler;
			}
		}

		/// <summary>
		/// Records old-to-new names, skipping properties that had no old name. The owning table is
		/// found through a RecordItem or an ImageBasedLocation; any other owner leaves it null.
		/// When the owner is not recordTable, the new name is copied onto the property with the
		/// same Id in recordTable's items.
		/// </summary>
		private void OnImageSearchPropNameChanged(object propertyNameChangesLock,
			Dictionary<string, string> propertyNameChanges, object sender, ImageSearchProperties.CodeGenPropertyNameChangedArgs e)
		{
			var imgSearchProps = (ImageSearchProperties)sender;

			if (!String.IsNullOrEmpty(e.OldName))
			{
				lock (propertyNameChangesLock)
				{
					propertyNameChanges[e.OldName] = e.NewName;
				}
			}

			RecordTable owner = null;

			if (imgSearchProps.Owner is RecordItem)
			{
				owner = ((RecordItem) imgSearchProps.Owner).Owner;
			}
			else if (imgSearchProps.Owner is ImageBasedLocation)
			{
				owner = ((ImageBasedLocation) imgSearchProps.Owner).OwnerRecordItem.Owner;
			}

			if (recordTable != owner)
			{
				// A copy of the list is iterated.
				foreach (var recordItem in new List<RecordItem>(recordTable.RecordedItems))
				{
					var imgSearchProps2 = GetImageSearchPropFromItem(recordItem, imgSearchProps.Id);

					if (imgSearchProps2 != null)
					{
						if (imgSearchProps.CodeGenPropertyName != imgSearchProps2.CodeGenPropertyName)
						{
							imgSearchProps2.CodeGenPropertyName = imgSearchProps.CodeGenPropertyName;
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks up a property by Id. Element items check their image-based location. User code
		/// items recurse into their internal items when they have any, otherwise they scan their
		/// own image-based locations. The first match is returned, or null when nothing matches.
		/// </summary>
		private static ImageSearchProperties GetImageSearchPropFromItem(RecordItem ri, string id)
		{
			if (ri is ElementRecordItem)
			{
				var eri = (ElementRecordItem)ri;
				if (eri.ImageBasedLocation.Id == id)
					return eri.ImageBasedLocation;
			}
			else if (ri is UserCodeRecordItem)
			{
				var uci = (UserCodeRecordItem)ri;
				if (uci.InternalRecordItems.Count > 0)
				{
					foreach (var iri in new List<RecordItem>(uci.InternalRecordItems))
					{
						var ibl = GetImageSearchPropFromItem(iri, id);
						if (ibl != null)
							return ibl;
					}
				}
				else
				{
					foreach (var imgLoc in uci.ImageBasedLocations)
					{
						if (imgLoc.Location.Id == id)
							return imgLoc.Location;
					}
				}
			}

			return null;
		}

		private static readonly string COMPRESSED_IMAGE_TYPE_NAME = typeof(CompressedImage).FullName;
		private static readonly string FIND_OPTIONS_TYPE_NAME = typeof(Imaging.FindOptions).FullName;

		/// <summary>
		/// Works only when the recording code file parsed without errors. It collects the class's
		/// properties typed CompressedImage or FindOptions, keyed by name. A rename maps to user
		/// code references only when both the property and its "_Options" companion exist; for
		/// example, renaming "Img1" to "Img2" yields entries "Img2" and "Img2_Options". All renames
		/// are applied together at the end.
		/// </summary>
		private void RenameImageSearchProperties(CodeFileInfo codeFileInfo, Dictionary<string, string> propNameChanges)
		{
			var parseInfo = ParserService.GetParseInformation(codeFileInfo.FileName);
			ICompilationUnit cu = null;
			IClass c = null;

			if (parseInfo != null)
				cu = parseInfo.CompilationUnit;

			// Only the first class is used, taken as its compound class so that partial parts are
			// included.
			if (cu != null && !cu.ErrorsDuringCompile)
				c = cu.Classes[0].GetCompoundClass();

			if (c != null)
			{
				var oldPropNameMembers = new Dictionary<string, IMember>(StringComparer.Ordinal);

				foreach (IProperty p in c.Properties)
				{
					var returnTypeName = p.ReturnType.DotNetName;

					if (string.Equals(returnTypeName, COMPRESSED_IMAGE_TYPE_NAME, StringComparison.Ordinal) ||
						string.Equals(returnTypeName, FIND_OPTIONS_TYPE_NAME, StringComparison.Ordinal))
					{
						oldPropNameMembers[p.Name] = p;
					}
				}

				var fileName = UserCodeFileInfo.FileName;

				var referencesToBeRenamed =
					new Dictionary<string, List<global::ICSharpCode.SharpDevelop.Refactoring.Reference>>(StringComparer.Ordinal);

				using (var waitDlg = AsynchronousWaitDialog.ShowWaitDialog("Updating code property references", false))
				{
					string text = null;
					string searchText = null;

					foreach (var nameChange in propNameChanges)
					{
						var oldPropName = nameChange.Key;
						var oldOptionsPropName = oldPropName + "_Options";

						IMember oldPropMember1;
						IMember oldPropMember2;

						if (oldPropNameMembers.TryGetValue(oldPropName, out oldPropMember1) &&
							oldPropNameMembers.TryGetValue(oldOptionsPropName, out oldPropMember2))
						{
							// The user code text is read and prepared once, on the first rename
							// that matches.
							if (text == null)
							{
								var pcff = new ParseableFileContentFinder();
								var finder = oldPropMember1.ProjectContent.Language.GetFindClassReferencesTextFinder(c);
								var fileContent = pcff.Create(FileName.Create(fileName));

								text = fileContent.Text;
								searchText = finder.PrepareInputText(text);
							}

							var references = RefactoringService.FindReferencesLocal(oldPropMember1, fileName, text, searchText,
								waitDlg);

							if (references != null)
							{
								var newCodeName = nameChange.Value;
								referencesToBeRenamed[newCodeName] = references;
							}

							references = RefactoringService.FindReferencesLocal(oldPropMember2, fileName, text, searchText,
								waitDlg);

							if (references != null)
							{
								var newCodeName = nameChange.Value + "_Options";
								referencesToBeRenamed[newCodeName] = references;
							}
						}
					}

					FindReferencesAndRenameHelper.RenameReferences(referencesToBeRenamed, false);
				}
			}
		}

		/// <summary>
		/// The generated skeleton is passed through CodeFileEditor.GetUserCode, whose result
		/// becomes the file's code.
		/// </summary>
		void InitializeUserCode(CodeFileInfo codeFileInfo)
		{
			try
			{
				codeFileInfo.InitCode(RecordTableClone.CreateUserCodeWithClass(Language, Project.RootNamespace));
				codeFileInfo.Code = CodeFileEditor.GetUserCode(this, codeFileInfo);
			}
			catch (Exception ex)
			{
				throw new RanorexException("Failed to initialize user code.", ex);
			}
		}

		/// <summary>
		/// Supplies the clone repository's entries that the repository code file and user code file
		/// reference, via the references cache.
		/// </summary>
		IList<RepositoryEntry> OnBoundUserCodeRepositoryItemsRequested()
		{
			return RepoEntryCodeReferencesCache.GetReferencedEntries(RecordTableClone.Repository, RepositoryCodeFullFileName, UserCodeFileInfo.FileName);
		}

		/// <summary>
		/// Produces code only for an embedded repository, then refreshes that repository's item
		/// names; otherwise the code file is left untouched.
		/// </summary>
		void InitializeRepoCode(CodeFileInfo codeFileInfo)
		{
			try
			{
				if (IsRepositoryEmbedded)
				{
					codeFileInfo.InitCode(RecordTableClone.Repository.CreateCodeWithClass(Language, false, true, Project.RootNamespace));

					if (IsCodeUpdateRequired(codeFileInfo) != UpdateRequiredResult.No)
						codeFileInfo.Code = CodeGenUtil.UpdateIndent(codeFileInfo.Code);

					UpDateRepoItemNames(RecordTableClone.Repository);
				}
			}
			catch (Exception ex)
			{
				throw new RanorexException("Failed to initialize repository code.", ex);
			}
		}

		/// <summary>
		/// Renames the cached user code class to the table's safe class name when they differ. On
		/// cancel, the table takes back the existing class name and false is returned. Otherwise
		/// the result is true, including when there is no context or class.
		/// </summary>
		bool UpdateRecordingClassName(RecordTable recordTable)
		{
			IClass recCodeClass = null;
			if (UserCodeCacheContext != null)
				recCodeClass = UserCodeCacheContext.UserCodeClass;
			var codeGenClassName = recordTable.SafeGeneratedCodeClassName;

			if (recCodeClass != null && recCodeClass.Name != codeGenClassName)
			{
				var dialog = AsynchronousWaitDialog.ShowWaitDialog("Updating Class Name", true);
				using (dialog)
				{
					UpdateClassName(recCodeClass, recordTable.SafeGeneratedCodeClassName, dialog);
					if (dialog.CancellationToken.IsCancellationRequested)
					{
						recordTable.GeneratedCodeClassName = recCodeClass.Name;
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Re-posts itself asynchronously to the GUI thread when called off it, then shows errors
		/// in the error list and brings it to the front.
		/// </summary>
		static void ShowTaskPad()
		{
			if (WorkbenchSingleton.InvokeRequired)
			{
				WorkbenchSingleton.SafeThreadAsyncCall(ShowTaskPad);
				return;
			}

			var taskPad = ErrorListPad.Instance;
			taskPad.ShowErrors = true;
			taskPad.BringToFront();
		}
	}
}
