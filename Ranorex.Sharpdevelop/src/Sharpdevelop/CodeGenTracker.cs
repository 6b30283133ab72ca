using ICSharpCode.AvalonEdit.Utils;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Addins;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;

namespace Ranorex.Sharpdevelop
{
	public class CodeGenTracker 
	{
		/// <summary>
		/// Keyed by the primary item's IdGuid, compared case-insensitively. Child code entries live
		/// in each primary entry's ChildCodeItems.
		/// </summary>
		private static readonly Dictionary<string, CodeGenFileChangeInfo> codeGenFileChangeInfos = new Dictionary<string, CodeGenFileChangeInfo>(StringComparer.OrdinalIgnoreCase);
		private CodeGenTracker() 	
		{
			ProjectService.SolutionLoaded += ProjectService_SolutionLoaded;
			ProjectService.ProjectAdded += ProjectService_ProjectAdded;
			ProjectService.SolutionClosing += ProjectService_SolutionClosing;
			ProjectService.SolutionPreferencesSaving += ProjectService_SolutionPreferencesSaving;
			// Loads state for a solution that was already open before the first access, since its
			// SolutionLoaded event has already passed.
			Init(ProjectService.OpenSolution);
		}
		
		private readonly object SyncRoot = new Object();
		private static readonly RepositoryReferenceResolver repoRefResolver = RepositoryReferenceResolver.Instance;
		private static CodeGenTracker instance = null;
		
		/// <summary>
		/// Created on first access. Creating it subscribes to project events and loads the open
		/// solution's state.
		/// </summary>
		public static CodeGenTracker Instance 
		{
			get 
			{
				if(instance == null) 
				{
					instance = new CodeGenTracker();
				}
				return instance;
			}
		}
		
		/// <summary>
		/// Invalidates the tracking info for the primary file and all child files.
		/// This will cause all code items that are tracked via this object to be regenerated.
		/// </summary>
		public void InvalidateTrackingInfo(FileProjectItem primaryFpi)
		{
			lock(SyncRoot)
			{
				CodeGenFileChangeInfo primaryInfo;
				// Does nothing when the file is gone or has no tracked entry.
				if(primaryFpi != null && File.Exists(primaryFpi.FileName) && codeGenFileChangeInfos.TryGetValue(primaryFpi.IdGuid, out primaryInfo))
					primaryInfo.Invalidate();
			}
		}
		
		/// <summary>
		/// Determines based on the change info of two file items and the info of the tracker if the codegen
		/// has to be executed for the content of the given fileProjectItem.
		/// </summary>
		/// <param name="fpi">The File that is in the repository or rx java file that might have change since the last codegen.</param>
		/// <param name="changeStateHash">The new change state hash.</param>
		/// <returns>true if the file changed.</returns>
		public UpdateRequiredResult IsUpdateRequiredForFileProjectItem(FileProjectItem fpi, GuidHash? changeStateHash, bool versionCheckRequired)
		{
			if(ValidateFileProjectItem(fpi))
			{
				if(fpi.IsRecording)
					return IsUpdateRequiredForRecordingFpi(fpi, changeStateHash, versionCheckRequired);				
				else if(fpi.IsRepository)
					return IsUpdateRequiredForRepositoryFpi(fpi, changeStateHash, versionCheckRequired);				
			}
			else
			{
				if(LoggingService.IsTraceEnabled)
					LoggingService.Trace("Update not performed since file does not exist or is not in project: " + fpi.FileName);
				FileErrorTask.AddFileError(fpi.FileName, "Failed to update code for file '{0}'. The file does not exist or is not in the project.", null);
			}
			return UpdateRequiredResult.No;
		}
		
		
		/// <summary>
		/// Determines if the code file for a given FileProjectItem in the current CodeGenInfo needs to be regenerated.
		/// </summary>
		/// <param name="info">The current CodeGeninfo.</param>
		/// <param name="codeFileInfo">The CodeFileInfo of the file that has to be checked</param>
		/// <param name="changeStateHash">The new change hash of the primary file</param>
		public UpdateRequiredResult IsUpdateRequiredForCodeHash(CodeGenInfo info, CodeFileInfo codeFileInfo, GuidHash? changeStateHash)
		{			
			try
			{
				FileProjectItem codeFileItem = codeFileInfo.FileProjectItem;
				// A missing code file or one not in the project gives CodeFileNotInProject. Any
				// exception gives Yes.
				if(File.Exists(codeFileInfo.FileName) && codeFileItem != null)
					return IsUpdateRequiredForChildHash(info.PrimaryFpi.IdGuid, codeFileItem.IdGuid, changeStateHash);
				else
					return UpdateRequiredResult.CodeFileNotInProject;	
			}
			catch(Exception e)
			{
				LoggingService.Error(e);
				FileErrorTask.AddFileError(info.PrimaryFileName, "Failed to validate if code generation is required.", e);
			}
			return UpdateRequiredResult.Yes;
		}

		public bool IsPrimaryFileDirty(FileProjectItem primaryFpi, GuidHash? primaryChangeStateHash, bool isRepoOwner)
		{
			var isDirty = false;
			
			// No hash, no tracked entry, or no stored hash all count as not dirty.
			if (primaryFpi != null && primaryChangeStateHash != null)
			{
				CodeGenFileChangeInfo primaryInfo = null;
				lock (SyncRoot)
				{
					codeGenFileChangeInfos.TryGetValue(primaryFpi.IdGuid, out primaryInfo);
				}

				if (primaryInfo != null)
				{
					var primaryInfoChangeHash = primaryInfo.ChangeHash;
					if (primaryInfoChangeHash != null)
					{
						if (isRepoOwner)
						{
						     return primaryChangeStateHash != primaryInfoChangeHash;
						}

						// Non-owners compare only the ToHighHash part of the two hashes, so a
						// difference confined to the rest of the GuidHash does not mark the file
						// dirty. Repo owners compare the full value.
						return (primaryChangeStateHash.Value.ToHighHash() != primaryInfoChangeHash.Value.ToHighHash());
					}
				}
			}
			
			return isDirty;
		}

		/// <summary>
		/// Updates the tracking information of a given CodeGenInfo and the tracker data.
		/// After this method was called for a given CodeGenInfo, <see cref="IsUpdateRequiredForCodeHash"/> 
		/// will return UpdateRequiredResult.No.
		/// </summary>
		/// <param name="info">The Info of the processed RecordItemsExporterTask</param>
		public void UpdatePrimaryFileChangeInfo(CodeGenInfo info)
		{
			// One timestamp is shared by the primary entry and all its children, so later
			// comparisons against write times are consistent across them. Files written after this
			// moment compare as newer.
			var ticks = System.DateTime.Now.ToFileTimeUtc();
			UpdatePrimaryFileChangeInfo(info, ticks);
			foreach (var codeFileInfo in info.CodeItems)
			{
				FileProjectItem child = codeFileInfo.FileProjectItem;
				if (child != null)
				{
                    UpdateChildFileChangeInfo(info.PrimaryFpi.IdGuid, child.IdGuid, GuidHash.FromLongs((long)codeFileInfo.CodeHash, 0), ticks, child.FileName);
				}
			}
		}

		private static bool ValidateFileProjectItem(FileProjectItem fpi)
		{
			var projectFpi = ProjectService.FindFileByID(fpi.IdGuid);
			// A directory path is accepted too, and the item found by id must belong to the same
			// project.
			return (File.Exists(fpi.FileName)||Directory.Exists(fpi.FileName))
				&& projectFpi != null && projectFpi.Project.IdGuid == fpi.Project.IdGuid;
		}
		
		private static UpdateRequiredResult IsUpdateRequiredForChildInfo(CodeGenFileChangeInfo primaryinfo, CodeGenFileChangeInfo childInfo, GuidHash? changeStateHash)
		{
			FileProjectItem codeFileItem = ProjectService.FindFileByID(childInfo.FileItemId);
			FileProjectItem primaryFileItem = ProjectService.FindFileByID(primaryinfo.FileItemId);
			
			UpdateRequiredResult result = UpdateRequiredResult.No;
			// Without an existing primary file there is nothing to generate from, so the result is
			// No. A missing code file gives CodeFileNotInProject instead.
			if (primaryFileItem == null || !File.Exists(primaryFileItem.FileName)) {
				if(LoggingService.IsTraceEnabled)
					LoggingService.Trace("Update not performed since the primary file is not in project or does not exist: " + primaryinfo.FileItemId);
				return UpdateRequiredResult.No;
			}
			
			if(codeFileItem == null || !File.Exists(codeFileItem.FileName)) 
			{
				if(LoggingService.IsTraceEnabled)
					LoggingService.Trace("Update required, the code file is not in project or doesn't exist: " + childInfo.FileItemId);
				return UpdateRequiredResult.CodeFileNotInProject;
			}
			using (StreamReader reader = FileReader.OpenFile(codeFileItem.FileName, StringTools.SafeUtf8Encoding))
			{
				// The reader is opened with SafeUtf8Encoding as the default. If the encoding it
				// reports for the file differs, the file is regenerated so it is rewritten in that
				// encoding.
				if (reader.CurrentEncoding.EncodingName != StringTools.SafeUtf8Encoding.EncodingName) 
				{
					if(LoggingService.IsTraceEnabled)
						LoggingService.Trace("Update required, the code file Encoding is not StringTools.SafeUtf8Encoding: " + codeFileItem.FileName);
					return UpdateRequiredResult.Yes;
				}
			}
			FileInfo info = new FileInfo(codeFileItem.FileName);
			var fileLastWriteTimeUtc = info.LastWriteTimeUtc.ToFileTimeUtc();
			// A lifted comparison with a null LastCodeGenTimeStamp is false, so an invalidated
			// entry reaches the next branch unless its length differs. A newer write time or a
			// different size always forces a full text compare.
			if(fileLastWriteTimeUtc > childInfo.LastCodeGenTimeStamp || info.Length != childInfo.FileLength)
			{				
				LoggingService.Trace("FullTextCompareRequired required, the code file has changed since last code gen: " + info.FullName);
				result = UpdateRequiredResult.FullTextCompareRequired;
			}
			else if(childInfo.LastCodeGenTimeStamp == null)
			{
				LoggingService.Trace("CodeHashCheckRequired the code file tracking info is invalidated: " + primaryFileItem.FileName);
				result = UpdateRequiredResult.CodeHashCheckRequired;
			}
			else if(childInfo.LastCodeGenTimeStamp != null && changeStateHash == null)
			{
				LoggingService.Trace("Update not required required, no file change since last code gen: " + info.FullName);
				result = UpdateRequiredResult.No;
			}			
			// Only No and CodeHashCheckRequired are refined by the hash. FullTextCompareRequired
			// is kept. With no hash and a timestamp present, the result stays No.
			if(result == UpdateRequiredResult.No || result == UpdateRequiredResult.CodeHashCheckRequired)
			{			
				if(changeStateHash != null)
				{
					result = (childInfo.ChangeHash == changeStateHash ? UpdateRequiredResult.No : UpdateRequiredResult.Yes);
					if(result == UpdateRequiredResult.No)
					{
						OpenedFile openedFile = FileService.GetOpenedFile(codeFileItem.FileName);
						// Unsaved edits in an open editor are not covered by the on-disk timestamp
						// and size, so a matching hash still needs a full text compare.
						if(openedFile != null && openedFile.IsDirty)
						{
							LoggingService.Trace("FullCodeHashCheckRequired required, the code file has changed since last code gen: " + info.FullName);
							result = UpdateRequiredResult.FullTextCompareRequired;
						}
					}
					if (LoggingService.IsTraceEnabled)
					{
						if(result == UpdateRequiredResult.Yes)
							LoggingService.Trace("Update required code file change hash is different: " + childInfo.FileItemId);
						else
							LoggingService.Trace("Update not required code file change hash is the same: " + childInfo.FileItemId);
					}
				}
			}
			return result;
		}
		

		private void ProjectService_SolutionClosing(object sender, SolutionEventArgs e)
		{
			// On a plain close nothing is written here. State is written when solution preferences
			// are saved.
			if(e.Solution.CloseForReload)
			{
				SaveState(e.Solution);
			}
		}

		private void ProjectService_SolutionPreferencesSaving(object sender, SolutionEventArgs e)
		{
			SaveState(e.Solution);
		}

		private void ProjectService_ProjectAdded(object sender, ProjectEventArgs e)
		{
			Init(e.Project);
		}

		
		private void ProjectService_SolutionLoaded(object sender, SolutionEventArgs e)
		{
			Init(ProjectService.OpenSolution);
		}
		
		private void Init(Solution solution) 
		{
			if(solution == null || solution.Projects == null)
				return;
			try 
			{
				foreach(var project in solution.Projects) 
				{
					Init(project);
				}
			}
			catch(Exception e) 
			{
				LoggingService.Error(e);
			}
		}
		
		private void Init(IProject project) 
		{
			if(project == null)
				return;
			// For example, "Tests.csproj" keeps its state in "Tests.csproj.rxuser".
			string file = project.FileName + ".rxuser";
			Init(file);
		}
		
		/// <summary>
		/// Load Tracking info from a file.
		/// </summary>
		private void Init(string cacheFileName) 
		{
			try
			{		
				lock(SyncRoot) 
				{
					if(!File.Exists(cacheFileName))
						return;
					// All projects load into one shared dictionary. An entry read later with the
					// same FileItemId replaces an earlier one.
					XmlDoc doc = XmlDoc.CreateFromString(StringTools.ReadUtf8StringFromFileOrStream(cacheFileName, null), false);
					if(!doc.HasChild("changestatecache"))
						return;
					XmlNode node = doc.GetChildren("changestatecache")[0];
					
					if(node.Children != null)
					{
						foreach(XmlNode child in node.Children)
						{
							var p = CodeGenFileChangeInfo.FromNode(child);
							if (p != null)
								codeGenFileChangeInfos[p.FileItemId] = p;
						}
					}
				}
			}
			catch (Exception e) {
				LoggingService.Error(e);
			}
		}
		
		
		private void SaveState(Solution solution) 
		{
			try 
			{
				foreach(var project in solution.Projects) 
				{
					// Missing and unknown projects get no state file.
					if(project is MissingProject || project is UnknownProject)
						continue;
					SaveState(project);
				}
			}
			catch(Exception e) 
			{
				LoggingService.Error(e);
			}
		}
		
		
		private void SaveState(IProject p)
		{
			if(p == null)
				return;
			try 
			{
				lock(SyncRoot) 
				{
					string fileName = p.FileName + ".rxuser";
					XmlDoc doc = new XmlDoc("projectusersettings");
					XmlNode stateNode = new XmlNode(XmlNodeType.Element, "changestatecache", doc);
					doc.AddChild(stateNode);

					// Each project's file receives only the entries whose primary item belongs to
					// that project. The file is rewritten with just the change state cache.
					foreach(var info in codeGenFileChangeInfos.Values)
					{
						if(p.FindFileByID(info.FileItemId) != null)
						{
							XmlNode infoNode = info.CreateXmlNode(stateNode);
							stateNode.AddChild(infoNode);
						}
					}
					FileService.SafeFileSave(fileName, doc, true);
				}
			}
			catch (Exception e) {
				LoggingService.Error(e);
			}
		}
		
		
		private UpdateRequiredResult IsUpdateRequiredForRecordingFpi(FileProjectItem recFpi,GuidHash? changeStateHash, bool versionCheckRequired)
		{	
			var result = UpdateRequiredResult.PrimaryHashCheckRequired;
			
			// get changehash of the recording
			if(changeStateHash == null)
			{
				Addins.RecorderPrimaryViewContent recView = RecorderUtil.GetOpenedRecordingViewContent(recFpi.FileName);
				if(recView != null)
				{
					// The recording's hash is computed on the UI thread and assigned to the
					// parameter through the closure. If the view is not loaded, the hash stays
					// null and the file timestamp and size check is used instead.
					WorkbenchSingleton.SafeThreadCall(delegate ()
					{
						if(recView.IsLoaded)
							changeStateHash = recView.ItemRecorder.CurrentRecordTable.ComputeFullChangeStateHash();
					});
				}
			}
			
			if(changeStateHash == null)
				result = IsUpdateRequiredForPrimaryFileChange(recFpi.IdGuid, versionCheckRequired);
			else
				result = IsUpdateRequiredForPrimaryHash(recFpi.IdGuid, changeStateHash);			
			
			if (result == UpdateRequiredResult.No)
			{
				FileProjectItem recItemCodeFpi, repoItemCodeFpi,recLegacyItemCodeFpi, repoLegacyItemCodeFpi;
				RecorderUtil.GetRecordingCodeFpis(recFpi, out recItemCodeFpi, out repoItemCodeFpi, out recLegacyItemCodeFpi, out repoLegacyItemCodeFpi);
				// repoLegacyItemCodeFpi is required to exist above but is not part of the change
				// check.
				var codeFpis = new FileProjectItem[]{recItemCodeFpi, repoItemCodeFpi, recLegacyItemCodeFpi};
				bool notUsingLegacy = String.IsNullOrEmpty(recFpi.DependentUponID);
				// When DependentUponID is empty, both legacy code items must exist as well as the
				// two main ones. Otherwise the code is reported as not in the project.
				if(recItemCodeFpi == null || repoItemCodeFpi == null || (notUsingLegacy && (recLegacyItemCodeFpi == null || repoLegacyItemCodeFpi == null)))
				{
					if(LoggingService.IsTraceEnabled)
						LoggingService.Trace("Update required. The code file doesn't Exist or isn't in project: " + recFpi.FileName);
					return UpdateRequiredResult.CodeFileNotInProject;
				}
				// have to check the recording first because if it has not changed, no need to check any other. 						
				foreach(var codeFpi in codeFpis)
				{
					if(codeFpi != null) {
						result = IsUpdateRequiredForChildFileChange(recFpi.IdGuid, codeFpi.IdGuid);
						if(result != UpdateRequiredResult.No) {
							break;
						}
					}
				}
			}
			return result;
		}
		
		private UpdateRequiredResult IsUpdateRequiredForRepositoryFpi(FileProjectItem repoFpi,GuidHash? changeStateHash, bool versionCheckRequired)
		{	
			UpdateRequiredResult result = UpdateRequiredResult.PrimaryHashCheckRequired;
			
			// get changehash of the repo
			if(changeStateHash == null)
			{			
				WorkbenchSingleton.SafeThreadCall(delegate()
				{
					AbstractViewContentWithRepository repoView = RepositoryUtil.GetOpenedRepositoryViewContent(repoFpi.FileName, null);
					if(repoView != null && repoView.IsLoaded)
						changeStateHash = GuidHash.FromLongs(0L, repoView.Repository.ComputeChangeStateHash());
				});
			}
			if(changeStateHash == null)
				result = IsUpdateRequiredForPrimaryFileChange(repoFpi.IdGuid, versionCheckRequired);
			else
				result = IsUpdateRequiredForPrimaryHash(repoFpi.IdGuid, changeStateHash);				
			if (result == UpdateRequiredResult.No)
			{
				FileProjectItem repoItemCodeFpi = RepositoryUtil.GetRepoCodeFpi(repoFpi);
				FileProjectItem repoItemImageFpi = RepositoryUtil.GetRepoImageFpi(repoFpi);
				// The image item must exist, but only the code item is checked for changes.
				if(repoItemCodeFpi == null || repoItemImageFpi == null)
				{
					if(LoggingService.IsTraceEnabled)
						LoggingService.Trace("Update required. The repository code file isn't in the project: " + repoFpi.FileName);
					return UpdateRequiredResult.CodeFileNotInProject;
				}
				return IsUpdateRequiredForChildFileChange(repoFpi.IdGuid, repoItemCodeFpi.IdGuid);
			}
			return result;
		}

		private UpdateRequiredResult IsUpdateRequiredForPrimaryHash(string primaryFileId, GuidHash? changeStateHash) 
		{
			return IsUpdateRequiredForInfoId(primaryFileId, null, changeStateHash, false);
		}
		
		private UpdateRequiredResult IsUpdateRequiredForPrimaryFileChange(string primaryFileId, bool versionCheckRequired) 
		{
			return IsUpdateRequiredForInfoId(primaryFileId, null, null, versionCheckRequired);
		}
		
		private UpdateRequiredResult IsUpdateRequiredForChildFileChange(string primaryFileId, string childFileId) 
		{
			// have to pass false for the versionCheckRequired argument, it doesn't matter because we don't look
			// at the primary item because we pass null for the changestatehash
			return IsUpdateRequiredForInfoId(primaryFileId, childFileId, null, false);
		}

		private UpdateRequiredResult IsUpdateRequiredForChildHash(string primaryFileId, string childFileId, GuidHash? changeStateHash) 
		{
			return IsUpdateRequiredForInfoId(primaryFileId, childFileId, changeStateHash, false);
		}
		
		/// <summary>
		/// Determines if a file needs to be updated based on file info, tracking info and change state hash.
		/// </summary>
		/// <param name="primaryFileId">ID of the primary file.</param>
		/// <param name="childFileId">If not null the method checks the change state of the child file instead of the primary file.</param>
		/// <param name="changeStateHash">Hash calculated based on the current content of the opened repository.
		/// Default value if passed if no repository is opened.</param>
		/// <param name="versionCheckRequired">Whether the version of the primary file has to be checked.</param>
		/// <returns>true if an update is required.</returns>
		private UpdateRequiredResult IsUpdateRequiredForInfoId(string primaryFileId, string childFileId, GuidHash? changeStateHash, bool versionCheckRequired) 
		{
			// These are fallback results, chosen from which of the hash and the child id were
			// passed. They are returned unchanged when no primary entry exists or an exception is
			// caught: hash without child gives CodeHashCheckRequired, hash with child gives Yes,
			// neither gives PrimaryHashCheckRequired, and child without hash gives
			// CodeHashCheckRequired.
			var result = UpdateRequiredResult.Yes;
			if(changeStateHash != null && childFileId == null)
			{
				// The primary change hash is not null meaning we are working with rec or rep, but we were not able to locate the child id.
				// this can happen when the repo was removed in the recording. Then we just check against the primary change hash.
				result = UpdateRequiredResult.CodeHashCheckRequired;
			}	
			else if(changeStateHash != null && childFileId != null)
			{
				// if we have a hash for the primary file and an id for a child file, we check that file's hash.
				result = UpdateRequiredResult.Yes;
			}
			else if(childFileId == null)
				result = UpdateRequiredResult.PrimaryHashCheckRequired;
			else if(childFileId != null)
				result = UpdateRequiredResult.CodeHashCheckRequired;
			try {
				CodeGenFileChangeInfo primaryinfo;
				// this can happen if the user uses the visualstudio solution tree to add items to the project that have a recording extension
				lock(SyncRoot)
				{
					if(!codeGenFileChangeInfos.TryGetValue(primaryFileId, out primaryinfo))
					{
						// A non-null result from FromPrimaryFpiID is cached. Later
						// lookups then find the key and skip rebuilding it.
						primaryinfo = CodeGenFileChangeInfo.FromPrimaryFpiID(primaryFileId);
						if(primaryinfo != null)
							codeGenFileChangeInfos[primaryFileId] = primaryinfo;
					}
				}
				if (primaryinfo != null && childFileId != null)
				{
					CodeGenFileChangeInfo childInfo;
					lock(SyncRoot)
					{
						// The lock covers only the lookup. The child check below runs outside it.
						primaryinfo.ChildCodeItems.TryGetValue(childFileId, out childInfo);
					}
					if(childInfo != null)
					{
						result = IsUpdateRequiredForChildInfo(primaryinfo, childInfo, changeStateHash);						
					}
					else
					{
						// if we can't find the child info, but we find the parent info, this means either
						// the tracking file does not exist or the tracking file is not up to date.
						lock(SyncRoot)
						{
							// A missing child entry is reloaded from the tracking data under the
							// lock and looked up once more. If it is still absent, the code is
							// treated as untracked and regenerated.
							CodeGenFileChangeInfo.AddChildCodeItemsFromFile(primaryinfo);
							primaryinfo.ChildCodeItems.TryGetValue(childFileId, out childInfo);
						}
						if(childInfo != null)
						{
							result = IsUpdateRequiredForChildInfo(primaryinfo, childInfo, changeStateHash);
						}
						else
						{
							if(LoggingService.IsTraceEnabled)
								LoggingService.Trace("Update Required code has no tracking info: " + childFileId);
							return UpdateRequiredResult.Yes;	
						}
					}
				}
				else if(primaryinfo != null)
				{
					result = IsUpdateRequiredForPrimaryInfo(primaryinfo, changeStateHash, versionCheckRequired);								
				}
			}
			catch (Exception exp) {
				if(LoggingService.IsTraceEnabled)
					LoggingService.Trace("Update required something went wrong trying to check IsUpdateRequiredForInfoId : ");
				FileProjectItem item = ProjectService.FindFileByID(primaryFileId);
				if(item != null) 
				{
					FileErrorTask.AddFileError(item.FileName, "Failed to update code for file '{0}'. The file does not exist or is not in the project.", exp);
				}
				LoggingService.Error(exp);
			}
			return result;
		}
		
		
		private UpdateRequiredResult IsUpdateRequiredForPrimaryInfo(CodeGenFileChangeInfo primaryCodeGenInfo, GuidHash? changeStateHash, bool versionCheckRequired)
		{
			try 
			{
				FileProjectItem fpi = ProjectService.FindFileByID(primaryCodeGenInfo.FileItemId);
				if(fpi == null || !File.Exists(fpi.FileName))
				{
					if(LoggingService.IsTraceEnabled)
						LoggingService.Trace("Update not performed since file does not exist or is not in project: " + primaryCodeGenInfo.FileItemId);
					return UpdateRequiredResult.No;
				}
				UpdateRequiredResult result = UpdateRequiredResult.No;
				
				if(changeStateHash != null)
				{
					// check hash
					if(primaryCodeGenInfo.ChangeHash == null || primaryCodeGenInfo.ChangeHash != changeStateHash || primaryCodeGenInfo.LastCodeGenTimeStamp == null)
						result = UpdateRequiredResult.CodeHashCheckRequired;
					else
						result = UpdateRequiredResult.No;
					if (LoggingService.IsTraceEnabled)
					{
						if(result == UpdateRequiredResult.CodeHashCheckRequired)
							LoggingService.Trace("CodeHashCheckRequired required the primary file change hash is different or the tracking info is invalidated: " + fpi.FileName);
						else
							LoggingService.Trace("Update not required, the primary file change hash is the same: " + fpi.FileName);
					}
				}
				else
				{
					// check for time stamp, size
					if(primaryCodeGenInfo.LastCodeGenTimeStamp == null)
					{
						if(LoggingService.IsTraceEnabled)
							LoggingService.Trace("CodeHashCheckRequired the primary file tracking info is invalidated: " + fpi.FileName);
						result = UpdateRequiredResult.CodeHashCheckRequired;
					}
					else
					{
						FileInfo info = new FileInfo(fpi.FileName);
						if(info.LastWriteTimeUtc.ToFileTimeUtc() > primaryCodeGenInfo.LastCodeGenTimeStamp || info.Length != primaryCodeGenInfo.FileLength)
						{
							if(LoggingService.IsTraceEnabled)
								LoggingService.Trace("PrimaryHashCheckRequired the primary file has changed since last code gen or the tracking info is invalidated: " + fpi.FileName);
							result = UpdateRequiredResult.PrimaryHashCheckRequired;
						}
						else if(versionCheckRequired)
						{
							// in this case the fpi is a recording or a repository
							string sourceVersion = "";
							if(fpi.IsRecording)
								sourceVersion = RecordTable.ResolveVersion(fpi.FileName);
							else
							     sourceVersion = Ranorex.Core.Repository.ElementRepository.ResolveVersion(fpi.FileName);
							// The file counts as current when the 4-part current version string
							// starts with the version stored in the file. Otherwise a code hash
							// check is required.
							result = (RanorexEnvironment.GetRanorexVersionString(4).StartsWith(sourceVersion) ? UpdateRequiredResult.No : UpdateRequiredResult.CodeHashCheckRequired);
							if (LoggingService.IsTraceEnabled)
							{
								if(result == UpdateRequiredResult.CodeHashCheckRequired)
									LoggingService.Trace("CodeHashCheckRequired required, the RanorexVersion is different then the current version: " + fpi.FileName);
								else
									LoggingService.Trace("Update not required, the RanorexVersion is the same as the current version: " + fpi.FileName);
							}
						}
					}
				}				
				// Recordings always go through the record table check, whatever the primary
				// result. That check may keep or replace the result.
				if(fpi.IsRecording)
				{
					if(!string.IsNullOrEmpty(fpi.DependentUponID))
					{
						FileProjectItem repoFpi = null;
						if(repoRefResolver.TryResolveForDependentUponID(fpi, out repoFpi, false) == ResolveResult.OK)
						{
							result = IsRecordTableUpdateRequired(primaryCodeGenInfo, fpi, repoFpi, result);
						}
						else
						{
							// An unresolved repository reference yields No with a file error.
							// ResolveAsync is started so RepoFpiResolved can handle the repository
							// once it is found.
							result = UpdateRequiredResult.No;
							FileErrorTask.AddFileError(fpi.FileName, "Failed to update code for file '{0}'. The referenced repository for the recording could not be found.", null);
							repoRefResolver.ResolveAsync(fpi, RecRepoCodeGenerator.Instance.RepoFpiResolved, false);
						}
					}
					else
					{														
						// Without DependentUponID, the recording itself is passed as the
						// repository item.
						result = IsRecordTableUpdateRequired(primaryCodeGenInfo, fpi, fpi, result);
					}
				}
				else if (result == UpdateRequiredResult.No)
				{
					if(LoggingService.IsTraceEnabled)
						LoggingService.Trace("Update not required primary file has not changed since last code gen : " + fpi.FileName);
				}			
				return result;
			} 				
			catch (Exception exp) {
				LoggingService.Error("Update required something went wrong trying to check IsUpdateRequiredForPrimaryInfo: ");
				LoggingService.Error(exp);
				FileProjectItem item = ProjectService.FindFileByID(primaryCodeGenInfo.FileItemId);
				if(item != null) 
				{
					FileErrorTask.AddFileError(item.FileName, "Failed to update code for file '{0}'. The file does not exist or is not in the project.", exp);
				}
				return UpdateRequiredResult.Yes;	
			}
		}
		
		
		private UpdateRequiredResult IsRecordTableUpdateRequired(CodeGenFileChangeInfo recInfo, FileProjectItem recFpi, FileProjectItem repoFpi, UpdateRequiredResult defaultResult)
		{
			var result = defaultResult;
			if(recFpi != null && repoFpi != null && File.Exists(recFpi.FileName) && File.Exists (repoFpi.FileName))
			{
				FileProjectItem recItemCodeFpi = RecorderUtil.GetRecordingCodeFpi(recFpi);
				FileProjectItem repoItemCodeFpi = RepositoryUtil.GetRepoCodeFpi(repoFpi);
				if(recItemCodeFpi == null || repoItemCodeFpi == null)
				{
					if(LoggingService.IsTraceEnabled)
						LoggingService.Trace("Update required, code file isn't in project.");
					result = UpdateRequiredResult.CodeFileNotInProject;
				}
				else if(defaultResult == UpdateRequiredResult.Yes || defaultResult == UpdateRequiredResult.CodeHashCheckRequired)
				{
					// do no additionaly checks
				}
				else
				{
					long? lastRepoCodeGenTimeFromFile = null;
					CodeGenFileChangeInfo repoItemCodeInfo;
					lock(SyncRoot)
					{
						codeGenFileChangeInfos.TryGetValue(repoFpi.IdGuid, out repoItemCodeInfo);					
					}
					if(repoItemCodeInfo != null)
					{
						if(repoItemCodeInfo.LastCodeGenTimeStamp != null)
						{
							// Check if the repo has changed after the last code generation.
							// If the last code gen time stamp for the repo code file itself is bigger than the
							// the last codegen time for the recording itself use this, since this means the repo has			
							// been changed since we codegen'ed it, this should not happen usually, but can.
							// Other wise we use the last change date of the code file itself.
							if(repoItemCodeInfo.LastCodeGenTimeStamp > recInfo.LastCodeGenTimeStamp && 
							   repoItemCodeInfo.LastCodeGenTimeStamp != null)
							{
								lastRepoCodeGenTimeFromFile = repoItemCodeInfo.LastCodeGenTimeStamp;
							}						
							// Get it from the actual file.
							FileInfo repoItemCodeInfo_fileInfo = new FileInfo(repoItemCodeFpi.FileName);
							var ticksLoacl = repoItemCodeInfo_fileInfo.LastWriteTimeUtc.ToFileTimeUtc();
							// compare it with the maximum time between
							if(lastRepoCodeGenTimeFromFile == null || lastRepoCodeGenTimeFromFile < ticksLoacl)							
								lastRepoCodeGenTimeFromFile = ticksLoacl;
						}
						
						// now check if we the repository code file itself has change after the last codegen, we have
						// to codegen it again.
						if(lastRepoCodeGenTimeFromFile != null && lastRepoCodeGenTimeFromFile > recInfo.LastCodeGenTimeStamp)
						{
							if(LoggingService.IsTraceEnabled)
								LoggingService.Trace("CodeHashCheckRequired required, the referenced repo has changed since the last code gen or the tracking info is invalidated.");
							result = UpdateRequiredResult.CodeHashCheckRequired;
						}
						else
						{
							if(defaultResult == UpdateRequiredResult.No && LoggingService.IsTraceEnabled)
								LoggingService.Trace("Update not required, the repo hasn't changed for the recording since the last code gen.");
							
						}
					}
					else
					{
						if(LoggingService.IsTraceEnabled)
							LoggingService.Trace("CodeHashCheckRequired required, code file hasn't been tracked yet.");
						// this happens for example if the repo code file was not part of the current project before
						result = UpdateRequiredResult.CodeHashCheckRequired;
					}
				}
			}
			else 
			{
				if(LoggingService.IsTraceEnabled)
					LoggingService.Trace("Update not performed since file does not exist or is not in project.");
				// An empty name is reported when no recording item is available.
				FileErrorTask.AddFileError(recFpi != null ? (recFpi.FileName ?? String.Empty) : String.Empty, "Failed to update code for file '{0}'. The file does not exist or is not in the project.", null);
				result = UpdateRequiredResult.No;
			}
			
			return result;
		}
		
		
		private void UpdateChildFileChangeInfo(string primaryFileId, string childFileId, GuidHash changeStateHash, long? codeGenTimeStamp, string fileName)
		{
			try 
			{
				lock(SyncRoot)
				{
					// If the file does not exist, Length throws after the entries are created. A
					// new child entry then keeps its initial values.
					FileInfo info = new FileInfo(fileName);
					CodeGenFileChangeInfo childInfo = null;
					CodeGenFileChangeInfo primaryinfo;
					if(!codeGenFileChangeInfos.TryGetValue(primaryFileId, out primaryinfo))
					{
						primaryinfo = new CodeGenFileChangeInfo(primaryFileId);
						codeGenFileChangeInfos[primaryFileId] = primaryinfo;
					}
					if(childFileId != null && !primaryinfo.ChildCodeItems.TryGetValue(childFileId, out childInfo))
					{
						childInfo = new CodeGenFileChangeInfo(childFileId);
						primaryinfo.ChildCodeItems[childFileId] = childInfo;
					}
					// A null child id only ensures the primary entry exists.
					if(childInfo != null)
						childInfo.SetValues(changeStateHash, codeGenTimeStamp, info.Length);
				}
			}
			catch(Exception e) 
			{
				LoggingService.Error(e);
			}
		}
		

		/// <summary>
		/// Stores info about the last codegen of the primary info.
		/// </summary>
		private void UpdatePrimaryFileChangeInfo(CodeGenInfo info, long? codeGenTimeStamp)
		{
			var fpiID =  info.PrimaryFpi.IdGuid;
			var changeHash = info.PrimaryChangeStateHash;
			var fi = new FileInfo(info.PrimaryFpi.FileName);
			try 
			{
				lock(SyncRoot)
				{
					CodeGenFileChangeInfo primaryinfo;
					if(!codeGenFileChangeInfos.TryGetValue(fpiID, out primaryinfo))
					{
						primaryinfo = new CodeGenFileChangeInfo(fpiID);
						codeGenFileChangeInfos[fpiID] = primaryinfo;
					}
					// A missing primary file makes Length throw. The exception is logged and the
					// entry is left as it was.
					primaryinfo.SetValues(changeHash, codeGenTimeStamp, fi.Length);
				}
			}
			catch(Exception e) 
			{
				LoggingService.Error(e);
			}
		}
	}
}
