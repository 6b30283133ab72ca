/*
 * Static helpers that tie recording files in the SharpDevelop workbench to their record tables,
 * generated code files and editor views. Lookups prefer a recorder view that is already open,
 * running on the workbench thread through SafeThreadFunction when needed. Otherwise they load the
 * record table from disk inside a user code cache context. Project items are related through
 * DependentUponID and metadata, so code, user code, repository code and image items can be found
 * from the recording item and back again. Reference search, code-gen config sync, assembly
 * reference sync and view refresh build on these lookups, and several of them write the table or
 * save it to disk as a side effect.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;

using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Widgets;
using ICSharpCode.SharpDevelop.Editor.Search;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.SharpDevelop.Internal.Templates;
using NRtypeRef = ICSharpCode.SharpDevelop.Dom.ReflectionLayer.ReflectionMethod;
using NRtype = ICSharpCode.SharpDevelop.Dom.ReflectionLayer.ReflectionClass;

using Ranorex.Core.Recorder;
using Ranorex.Controls;
using Ranorex.Core.Repository;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Addins;

using Ranorex.Libs.Domain;
using SdLoggingService = ICSharpCode.Core.LoggingService;

namespace Ranorex.Sharpdevelop
{
	public class RecorderUtil
	{
		/// <summary>
		/// Asks ProjectUtil for the target project and folder, loads the recorder file template
		/// from the Templates folder under the application directory, and adds the items created
		/// from it. It returns an empty list when no project or destination is chosen, or when the
		/// template fails to load.
		/// </summary>
		public static IList<FileProjectItem> AddNewRecordModule ()
		{
			string dest;
			IProject project;
			ProjectUtil.GetAddModuleProjectAndDestPath(out project, out dest);

			if (project == null || dest == null) {
				return new List<FileProjectItem>();
			}

			string templateDir = SharpDevelopHelper.GetAlvoViaDir () + "\\Templates\\Files\\recorder.xft";

			FileTemplate template = null;
			try {
				template = new FileTemplate (templateDir);
			} catch (Exception ex) {
				MessageService.ShowError ("Error loading template file " + templateDir + ":\n" + ex.Message, "");
			}
			// The template is still null only when its constructor threw, and in that case the
			// error has already been shown to the user.
			if (template == null) {
				return new List<FileProjectItem> ();
			}
			return ProjectUtil.AddNewProjectItems (template, project, dest);
		}

		public static bool IsRecordingFile(string fileName)
		{
			// Null or empty names are rejected before Path.GetExtension is called. The extension
			// check uses OrdinalIgnoreCase, so an upper-case extension still matches.
			if (string.IsNullOrEmpty(fileName))
				return false;

			return Path.GetExtension (fileName).Equals ("." + FileExtensions.RecordingExtension, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns the 'RecordTableId' of the recording represented by the recFpi.
		/// </summary>
		public static string GetRecordTableId(FileProjectItem recFpi)
		{
			// Items that are not recordings give string.Empty, and their metadata is never read.
			if (FpiUtil.IsRecFpi(recFpi)) {
				return recFpi.GetMetadata("recordtableid");
			}
			return string.Empty;	
		}

		/// <summary>
		/// Sets the 'RecordTableId' of the recording represented by the recFpi.
		/// </summary>
		public static void SetRecordTableId(FileProjectItem recFpi, string recId)
		{
			// Items that are not recordings are left unchanged, without any error.
			if (FpiUtil.IsRecFpi(recFpi)) {
				recFpi.SetMetadata("recordtableid", recId);
			}
		}

		/// <summary>
		/// Tries to get a RecordTable preferably by the view content (RecorderPrimaryViewContent), 
		/// if the view isn't loaded the RecordTable is created from XML.
		/// Returns null if the recording could not be loaded.
		/// </summary>
		public static RecordTable GetOrOpenRecordTable(string fileName)
		{
			// Wraps the out-parameter overload and discards wasOpen. That overload catches errors
			// only inside its inner try, so this handler sees exceptions from its file and
			// workbench checks, records them as a file error, and returns null.
			try 
			{
				bool wasOpen;
				return GetOrOpenRecordTable(fileName, out wasOpen);
			}
			catch (Exception ex) 
			{
				FileErrorTask.AddFileError(fileName, "Unable to load recording from file '{0}'.", ex);
				LoggingService.Error(ex);
			}
			return null;
		}

		/// <summary>
		/// Tries to get a RecordTable preferably by the view content (RecorderPrimaryViewContent), 
		/// if the view isn't loaded the RecordTable is created from XML.
		/// Returns null if the recording could not be loaded.
		/// </summary>
		public static RecordTable GetOrOpenRecordTable(string fileName, out bool wasOpen)
		{
			wasOpen = false;
			// A table is loaded only when the file exists, has the recording extension and the
			// workbench is loaded. Every other case returns null with wasOpen false.
			if (File.Exists(fileName) && IsRecordingFile(fileName) && WorkbenchSingleton.WorkBenchLoaded) 
			{
				try 
				{
					// The live table of an open recorder view is preferred, and wasOpen reports
					// whether the result came from such a view.
					RecordTable rec = GetOpenRecordTable(fileName);
					wasOpen = rec != null;
					if (rec == null) {
						// The file is parsed inside a user code cache context for that file, and
						// the context is disposed as soon as loading ends.
						using (UserCodeCacheContext.Enter(fileName)) {
							rec = RecordTable.CreateFromFile(fileName);
						}
					}
					return rec;
				}
				catch (Exception ex) 
				{
					// A load failure is added as a file error task and logged, and the method
					// falls through to return null.
					FileErrorTask.AddFileError(fileName, "Unable to load recording from file '{0}'.", ex);
					LoggingService.Error(ex);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the RecorderPrimaryViewContent of the open file if exists.
		/// </summary>
		public static RecorderPrimaryViewContent GetOpenedRecordingViewContent(string fileName)
		{
			//open file is not a recording
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName) || !RecorderUtil.IsRecordingFile(fileName) || !FileService.IsOpened(fileName)) {
				return null;
			}

			// Called from a thread other than the workbench thread, the view search runs through
			// SafeThreadFunction; otherwise it runs directly.
			if (WorkbenchSingleton.InvokeRequired) {
				return WorkbenchSingleton.SafeThreadFunction<RecorderPrimaryViewContent>(() => OpenPrimaryViewContent(fileName));
			}
			return OpenPrimaryViewContent(fileName);

			#region Local Helpers

			// Scans the workbench's primary view contents for a recorder view whose file name
			// equals recFile, ignoring case. The first match wins, and null is returned if none
			// matches.
			RecorderPrimaryViewContent OpenPrimaryViewContent(string recFile)
			{
				foreach (RecorderPrimaryViewContent recView in WorkbenchSingleton.Workbench.PrimaryViewContents.OfType<RecorderPrimaryViewContent>()) {
					if (string.Equals((string)recView.PrimaryFile.FileName, recFile, StringComparison.OrdinalIgnoreCase)) {
						return recView;
					}
				}
				return null;
			}

			#endregion
		}

		/// <summary>
		/// Returns the <see cref="FileProjectItem"/> of the corresponding user code file of the given fileProjectItem.
		/// Returns null if there is no associated user code file.
		/// </summary>
		public static FileProjectItem GetUserCodeFpi(string primaryFileName)
		{
			// The recording's own project item is found first, because the user code item is
			// looked up by 'UserCode' metadata within that item's project. A file outside any
			// project gives null.
			FileProjectItem primFpi = ProjectService.FindFile(primaryFileName);
			if (primFpi != null) {
				return ProjectUtil.GetFileProjectItemForMetadata(primFpi.Project, primaryFileName, "UserCode");
			}
			return null;
		}

		/// <summary>
		/// Returns the item recorder derived from the view content. Null if view content is not of type RecorderPrimaryViewContent.
		/// </summary>
		public static ItemRecorder GetItemRecorderByViewContent (IViewContent viewContent)
		{
			var recView = viewContent as RecorderPrimaryViewContent;
			// A view that is disposed or being disposed yields null, so callers never get the item
			// recorder of a view being torn down.
			if (recView != null && !recView.DisposedOrDisposing) {
				return recView.ItemRecorder;
			}
			return null;
		}

		/// <summary>
		/// Calculates or creates the file name of the corresponding user code file of the given recording.
		/// The language of the user code file is based on the language of the primary file project.
		/// Note: 'recordTable' must be the one used as code gen source in order to get a valid file name.
		/// </summary>
		public static string GetOrCreateUserCodeFileName(RecordTable recordTable, bool create)
		{
			// An existing user code item wins. Otherwise the name is built as the table name plus
			// '.UserCode' plus the extension mapped from the project language, passed through
			// FixCodeFileName, and made a full path relative to the recording. For example, a
			// table named Login gives 'Login.UserCode' followed by the mapped extension.
			FileProjectItem userCodeFpi = GetUserCodeFpi (recordTable.FileName);
			string userCodeFileName = string.Empty;
			IProject project = null;

			// If neither the user code item nor the recording item is found, the name stays
			// string.Empty.
			if (userCodeFpi == null) {
				
				FileProjectItem recFpi = ProjectService.FindFile(recordTable.FileName);
				if (recFpi != null) {
					project = recFpi.Project;
					string ucFile = recordTable.Name + ".UserCode" + CodeGenUtil.MapLanguageToFileExt (project.Language);
					CodeGenUtil.FixCodeFileName (project, ref ucFile);
					userCodeFileName = CodeGenUtil.GetFullPathForCodeFile (project, ucFile, recordTable.FileName);
				}
			}
			else {
				project = userCodeFpi.Project;
				userCodeFileName = userCodeFpi.FileName;
			}

			//create empty file if not already exists
			if (create && !File.Exists (userCodeFileName)) {
				// When create is set and the file is missing, it is written with empty generated
				// content tagged with the recording file and 'UserCode'. Failures are only logged,
				// and the name is returned either way.
				try {
					CodeGenUtil.WriteGeneratedCodeToFile (project, userCodeFileName, "", recordTable.FileName, "UserCode");
				} catch(Exception e) {
					LoggingService.Error ("Failed to create user code file.", e);
				}
			}

			return userCodeFileName;
		}

		/// <summary>
		/// Finds IMethod references between a recording and the given dictionary.
		/// Pass index out of loaded recording's RecordedItems to match code file occurrences.
		/// </summary>
		internal static void FindRecorderReferences(Dictionary<IMember, Reference> memberLookup, List<SearchResultMatch> matchResults,  string recFile)
		{
			// The recording is taken from an open view or loaded from file. A recording that
			// cannot be loaded adds no matches.
			var rec = RecorderUtil.GetOrOpenRecordTable (recFile);
			if (rec != null) {
				// The cache context maps each user code item's MethodInfo to a parser IMethod. If
				// Enter gives null, the recording is skipped.
				using (var ctx = UserCodeCacheContext.Enter(recFile)) {
					if (ctx != null) {
						var mInfoIMethodLookup = ctx.GetMethodInfoIMethodLookup();
						// The loop index is stored with each match, so the result points at the
						// item's position in RecordedItems.
						for (int i = 0; i < rec.RecordedItems.Count; ++i) {
							var ucRi = rec.RecordedItems [i] as UserCodeRecordItem;
							if (ucRi == null) {
								continue;
							}
							var mInf1 = ucRi.MethodInfo;
							IMethod iMethod;
							if (mInfoIMethodLookup.TryGetValue(mInf1, out iMethod)) {
								if (memberLookup.ContainsKey(iMethod)) {
									// A match is added only when the item's method resolves to an
									// IMethod that is a key of memberLookup.
									SharpDevelopHelper.AddMatchResult (matchResults, ucRi.ToString(), i, rec.FileName);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Searches references in the user code items, the iarguments items and the element items of a recording.
		/// Repository items are bound to the repository and compared by id with the given entry.
		/// </summary>
		internal static void FindRecorderReferences(RepoEntrySelectionInfo info, Dictionary<IMember, Reference> memberLookup, List<SearchResultMatch> matchResults, string recFile)
		{
			bool wasOpen;
			var rec = RecorderUtil.GetOrOpenRecordTable (recFile, out wasOpen);

			if (rec == null) {
				return;
			}

			// Only a table loaded from file gets the searched entry's owner repository assigned,
			// so the BindToRepository calls below resolve against it. A table taken from an open
			// view keeps the repository it already has.
			if (!wasOpen)
				rec.Repository = info.Entry.Owner;

			using (var ctx = UserCodeCacheContext.Enter(recFile)) {
				if (ctx != null) {
					var mInfoIMethodLookup = ctx.GetMethodInfoIMethodLookup();
					// Each item is tested in order: a user code method match, then any
					// repository-typed argument whose bound entry has the searched id, then an
					// element item bound to that id. The continue statements make sure an item is
					// reported at most once.
					for (int i = 0; i < rec.RecordedItems.Count; ++i) {
						var ri = rec.RecordedItems [i];
						var uri = ri as UserCodeRecordItem;
						if (uri != null && uri.MethodInfo != null) {
							var mInf1 = uri.MethodInfo;
							IMethod iMethod;
							if (mInfoIMethodLookup.TryGetValue(mInf1, out iMethod)) {
								if (memberLookup.ContainsKey(iMethod)) {
									SharpDevelopHelper.AddMatchResult (matchResults, ri.ToString(), i, rec.FileName);
									continue;
								}
							}
						}
						var iargsRi = ri as IArguments;
						// An argument that cannot be bound yields null through ?. and so does not
						// match a non-null id.
						if (iargsRi != null && iargsRi.Arguments.Where(arg => arg.IsValueTypeOfRepoEntry).FirstOrDefault (arg => arg.BindToRepository()?.Id == info.Entry.Id) != null)
						{
							SharpDevelopHelper.AddMatchResult (matchResults, ri.ToString(), i, rec.FileName);
							continue;
						}
						var elemRi = ri as ElementRecordItem;
						if (elemRi != null && elemRi.BindToRepository()?.Id == info.Entry.Id) {
							SharpDevelopHelper.AddMatchResult (matchResults, elemRi.ToString(), i, rec.FileName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the recording fileprojetitem associated with the class given.
		/// </summary>
		internal static FileProjectItem GetAssociatedRecordingFpi(IClass c, string fullyQualifiedName)
		{
			FileProjectItem recCodeFpi = null;
			// A compound class is searched part by part, and the first part whose file depends on
			// a matching recording is returned. A plain class is checked directly.
			if (c is CompoundClass) {
				foreach (IClass iClass in ((CompoundClass)c).Parts) {
					recCodeFpi = GetAssociatedRecordingFpiInternal(iClass, fullyQualifiedName);
					if (recCodeFpi != null) {
						return recCodeFpi;
					}
				}
			} else {
				recCodeFpi = GetAssociatedRecordingFpiInternal(c, fullyQualifiedName);
			}
			return recCodeFpi;
		}

		internal static RecordTable GetOpenRecordTable(string fileName)
		{
			// Returns null when no recorder view has the file open. Otherwise the view's current
			// table is read on the workbench thread.
			var recView = RecorderUtil.GetOpenedRecordingViewContent (fileName);
			if (recView == null) {
				return null;
			}
			return WorkbenchSingleton.SafeThreadFunction<RecordTable>(() =>
				{
					// The view may have been disposed between the lookup and this delegate
					// running, so it is checked again here.
					if (!recView.IsDisposed) {
						var recordTable = recView.ItemRecorder.CurrentRecordTable;
						// The live table's FileName is overwritten with the requested path as a
						// side effect, so later code sees the path exactly as the caller passed
						// it.
						recordTable.FileName = fileName;
						return recordTable;
					}
					return null;
				});
		}

		/// <summary>
		/// Resolves the repository filename from a recording table.
		/// If the recording is open, the repository is resolved using the current instance of the primary viewcontent.
		/// </summary>
		internal static string ResolveExternalRepositoryFilename(string recordTableFileName)
		{
			string res;
			// For an open recording, the repository file name comes from its view. Otherwise
			// RecordTable reads it from the file on disk.
			if (IsFileOpen(recordTableFileName)) {
				res = GetRepoFileNameFromOpenRecording (recordTableFileName);
			}
			else {
				res = RecordTable.ResolveExternalRepositoryFilename (recordTableFileName);
			}
			if (!string.IsNullOrEmpty(res)) {
				// Relative names are resolved against the recording's directory and then
				// normalized. For example, a recording C:\P\Rec1 with ..\R gives C:\R. Rooted
				// names are only normalized.
				if (!Path.IsPathRooted(res)) {
					res = FileUtility.NormalizePath(Path.Combine(Path.GetDirectoryName(recordTableFileName), res));
				} else {
					res = FileUtility.NormalizePath(res);
				}
			}
			return res;
		}

		/// <summary>
		/// Updates IArgument items inside the recording(s) if there is a valid mapping.
		/// </summary>
		internal static void UpdateIArgumentsItems(ParseInformationEventArgs e, FileProjectItem codeFpi)
		{
			// Changes to generated recording or repository code are ignored. Any other code change
			// refreshes the argument items of each loaded recorder view whose user code cache
			// context is dirty.
			if (FpiUtil.IsRecCodeOrRepCodeFpi(codeFpi))
				return;
			foreach (IViewContent vc in WorkbenchSingleton.Workbench.ViewContentCollection) {
				var recView = vc as RecorderPrimaryViewContent;
				if (recView != null && recView.IsLoaded && recView.PrimaryFpi != null) {
					using (var ctx = UserCodeCacheContext.Enter(recView.PrimaryFpi)) {
						if (ctx != null && ctx.IsDirty) {
							recView.ItemRecorder.UpdateIArgumentsItems();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the corresponding codefpis to the given recording fpi.
		/// </summary>
		internal static void GetRecordingCodeFpis(FileProjectItem recFpi, out FileProjectItem recCodeFpi, out FileProjectItem recUserCodeFpi, out FileProjectItem repoCodeFpi, out FileProjectItem repoImageFpi)
		{
			FileProjectItem tmpFpi = null;
			repoImageFpi = null;
			// All outputs start as null, so any kind of dependent that is not found stays null.
			recCodeFpi = recUserCodeFpi = repoCodeFpi = tmpFpi;

			// Dependents of the recording are sorted by kind. If several dependents share a kind,
			// the last one found wins.
			foreach (var depFpi in ProjectService.FindDependentUponID(recFpi.IdGuid)) {
				if (FpiUtil.IsRecCodeFpi (depFpi)) {
					recCodeFpi = depFpi;
				}
				else if (FpiUtil.IsRecUserCodeFpi (depFpi)) {
					recUserCodeFpi = depFpi;
				}
				else if (FpiUtil.IsRepoCodeFpi (depFpi)) {
					repoCodeFpi = depFpi;
				}
				else if (FpiUtil.IsImageStoreFile(depFpi)) {
					repoImageFpi = depFpi;
				}
			}
		}

		/// <summary>
		/// Extracts the corresponding recording code FileProjectItem by the given codeFpi.
		/// </summary>
		internal static FileProjectItem GetRecordingFpiFromCodeFpi(FileProjectItem codeFpi)
		{
			FileProjectItem sourceFpi = null;
			if (codeFpi != null) {
				// A code item's DependentUponID points to its source item, which is returned only
				// if that item is a recording. A null codeFpi gives null.
				sourceFpi = ProjectService.FindFileByID (codeFpi.DependentUponID);
			}
			if (sourceFpi != null && sourceFpi.IsRecording) {
				return sourceFpi;
			}
			return null;
		}

		internal static FileProjectItem GetRecordingCodeFpi(FileProjectItem fileProjectItem)
		{
			if (fileProjectItem != null) {
				// The generated recorder code item is found through 'RecorderCode' metadata within
				// the item's own project.
				return ProjectUtil.GetFileProjectItemForMetadata (fileProjectItem.Project, fileProjectItem.FileName, "RecorderCode");
			}
			return null;
		}

		internal static bool UpdateCodeGenConfig (string fileName, string className, RecordTable recordTable, bool updateClassname)
		{
			// Brings the table's file name, name, class name, namespace, user code file, language,
			// embedded repository names and, optionally, its referenced assemblies in line with
			// the file's path and project. Returns true if any value changed.
			bool recordModified = false;

			if (recordTable.FileName != fileName) {
				recordModified = true;
				recordTable.FileName = fileName;
			}
			// The table name is the file name without its extension; for example, C:\P\Login.x
			// gives Login.
			string newRecTableName = Path.GetFileNameWithoutExtension (fileName);
			if (recordTable.Name != newRecTableName) {
				recordModified = true;
				recordTable.Name = newRecTableName;
			}
			FileProjectItem fpi = ProjectService.FindFile(fileName);
			// A file that is not in any project has only its file name and table name synced.
			if (fpi != null) {
				string newClassName = className;
				if (string.IsNullOrEmpty (className)) {
					// With no class name given, one is derived from the table name with its first
					// letter upper-cased; for example, login gives Login.
					newClassName = Path.GetFileNameWithoutExtension (recordTable.Name).UpCaseFirst ();
				}
				if (updateClassname && recordTable.GeneratedCodeClassName != newClassName) {
					recordTable.GeneratedCodeClassName = newClassName;
					recordModified = true;
				}

				string ns;
				if (CodeGenUtil.TryGetRelativeNamespaceFromFilename (fileName, out ns) && recordTable.GeneratedCodeNamespace != ns) {
					recordModified = true;
					recordTable.GeneratedCodeNamespace = ns;
				}

				// Only the file name part is stored. create is false here, so working out the name
				// never writes a file.
				string tmpUserCodeFileName = Path.GetFileName (GetOrCreateUserCodeFileName(recordTable, false));
				if (recordTable.UserCodeFilename != tmpUserCodeFileName) {
					recordModified = true;
					recordTable.UserCodeFilename = tmpUserCodeFileName;
				}
				CodeGenLanguage lang = CodeGenUtil.MapLanguageToCodeGenLanguage (fpi.Project.Language);
				if (recordTable.UserCodeLanguage != lang) {
					recordModified = true;
					recordTable.UserCodeLanguage = lang;
				}
				// An embedded repository also takes the derived namespace.
				if (recordTable.IsRepositoryEmbedded) {
					if (recordTable.Repository.GeneratedCodeNamespace != ns) {
						recordTable.Repository.GeneratedCodeNamespace = ns;
						recordModified = true;
					}
					if (updateClassname) {
						// The embedded repository's class name is the recording's class name plus
						// 'Repository'; for example, Login gives LoginRepository. It is updated
						// only when updateClassname is set.
						newClassName += "Repository";
						if (recordTable.Repository.GeneratedCodeClassName != newClassName) {
							recordTable.Repository.GeneratedCodeClassName = newClassName;
							recordModified = true;
						}
					}
				}
				if(AlvoViaOptions.RxAutoSyncRecordingProjectReferences) {
					// The reference lists are compared by joining each one without separators and
					// ignoring case. Only a difference in the joined text counts as a change.
					var referencedAssemblies = ProjectUtil.GetProjectAssemblyReferenceList (fpi.Project, false, Path.GetDirectoryName (fileName), false);
					if (!string.Join ("", recordTable.ReferencedAssemblies).Equals (string.Join ("", referencedAssemblies), StringComparison.InvariantCultureIgnoreCase)) {
						recordModified = true;
						recordTable.ReferencedAssemblies = referencedAssemblies;
					}
				}
			}
			return recordModified;
		}

		internal static void UpdateRecordingReferences (string fileName)
		{
			Solution sln = ProjectService.OpenSolution;
			// Does nothing when no solution is open or when automatic reference sync is switched
			// off.
			if (sln == null || !AlvoViaOptions.RxAutoSyncRecordingProjectReferences)
				return;

			IProject project = sln.FindProjectContainingFile (fileName);
			if (project != null) {
				bool wasOpen;
				var recTable = RecorderUtil.GetOrOpenRecordTable (fileName, out wasOpen);
				if (recTable != null) {
					var referencedAssemblies = ProjectUtil.GetProjectAssemblyReferenceList (project, false, Path.GetDirectoryName (fileName), false);
					if (!string.Join ("", (recTable.ReferencedAssemblies)).Equals (string.Join ("", referencedAssemblies), StringComparison.InvariantCultureIgnoreCase)) {
						// The dirty state from before the assignment decides how the change is
						// persisted.
						bool preModifiedFlag = recTable.IsDirty;
						recTable.ReferencedAssemblies = referencedAssemblies;
						if (!wasOpen || !preModifiedFlag) {
							//just save the rec table if its not open or if it wasnt modified
							FileService.SafeFileSave (fileName, recTable.ToXmlDoc (), true);
						} else {
							// A recording that is open with unsaved edits is not saved over. Its
							// view only recalculates its dirty state.
							var primary = FileService.GetOpenFile(fileName) as RecorderPrimaryViewContent;
							if (primary != null) {
								primary.UpdateIsDirty ();
							}
						}
					}
				}
			}
		}

		internal static void UpdateRecorderView(RecordTable recordTable)
		{
			if (recordTable != null) {
				// The open view for the table's file is looked up on the workbench thread. If
				// found, its dirty flag mirrors the table, and a recorder view also refreshes its
				// content.
				var viewContent = WorkbenchSingleton.SafeThreadFunction(FileService.GetOpenFile, recordTable.FileName);
				if (viewContent != null && viewContent.PrimaryFile != null) {
					viewContent.PrimaryFile.IsDirty = recordTable.IsDirty;

					var recView = GetItemRecorderByViewContent(viewContent);
					if (recView != null) {
						recView.UpdateContent ();
						return;
					}
				}
				else {
					// With no open view, the table is saved to disk and the recording is queued
					// for code generation. A missing project item is only logged. An open view
					// that is not a recorder view only has its dirty flag set.
					FileService.SafeFileSave(recordTable.FileName, recordTable.ToXmlDoc(), false);
					var recFpi = ProjectService.FindFile(recordTable.FileName);
					if (recFpi != null) {
						RecRepoCodeGenerator.Instance.Enqueue (recFpi, false, true);
						return;
					}

					LoggingService.Error ("UpdateRecorderView: Could not find recording FileProjectItem");
				}
			}
		}

		static FileProjectItem GetAssociatedRecordingFpiInternal(IClass c, string fullyQualifiedName)
		{
			// A class belongs to a recording when its file depends on a recording item and the
			// class is the target class or inherits from it.
			FileProjectItem primaryFpi = ProjectService.FindFile(c.CompilationUnit.FileName);
			if (primaryFpi != null && !string.IsNullOrEmpty(primaryFpi.DependentUponID))
			{
				FileProjectItem recCodeFpi = ProjectService.FindFileByID(primaryFpi.DependentUponID);
				if (recCodeFpi != null && recCodeFpi.IsRecording && CodeGenUtil.IsTargetClassOrInheritsTarget(fullyQualifiedName, c))
					return recCodeFpi;
			}

			return null;
		}

		static bool IsFileOpen(string fileName)
		{
			// FileService.IsOpen is called on the workbench thread through SafeThreadFunction.
			return WorkbenchSingleton.SafeThreadFunction (FileService.IsOpen, fileName);
		}

		static string GetRepoFileNameFromOpenRecording(string recordTableFileName)
		{
			string res = null;
			// The open check runs on the calling thread. A call from another thread then re-enters
			// this method on the workbench thread. The result stays null when the file is not open
			// or has no recorder view.
			if (FileService.IsOpen(recordTableFileName)) {
				if (WorkbenchSingleton.InvokeRequired)
					return WorkbenchSingleton.SafeThreadFunction (GetRepoFileNameFromOpenRecording, recordTableFileName);
				var recView = GetOpenedRecordingViewContent (recordTableFileName);
				if (recView != null) {
					res = recView.RepositoryFileName;
				}
			}
			return res;
		}
	}
}
