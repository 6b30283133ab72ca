/*
 * Resolves which repository project item a recording project item depends on, and keeps the
 * recording's DependentUponID pointing at it. The public TryResolve runs a fixed chain of
 * strategies under a lock on the singleton, trying each one only while the previous left the
 * result Unresolved: default repository, moved or copied repository, DependentUponID in the
 * project, then in the solution, embedded repository, copied recording file, and finally missing
 * repository. When user interaction is allowed off the workbench thread, or when ResolveAsync is
 * used, the work is handed to the workbench thread through CallWrapper. Strategies may show
 * dialogs to copy, embed, link or merge a repository, and a result other than OK registers an
 * unresolved reference task for the recording.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common.Extensions;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs.Domain;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	///    Manages the resolving of repositories and assures integrity between recordings and repositories.
	/// </summary>
	public class RepositoryReferenceResolver
	{
		/// <summary>
		/// Packs one resolution request into a parameterless method so it can be run on the
		/// workbench thread; it keeps the result and repository item for a waiting caller and
		/// invokes at most one callback, the state-carrying one taking precedence.
		/// </summary>
		private class CallWrapper<S>
		{
			private readonly FileProjectItem recFpi;
			private readonly Action<ResolveResult, FileProjectItem, S> resolvedCallBackWithState;
			private readonly Action<ResolveResult, FileProjectItem> resolvedCallBack;
			private readonly S state;
			private readonly bool allowUserInteraction;

			/// <summary>
			/// Used by ResolveAsync&lt;S&gt;; the callback is not checked here because the public
			/// entry points already reject null.
			/// </summary>
			public CallWrapper(FileProjectItem recFpi, Action<ResolveResult, FileProjectItem, S> resolvedCallBackWithState, bool allowUserInteraction, S state)
			{
				if (recFpi == null)
				{
					throw new ArgumentNullException("recFpi");
				}
				this.recFpi = recFpi;
				this.resolvedCallBackWithState = resolvedCallBackWithState;
				this.allowUserInteraction = allowUserInteraction;
				this.state = state;
			}

			/// <summary>
			/// Also used with a null callback for the synchronous hand-off in TryResolve, where
			/// only Result and RepoFpi are read afterwards.
			/// </summary>
			public CallWrapper(FileProjectItem recFpi, Action<ResolveResult, FileProjectItem> resolvedCallBack, bool allowUserInteraction)
			{
				if (recFpi == null)
				{
					throw new ArgumentNullException("recFpi");
				}
				this.recFpi = recFpi;
				this.resolvedCallBack = resolvedCallBack;
				this.allowUserInteraction = allowUserInteraction;
			}

			#region Call properties

			public ResolveResult Result { get; private set; }

			public FileProjectItem RepoFpi { get; private set; }

			#endregion

			/// <summary>
			/// Result and RepoFpi are assigned before any callback runs, so a caller that waited
			/// for this call can read them once it returns.
			/// </summary>
			public void TryResolve()
			{
				FileProjectItem repoFpi;
				Result = Instance.TryResolve(recFpi, out repoFpi, allowUserInteraction);
				RepoFpi = repoFpi;

				if (resolvedCallBackWithState != null)
				{
					resolvedCallBackWithState(Result, repoFpi, state);
				}
				else
				{
					if (resolvedCallBack != null)
					{
						resolvedCallBack(Result, repoFpi);
					}
				}
			}
		}

		/// <summary>
		///    Singleton instance.
		/// </summary>
		public static readonly RepositoryReferenceResolver Instance = new RepositoryReferenceResolver();

		/// <summary>
		/// Shared record of moved, copied and renamed project items, used to follow a repository or
		/// recording to its new location.
		/// </summary>
		private static readonly RecRepoFpiChanges piChanges = RecRepoFpiChanges.Instance;

		/// <summary>
		/// Queues resolution on the workbench thread and returns at once; the callback later
		/// receives the result, the repository item and the caller's state. A null recFpi throws
		/// from the CallWrapper constructor before anything is queued.
		/// </summary>
		public void ResolveAsync<S>(FileProjectItem recFpi, Action<ResolveResult, FileProjectItem, S> resolvedCallBack, bool allowUserInteraction, S state)
		{
			if (resolvedCallBack == null)
			{
				throw new ArgumentNullException("resolvedCallBack");
			}

			var callWrapper = new CallWrapper<S>(recFpi, resolvedCallBack, allowUserInteraction, state);
			WorkbenchSingleton.SafeThreadAsyncCall(callWrapper.TryResolve);
		}

		/// <summary>
		/// Same as the generic overload but without state; the wrapper's type argument is object
		/// and its state stays unused.
		/// </summary>
		public void ResolveAsync(FileProjectItem recFpi, Action<ResolveResult, FileProjectItem> resolvedCallBack, bool allowUserInteraction)
		{
			if (resolvedCallBack == null)
			{
				throw new ArgumentNullException("resolvedCallBack");
			}

			var callWrapper = new CallWrapper<object>(recFpi, resolvedCallBack, allowUserInteraction);
			WorkbenchSingleton.SafeThreadAsyncCall(callWrapper.TryResolve);
		}

		/// <summary>
		/// These overloads never prompt the user.
		/// </summary>
		public ResolveResult TryResolve(FileProjectItem recFpi)
		{
			return TryResolve(recFpi, false);
		}

		public ResolveResult TryResolve(FileProjectItem recFpi, out FileProjectItem repoFpi)
		{
			return TryResolve(recFpi, out repoFpi, false);
		}

		public ResolveResult TryResolve(FileProjectItem recFpi, bool allowUserInteraction)
		{
			FileProjectItem repoFpi;
			return TryResolve(recFpi, out repoFpi, allowUserInteraction);
		}

		/// <summary>
		/// Main entry point: every other overload and CallWrapper end here, and repoFpi is null
		/// unless a strategy sets it.
		/// </summary>
		public ResolveResult TryResolve(FileProjectItem recFpi, out FileProjectItem repoFpi, bool allowUserInteraction)
		{
			if (recFpi == null)
			{
				throw new ArgumentNullException("recFpi");
			}

			// Dialogs may appear, so the whole resolution runs synchronously on the workbench
			// thread and its outputs are copied back to this caller.
			if (allowUserInteraction && WorkbenchSingleton.InvokeRequired)
			{
				var callWrapper = new CallWrapper<object>(recFpi, null, allowUserInteraction);
				WorkbenchSingleton.SafeThreadCall(callWrapper.TryResolve);
				repoFpi = callWrapper.RepoFpi;
				return callWrapper.Result;
			}

			// Serializes resolutions on the singleton so concurrent calls do not interleave
			// changes to DependentUponID and the task list.
			lock (this)
			{
				// Cancel is what is returned when the recording file is missing or the first
				// strategy throws; an exception in a later strategy leaves the previous Unresolved
				// in place.
				ResolveResult resolveResult = ResolveResult.Cancel;
				repoFpi = null;

				// Clears any earlier unresolved task for this recording; it is added again below
				// if this attempt does not end in OK.
				FileTaskBase.Remove<UnresolvedRepoReferenceTask>(recFpi.FileName);
				if (File.Exists(recFpi.FileName))
				{
					try
					{
						resolveResult = TryResolveForDefaultRepository(recFpi, out repoFpi);
						if (resolveResult == ResolveResult.Unresolved)
						{
							// The default strategy leaves repoFpi null when Unresolved, so the
							// current DependentUponID is looked up across all open projects to
							// give the moved-or-copied step a repository to start from.
							if (repoFpi == null)
							{
								repoFpi = ProjectService.FindFileByID(recFpi.DependentUponID);
							}
							// repoFpi is passed by ref here and may be replaced by the merge
							// target.
							resolveResult = TryResolveRepositoryMovedOrCopied(recFpi, ref repoFpi, allowUserInteraction);
						}
						if (resolveResult == ResolveResult.Unresolved)
						{
							resolveResult = TryResolveForDependentUponID(recFpi, out repoFpi, allowUserInteraction);
						}

						if (resolveResult == ResolveResult.Unresolved)
						{
							resolveResult = TryResolveForDependentUponIDInSolution(recFpi, out repoFpi, allowUserInteraction);
						}

						if (resolveResult == ResolveResult.Unresolved)
						{
							resolveResult = TryResolveForEmbeddedRepository(recFpi, out repoFpi);
						}

						if (resolveResult == ResolveResult.Unresolved)
						{
							resolveResult = TryResolveForRecordingFileCopied(recFpi, out repoFpi, allowUserInteraction);
						}

						if (resolveResult == ResolveResult.Unresolved)
						{
							resolveResult = TryResolveForMissingRepository(recFpi, out repoFpi, allowUserInteraction);
						}
					}
					catch (Exception e)
					{
						FileErrorTask.AddFileError(recFpi.FileName, "Failed to resolve the repository for '{0}'. ", e);
					}

					// Cancel as well as Unresolved leaves the recording listed as having an
					// unresolved repository reference.
					if (resolveResult != ResolveResult.OK)
					{
						UnresolvedRepoReferenceTask.Add(recFpi);
					}
				}
				else
				{
					FileErrorTask.AddFileError(recFpi.FileName, "Unable to resolve the repository for {0}. The recording file does not exist or cannot be found.", null);
				}

				return resolveResult;
			}
		}

		/// <summary>
		/// Resolves a given repository path. An empty name means the repository is embedded and
		/// yields OK with repoFpi null. A file already in some project resolves to the item in the
		/// recording's project; otherwise, if not restricted, the first found item is kept only to
		/// name its project in the dialog while the result stays Unresolved. An existing file
		/// outside all projects is added to a project, and a missing one goes through validation
		/// and an optional file picker.
		/// </summary>
		public ResolveResult TryResolveForRepositoryFileName(FileProjectItem recFpi, string repoFileName, bool restrictToRecProject, ref FileProjectItem repoFpi, bool allowUserInteraction)
		{
			repoFpi = null;
			ResolveResult resolveResult = ResolveResult.Unresolved;
			try
			{
				if (String.IsNullOrEmpty(repoFileName))
				{
					resolveResult = ResolveResult.OK;
				}
				else
				{
					//already in project
					var found = FpiUtil.FindAllFileProjectItems(repoFileName);
					if (found.Count > 0)
					{
						// The loop does not stop at the first match, so with several items in the
						// recording's project the last one wins.
						foreach (var foundFpi in found)
						{
							if (foundFpi.Project.IdGuid.Equals(recFpi.Project.IdGuid, StringComparison.OrdinalIgnoreCase))
							{
								repoFpi = foundFpi;
								resolveResult = ResolveResult.OK;
							}
						}

						if (!restrictToRecProject && resolveResult == ResolveResult.Unresolved)
						{
							repoFpi = found[0];
						}
					}
					else if (File.Exists(repoFileName))
					{
						resolveResult = TryResolveForRepositoryFileNameInProject(recFpi, repoFileName, ref repoFpi, allowUserInteraction);
					}
					else if (!File.Exists(repoFileName))
					{
						resolveResult = ValidateRepositoryFileExists(recFpi, repoFileName, ref repoFpi, allowUserInteraction);
					}
				}
			}
			catch (Exception e)
			{
				// Any exception turns into Cancel, so the dialog below is not shown.
				FileErrorTask.AddFileError(recFpi.FileName, "Failed to resolve the repository name for '{0}'. ", e);
				resolveResult = ResolveResult.Cancel;
			}

			// Still unresolved: the user is offered the copy option by default, with merge targets
			// listed as the project's default repository first and then the other repositories of
			// the recording's project sorted by file name.
			if (resolveResult == ResolveResult.Unresolved)
			{
				string resolvedProjectId = null;
				string resolvedProjectName = null;
				if (repoFpi != null)
				{
					resolvedProjectName = repoFpi.Project.Name;
					resolvedProjectId = repoFpi.Project.IdGuid;
				}

				var defaultRepoFpi = RepositoryUtil.FindDefaultRepoFpi(recFpi.Project);
				// Except keeps the default repository from being listed twice, and the Where below
				// drops null entries.
				var allRepoFpis = FpiUtil.FindAllRepoFpis(recFpi.Project).Except(defaultRepoFpi.ToEnumerable()).OrderBy(fpi => Path.GetFileName(fpi.FileName));
				var mergeTargets = defaultRepoFpi.ToEnumerable().Union(allRepoFpis).Where(mt => mt != null);
				resolveResult = TryAskUserForResolveSelection(recFpi, resolvedProjectId, resolvedProjectName, repoFileName, ResolveSelectionType.CopyRepository, false, out repoFpi, allowUserInteraction, mergeTargets);
			}

			// DependentUponID becomes the repository's ID, or is cleared when repoFpi is null or
			// not a repository, as in the empty-name case.
			if (resolveResult == ResolveResult.OK)
			{
				SetDependentUponId(recFpi, repoFpi);
			}

			return resolveResult;
		}

		/// <summary>
		/// Looks the DependentUponID up only inside the recording's own project and, if found,
		/// checks that its file exists, which may prompt the user.
		/// </summary>
		internal ResolveResult TryResolveForDependentUponID(FileProjectItem recFpi, out FileProjectItem repoFpi, bool allowUserInteraction)
		{
			repoFpi = recFpi.Project.FindFileByID(recFpi.DependentUponID);
			if (repoFpi != null)
			{
				return ValidateRepositoryFileExists(recFpi, repoFpi.FileName, ref repoFpi, allowUserInteraction);
			}

			//Check for external repository file
			var repoFileName = RecorderUtil.ResolveExternalRepositoryFilename(recFpi.FileName);
			// Falls back to the repository name stored in the recording file, restricted to the
			// recording's project and without prompting; any result other than OK, including
			// Cancel, becomes Unresolved so later strategies still run.
			if (TryResolveForRepositoryFileName(recFpi, repoFileName, true, ref repoFpi, false) == ResolveResult.OK)
			{
				return ResolveResult.OK;
			}

			return ResolveResult.Unresolved;
		}

		/// <summary>
		/// Overload for callers that do not need the repository name read from the recording.
		/// </summary>
		private static ResolveResult TryResolveForEmbeddedRepository(FileProjectItem recFpi, out FileProjectItem repoFpi)
		{
			string repoFileName;
			return TryResolveForEmbeddedRepository(recFpi, out repoFpi, out repoFileName);
		}

		/// <summary>
		/// The recording is its own repository when its file exists and names no external
		/// repository; DependentUponID is then cleared. The name read is returned so
		/// TryResolveForMissingRepository can continue with it.
		/// </summary>
		private static ResolveResult TryResolveForEmbeddedRepository(FileProjectItem recFpi, out FileProjectItem repoFpi, out string repoFileName)
		{
			repoFileName = string.Empty;
			repoFpi = null;

			if (File.Exists(recFpi.FileName))
			{
				//Check for embedded repository
				repoFileName = RecorderUtil.ResolveExternalRepositoryFilename(recFpi.FileName);
				if (string.IsNullOrEmpty(repoFileName))
				{
					repoFpi = recFpi;
					SetDependentUponId(recFpi, null);
					return ResolveResult.OK;
				}
			}

			return ResolveResult.Unresolved;
		}

		/// <summary>
		/// Merges the repository at sourceRepoFileName into targetRepoFpi and rebinds the recording
		/// to the target. A null target gives Unresolved; a failed merge or a repository that could
		/// not be loaded gives Cancel.
		/// </summary>
		private static ResolveResult TryResolveMergeRepo(FileProjectItem recFpi, FileProjectItem targetRepoFpi, string sourceRepoFileName, ref FileProjectItem resolvedFpi)
		{
			var openedRecordingViewContent = RecorderUtil.GetOpenedRecordingViewContent(recFpi.FileName);
			// While a binding switch is in progress for the open recording view, the target is
			// accepted as is, without merging.
			if (RepositoryBindingSwitchOperation.GetState(openedRecordingViewContent) != RepositoryBindingSwitchOperation.OperationState.None)
			{
				resolvedFpi = targetRepoFpi;
				return ResolveResult.OK;
			}

			if (targetRepoFpi != null)
			{
				ElementRepository sourceRepository;
				ElementRepository targetRepository;
				IDictionary<Guid, Guid> updateGlobalIdMap = null;

				var mergeRequired = RepositoryUtil.IsMergeRequired(targetRepoFpi.FileName, sourceRepoFileName, out targetRepository, out sourceRepository);
				if (mergeRequired && !RepositoryUtil.TryMergeRepository(targetRepository, sourceRepository, out updateGlobalIdMap))
				{
					return ResolveResult.Cancel;
				}

				// Both repositories come from IsMergeRequired, so they are checked after the merge
				// decision and also when no merge was needed.
				if (sourceRepository == null || targetRepository == null)
				{
					return ResolveResult.Cancel;
				}

				resolvedFpi = targetRepoFpi;
				SetDependentUponId(recFpi, resolvedFpi);
				//now the gui needs to be updated
				if (!updateGlobalIdMap.IsNullOrEmpty())
				{
					bool isAlreadyOpen;
					var recTable = RecorderUtil.GetOrOpenRecordTable(recFpi.FileName, out isAlreadyOpen);
					if (recTable != null)
					{
						// Record table changes are made on the workbench thread.
						WorkbenchSingleton.SafeThreadCall(recTable.UpdateRecordItemInfos, updateGlobalIdMap);

						// A table opened only for this update is written back to disk; an already
						// open one is left to its view.
						if (!isAlreadyOpen)
						{
							//Save the file if it is not opened
							FileService.SafeFileSave(recFpi.FileName, recTable.ToXmlDoc());
						}
					}
				}

				return ResolveResult.OK;
			}

			return ResolveResult.Unresolved;
		}

		/// <summary>
		/// Handles a repository that was moved or copied: only with user interaction and a known
		/// current repository item, otherwise Unresolved.
		/// </summary>
		private static ResolveResult TryResolveRepositoryMovedOrCopied(FileProjectItem recFpi, ref FileProjectItem repoFpi, bool allowUserInteraction)
		{
			if (repoFpi == null)
			{
				return ResolveResult.Unresolved;
			}

			var result = ResolveResult.Unresolved;
			if (allowUserInteraction)
			{
				//Find target repository
				FileProjectItem targetRepoFpi = null;
				// A recorded move of the DependentUponID item takes precedence over a recorded
				// copy; the change's target item is then looked up in the recording's project.
				var projectItemChange = piChanges.MovedFpis.FindByID(recFpi.DependentUponID) ?? piChanges.CopiedFpis.FindByID(recFpi.DependentUponID);
				if (projectItemChange != null)
				{
					targetRepoFpi = recFpi.Project.FindFileByID(projectItemChange.TargetItem.IdGuid);
				}

				// Without a recorded change, the recording's project is searched for a repository
				// with the same repository ID, then the same root folder ID.
				if (targetRepoFpi == null)
				{
					targetRepoFpi = GetTargetRepoFpi(recFpi.Project, repoFpi);
				}

				//try to merge both repositories
				if (targetRepoFpi != null)
				{
					// The old repository file is merged into the target, and on OK repoFpi becomes
					// the target.
					result = TryResolveMergeRepo(recFpi, targetRepoFpi, repoFpi.FileName, ref repoFpi);
				}
			}

			return result;
		}

		/// <summary>
		/// Without user interaction the recording is marked unresolved, the user is warned about
		/// the listed errors and Cancel is returned. With interaction the dialog's choice is
		/// applied; closing it any other way than OK gives Cancel.
		/// </summary>
		private static ResolveResult TryAskUserForResolveSelection(FileProjectItem recFpi, string repoProjectId, string targetProjectName, string targetRepoFileName, ResolveSelectionType defaultSelection, bool moveRecAvailable, out FileProjectItem resultRepoFpi, bool allowUserInteraction, IEnumerable<FileProjectItem> mergeTargets)
		{
			resultRepoFpi = null;
			ResolveResult retVal;
			if (allowUserInteraction)
			{
				using (ResolveRepositoryReferenceDialog resolveDia = new ResolveRepositoryReferenceDialog(recFpi, targetRepoFileName, targetProjectName, defaultSelection, moveRecAvailable, mergeTargets))
				{
					if (resolveDia.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.OK)
					{
						//Check the dialogResult
						retVal = TryResolveUserSelection(recFpi, repoProjectId, targetRepoFileName, resolveDia.ResolveSelection, out resultRepoFpi, resolveDia.MergeRepoTarget);

						// The code generator is notified with whatever result the selection
						// produced, OK or not.
						RecRepoCodeGenerator.Instance.RepoFpiResolved(retVal, resultRepoFpi);
					}
					else
					{
						retVal = ResolveResult.Cancel;
					}
				}
			}
			else
			{
				UnresolvedRepoReferenceTask.Add(recFpi);
				FileTaskBase.WarnUserAboutErrors();
				retVal = ResolveResult.Cancel;
			}

			return retVal;
		}

		/// <summary>
		/// Applies the dialog choice: copy, embed, link or merge. A branch succeeds only when its
		/// helper call succeeds, so a failed or unknown choice leaves Cancel. The open recording
		/// view's binding switch operation spans the whole block, and TryResolveMergeRepo checks
		/// that state to skip merging.
		/// </summary>
		private static ResolveResult TryResolveUserSelection(FileProjectItem recFpi, string repoProjectId, string targetRepoFileName, ResolveSelectionType resolveSelection, out FileProjectItem resultRepoFpi, FileProjectItem mergeTarget)
		{
			resultRepoFpi = null;
			var result = ResolveResult.Cancel;

			var containingProject = recFpi.Project;
			var recordingViewContent = RecorderUtil.GetOpenedRecordingViewContent(recFpi.FileName);
			using (var switchBinding = RepositoryBindingSwitchOperation.Begin(recordingViewContent))
			{
				//Copy
				if (resolveSelection == ResolveSelectionType.CopyRepository && RepositoryUtil.TryCopyRepository(containingProject, repoProjectId, targetRepoFileName, out resultRepoFpi))
				{
					// switchBinding may be null, in which case copy and link do not rebind the
					// view.
					if (switchBinding != null)
					{
						switchBinding.TryBindToFile(resultRepoFpi);
					}

					result = ResolveResult.OK;
				}
				//Embed
				else if (resolveSelection == ResolveSelectionType.EmbedRepository && RepositoryUtil.TryEmbedRepository(recFpi, targetRepoFileName, switchBinding))
				{
					resultRepoFpi = recFpi;
					result = ResolveResult.OK;
				}
				//Link
				else if (resolveSelection == ResolveSelectionType.LinkRepository && RepositoryUtil.TryLinkRepository(containingProject, targetRepoFileName, out resultRepoFpi))
				{
					if (switchBinding != null)
					{
						switchBinding.TryBindToFile(resultRepoFpi);
					}

					result = ResolveResult.OK;
				}
				//Merge
				else if (resolveSelection == ResolveSelectionType.MergeRepository)
				{
					IDictionary<Guid, Guid> guidMap;
					// The chosen repository file is merged into the merge target picked in the
					// dialog, so mergeTarget must be set for this choice.
					if (RepositoryUtil.TryMergeRepository(RepositoryUtil.GetOrOpenRepository(mergeTarget.FileName), RepositoryUtil.GetOrOpenRepository(targetRepoFileName), out guidMap))
					{
						// The open view's record table is preferred; otherwise the recording is
						// opened, and any GUID remap is applied and saved to disk.
						RecordTable recording = recordingViewContent?.RecordTable ?? RecorderUtil.GetOrOpenRecordTable(recFpi.FileName);
						if (!guidMap.IsNullOrEmpty())
						{
							recording.UpdateRecordItemInfos(guidMap);
							FileService.SafeFileSave(recFpi.FileName, recording.ToXmlDoc(), true);
						}

						resultRepoFpi = mergeTarget;
						result = ResolveResult.OK;
					}
				}

				// On success DependentUponID is updated and repository item IDs are made
				// consistent across the projects.
				if (result == ResolveResult.OK)
				{
					SetDependentUponId(recFpi, resultRepoFpi);
					RepositoryUtil.EnsureRepositoryFpiIdConsistency();
				}
			}

			return result;
		}

		/// <summary>
		/// A DependentUponID equal to the marker "projectdefaultrepository" asks for the project's
		/// default repository, which is added when absent; on success the marker is replaced by
		/// that repository's real ID.
		/// </summary>
		private static ResolveResult TryResolveForDefaultRepository(FileProjectItem recFpi, out FileProjectItem repoFpi)
		{
			repoFpi = null;

			var result = ResolveResult.Unresolved;
			if (recFpi.DependentUponID == "projectdefaultrepository")
			{
				//try insert project rdef
				repoFpi = RepositoryUtil.GetOrAddDefaultRepository(recFpi.Project);
				if (repoFpi != null)
				{
					result = ResolveResult.OK;
					SetDependentUponId(recFpi, repoFpi);
				}
			}

			return result;
		}

		/// <summary>
		/// Single place that writes DependentUponID from a resolved item; an empty ID is stored
		/// whenever the item is null or not a repository.
		/// </summary>
		private static void SetDependentUponId(FileProjectItem recFpi, FileProjectItem repoFpi)
		{
			if (repoFpi != null && repoFpi.IsRepository)
			{
				recFpi.DependentUponID = repoFpi.IdGuid;
			}
			else
			{
				recFpi.DependentUponID = string.Empty;
			}
		}

		/// <summary>
		/// Adds an existing repository file to a project. The target project is one whose directory
		/// contains the file's directory, considered only when that directory lies under the
		/// solution directory; with several matches the last one wins. Without a target project the
		/// result is Unresolved, and a failed add gives Cancel.
		/// </summary>
		private ResolveResult TryResolveForRepositoryFileNameInProject(FileProjectItem recFpi, string repoFileName, ref FileProjectItem repoFpi, bool allowUserInteraction)
		{
			var result = ResolveResult.Unresolved;

			//Create new Repository
			var dirName = Path.GetDirectoryName(FileUtility.NormalizePath(repoFileName));
			IProject targetProject = null;
			if (FileUtility.IsBaseDirectory(recFpi.Project.ParentSolution.Directory, dirName))
			{
				foreach (IProject project in recFpi.Project.ParentSolution.Projects)
				{
					if (FileUtility.IsBaseDirectory(project.Directory, dirName))
					{
						//check parent solution subdir
						targetProject = project;
					}
				}
			}

			if (targetProject != null)
			{
				////////////////////////////////////
				//Create sub-directories first

				//set the common parent project
				var folders = new Stack<DirectoryInfo>();
				var normalizedProjectDir = FileUtility.NormalizePath(targetProject.Directory);
				var folder = new DirectoryInfo(dirName);
				var targetNormalizedDir = new DirectoryInfo(normalizedProjectDir);

				var folderAdded = false;
				while (folder.FullName != targetNormalizedDir.FullName)
				{
					if (folder.FullName != folder.Root.FullName)
					{
						folders.Push(folder);
						folder = folder.Parent;
					}
					else
					{
						break;
					}
				}

				while (folders.Count > 0)
				{
					//Create normalizedFolder
					var newFolder = folders.Pop();
					var newFolderFpi = ProjectService.FindFile(newFolder.FullName);
					if (newFolderFpi == null)
					{
						newFolderFpi = new FileProjectItem(targetProject, ItemType.Folder, FileUtility.GetRelativePath(targetNormalizedDir.FullName, newFolder.FullName));
						ProjectService.AddProjectItem(targetProject, newFolderFpi, true, true, true);
						//Hack: otherwise the new folders are not being added to SD project
						targetProject.Save();
						folderAdded = true;
					}
				}

				//Update projectbrowser
				if (folderAdded)
				{
					ProjectNode projectNode = ProjectUtil.ProjectBrowserControl.FindProjectNode(targetProject, true);
					if (projectNode == null)
					{
						projectNode = ProjectUtil.ProjectBrowserControl.FindAndSelectProjectNode(targetProject);
					}

					if (projectNode != null)
					{
						projectNode.RecreateSubNodes();
					}
					else
					{
						ProjectUtil.ProjectBrowserControl.RefreshView();
					}
				}

				DirectoryNode targetNode;

				// A repository in a subdirectory is added under that directory's browser node,
				// otherwise under the project node.
				if (dirName != targetProject.Directory)
				{
					//create dir node
					targetNode = ProjectUtil.ProjectBrowserControl.FindDirectoryNode(dirName, false);
					if (targetNode == null)
					{
						targetNode = ProjectUtil.ProjectBrowserControl.FindAndSelectDirectoryNode(dirName);
					}
				}
				else
				{
					//create project node
					targetNode = ProjectUtil.ProjectBrowserControl.FindProjectNode(targetProject, false);
					if (targetNode == null)
					{
						targetNode = ProjectUtil.ProjectBrowserControl.FindAndSelectProjectNode(targetProject);
					}
				}

				repoFpi = RepositoryUtil.AddRepositoryToProject(repoFileName, targetProject, targetNode);
				if (repoFpi != null)
				{
					//Update dependentUponID
					recFpi.DependentUponID = repoFpi.IdGuid;

					// A repository placed in another project goes through the solution-wide
					// lookup, which restricts it to the recording's project and may prompt the
					// user.
					if (recFpi.Project.IdGuid != targetProject.IdGuid)
					{
						result = TryResolveForDependentUponIDInSolution(recFpi, out repoFpi, allowUserInteraction);
					}
					else
					{
						result = ResolveResult.OK;
					}
				}
				else
				{
					result = ResolveResult.Cancel;
				}
			}

			return result;
		}

		/// <summary>
		/// Wraps ValidateImpl and keeps the unresolved task in step with its result.
		/// </summary>
		private ResolveResult ValidateRepositoryFileExists(FileProjectItem recFpi, string repoFileName, ref FileProjectItem repoFpi, bool allowUserInteraction)
		{
			var retVal = ValidateImpl(recFpi, repoFileName, ref repoFpi, allowUserInteraction);
			if (retVal != ResolveResult.OK)
			{
				UnresolvedRepoReferenceTask.Add(recFpi);
				return retVal;
			}

			FileTaskBase.Remove<UnresolvedRepoReferenceTask>(recFpi.FileName);
			return retVal;
		}

		/// <summary>
		/// OK when a known item's file exists or the name is empty. Otherwise, with user
		/// interaction, the user may pick a repository file starting in the recording's directory,
		/// and the pick is resolved without restricting it to the recording's project; every other
		/// path gives Cancel.
		/// </summary>
		private ResolveResult ValidateImpl(FileProjectItem recFpi, string repoFileName, ref FileProjectItem repoFpi, bool allowUserInteraction)
		{
			if ((repoFpi != null && File.Exists(repoFileName)) || String.IsNullOrEmpty(repoFileName))
			{
				return ResolveResult.OK;
			}

			if (allowUserInteraction)
			{
				if (MessageService.AskQuestion("Unable to locate repository file\n'" + repoFileName + "'.\n\nWould you like to manually select a repository file?"))
				{
					using (var fileDialog = new OpenFileDialog())
					{
						fileDialog.Filter = string.Format("Ranorex Repository (*.{0})| *.{0}", FileExtensions.RepositoryExtension);
						fileDialog.RestoreDirectory = true;
						fileDialog.InitialDirectory = Path.GetDirectoryName(recFpi.FileName);
						if (fileDialog.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.OK)
						{
							repoFileName = fileDialog.FileName;
							return TryResolveForRepositoryFileName(recFpi, repoFileName, false, ref repoFpi, allowUserInteraction);
						}
					}
				}
			}

			return ResolveResult.Cancel;
		}

		/// <summary>
		/// Finds a repository from IDs stored in the recording file: first by repository ID in the
		/// recording's project, then in the other projects of the solution, then by root folder ID
		/// in the same order.
		/// </summary>
		private static FileProjectItem GetTargetRepoFpi(FileProjectItem recFpi)
		{
			var targetRepoId = RepositoryUtil.ResolveRepoID(recFpi.FileName);

			//search repo id in the static public variables
			FileProjectItem newParentFpi = recFpi.Project.FindRepoFpiByRepoId(targetRepoId);
			if (newParentFpi == null)
			{
				//hack until we have a better way to search for valid projects in an solution.
				foreach (var subProject in recFpi.Project.ParentSolution.Projects)
				{
					if (!subProject.IdGuid.Equals(recFpi.Project.IdGuid, StringComparison.OrdinalIgnoreCase))
					{
						if ((newParentFpi = subProject.FindRepoFpiByRepoId(targetRepoId)) != null)
						{
							break;
						}
					}
				}
			}

			string targetRepoRootId = null;
			if (newParentFpi == null)
			{
				//search in the file for the rootid public variable
				targetRepoRootId = RepositoryUtil.ResolveRootFolderID(recFpi.FileName);
				newParentFpi = recFpi.Project.FindRepoFpiByRepoRootId(targetRepoRootId);
			}

			// The other projects are searched by root folder ID only when that ID was read from
			// the recording.
			if (newParentFpi == null && targetRepoRootId != null)
			{
				foreach (var subProject in recFpi.Project.ParentSolution.Projects)
				{
					if (!subProject.IdGuid.Equals(recFpi.Project.IdGuid, StringComparison.OrdinalIgnoreCase))
					{
						if ((newParentFpi = subProject.FindRepoFpiByRepoRootId(targetRepoRootId)) != null)
						{
							break;
						}
					}
				}
			}

			return newParentFpi;
		}

		/// <summary>
		/// Looks only inside the given project, by the repository item's repository ID and then its
		/// root folder ID.
		/// </summary>
		private static FileProjectItem GetTargetRepoFpi(IProject project, FileProjectItem repoFpi)
		{
			var newParentFpi = project.FindRepoFpiByRepoId(RepositoryUtil.GetRepoId(repoFpi));
			if (newParentFpi == null)
			{
				newParentFpi = project.FindRepoFpiByRepoRootId(RepositoryUtil.GetRepoRootId(repoFpi));
			}
			return newParentFpi;
		}

		/// <summary>
		/// Last strategy: when the recording names an external repository, the IDs stored in the
		/// recording are tried first, then the file name itself, which may add the file, prompt or
		/// show the dialog.
		/// </summary>
		private ResolveResult TryResolveForMissingRepository(FileProjectItem recFpi, out FileProjectItem repoFpi, bool allowUserInteraction)
		{
			string repoFileName;
			var result = TryResolveForEmbeddedRepository(recFpi, out repoFpi, out repoFileName);

			if (result != ResolveResult.OK && !string.IsNullOrEmpty(repoFileName))
			{
				//Move & Copy recording file
				result = TryResolveForTargetRepoFpi(recFpi, ref repoFpi, allowUserInteraction, ref repoFileName);
				if (result == ResolveResult.OK)
				{
					SetDependentUponId(recFpi, repoFpi);
				}

				if (result == ResolveResult.Unresolved)
				{
					result = TryResolveForRepositoryFileName(recFpi, repoFileName, false, ref repoFpi, allowUserInteraction);
				}
			}

			return result;
		}

		/// <summary>
		/// Finds a repository through the recording's stored IDs and validates its file. The name
		/// of the found file is passed back; a valid repository in another project counts as
		/// Unresolved so the caller falls back to resolving by file name.
		/// </summary>
		private ResolveResult TryResolveForTargetRepoFpi(FileProjectItem recFpi, ref FileProjectItem repoFpi, bool allowUserInteraction, ref string repoFileName)
		{
			var result = ResolveResult.Unresolved;

			repoFpi = GetTargetRepoFpi(recFpi);
			if (repoFpi != null)
			{
				result = ValidateRepositoryFileExists(recFpi, repoFpi.FileName, ref repoFpi, allowUserInteraction);
				repoFileName = repoFpi.FileName;
				if (result == ResolveResult.OK && !repoFpi.Project.IdGuid.Equals(recFpi.Project.IdGuid, StringComparison.OrdinalIgnoreCase))
				{
					//we just recently have found a repository, that is not valid for the project.
					result = ResolveResult.Unresolved;
				}
			}

			return result;
		}

		/// <summary>
		/// Handles a recording created by copying another one: the repository named in the source
		/// recording is followed to its new path when it was renamed or copied too. If that path is
		/// not in the recording's project, the stored IDs are tried and the old repository merged
		/// into the result; otherwise, or when still Unresolved, the path is resolved by file name.
		/// </summary>
		private ResolveResult TryResolveForRecordingFileCopied(FileProjectItem recFpi, out FileProjectItem repoFpi, bool allowUserInteraction)
		{
			repoFpi = null;
			var result = ResolveResult.Unresolved;
			var copiedSource = piChanges.FindCopiedTargetFile(recFpi.FileName);
			if (copiedSource != null && File.Exists(copiedSource.SourceFile))
			{
				var repoFileName = RecorderUtil.ResolveExternalRepositoryFilename(copiedSource.SourceFile);
				string newRepositoryFile = null;
				var renameEventArgs = piChanges.FindSourceTargetFile(repoFileName);
				if (renameEventArgs != null)
				{
					newRepositoryFile = renameEventArgs.TargetFile;
				}

				// newRepositoryFile is null when the repository was not renamed, which also leads
				// into the ID-based lookup.
				if (recFpi.Project.FindFile(newRepositoryFile) == null)
				{
					result = TryResolveForTargetRepoFpi(recFpi, ref repoFpi, allowUserInteraction, ref newRepositoryFile);
					if (result == ResolveResult.OK)
					{
						result = TryResolveMergeRepo(recFpi, repoFpi, repoFileName, ref repoFpi);
					}
				}

				if (result == ResolveResult.Unresolved)
				{
					result = TryResolveForRepositoryFileName(recFpi, (newRepositoryFile ?? repoFileName), false, ref repoFpi, allowUserInteraction);
				}
			}

			return result;
		}

		/// <summary>
		///    Tries to resolve the <see cref="FileProjectItem">recording</see>'s repository. In this case the repository is
		///    searched within the containing <see cref="IProject">project's</see> parent solution
		/// </summary>
		/// <param name="recFpi">the recording to resolve</param>
		/// <param name="repoFpi">the resolved repository file, if the result is valid</param>
		/// <param name="allowUserInteraction">
		///    if set to <c>true</c> user interaction is allowed to resolve a reference. if set to
		///    <c>false</c> no user interaction is performed.
		/// </param>
		/// <returns></returns>
		private ResolveResult TryResolveForDependentUponIDInSolution(FileProjectItem recFpi, out FileProjectItem repoFpi, bool allowUserInteraction)
		{
			// Unlike TryResolveForDependentUponID, this looks the ID up across all open projects.
			repoFpi = ProjectService.FindFileByID(recFpi.DependentUponID);
			if (repoFpi == null)
			{
				return ResolveResult.Unresolved;
			}

			var result = TryResolveForRepositoryFileName(recFpi, repoFpi.FileName, true, ref repoFpi, allowUserInteraction);
			if (result == ResolveResult.OK)
			{
				// A null repoFpi passes a null name, which validation accepts as OK.
				result = ValidateRepositoryFileExists(recFpi, repoFpi != null ? repoFpi.FileName : null, ref repoFpi, allowUserInteraction);
			}

			if (result == ResolveResult.OK)
			{
				SetDependentUponId(recFpi, repoFpi);
			}

			return result;
		}
	}
}
