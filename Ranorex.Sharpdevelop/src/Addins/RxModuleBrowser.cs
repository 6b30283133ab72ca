/*
 * Hosts the module-browser tree in a user control and keeps it in step with the open solution, the
 * parser, the build and the debugger. Events from these sources are turned into refresh, clear and
 * per-file update jobs. A static queue runs those jobs on one background worker and cancels any
 * queued job that has the same ID. The static module maps of RxModuleDomVisitor are shared state,
 * and node removal and clearing must keep them in line with the tree. Renaming a node renames the
 * file or class behind it, and double-clicking opens that node's file, testing view or code line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Tree;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Threading;
using Ranorex.Sharpdevelop;
using Path = System.IO.Path;
using File = System.IO.File;
using FileService = ICSharpCode.SharpDevelop.FileService;

namespace Ranorex.Addins
{
	using Properties = ICSharpCode.Core.Properties;
	/// <summary>
	/// Description of ModuleBrowser.
	/// </summary>
	public partial class RxModuleBrowser : UserControl, IHasPropertyContent
	{
		#region Private Constants and Variables
		/// <summary>
		/// helper class for updating the various trees that reference more or less the same information.
		/// </summary>
		internal static partial class BackgroundUpdateQueue
		{
			// job names distinguish queued background tasks to prevent enqueing the same task multiple times.
			// If a task is already queued, the worker can identify this situation since the available jobs are all known

			/// <summary>
			/// Background worker instance.
			/// </summary>
			private static BackgroundJobQueueWorker backgroundWorker;

			/// <summary>
			/// Guards lazy creation of the worker and each lookup-and-change of the jobs map, so
			/// checking for an existing job ID and removing it happen as one step.
			/// </summary>
			private static readonly object workerSynch = new object();

			/// <summary>
			/// Maps each job ID to the context of the last job queued under that ID. EnqueueJob
			/// uses it to cancel a superseded job, and EnqueueRefreshModuleGroupsJob uses it to see
			/// whether a full refresh is still pending.
			/// </summary>
			private static readonly RxSyncDictionary<string, BackgroundJobContext> jobs = new RxSyncDictionary<string, BackgroundJobContext>();

			/// <summary>
			/// Each fixed ID allows one pending job of its kind at a time.
			/// </summary>
			private const string ClearModuleBrowserContentJobId = "ClearModuleBrowserContentJob";
			private const string RefreshModuleBrowserJobId = "RefreshModuleBrowserJob";
			private const string RefreshModuleGroupsJobId = "RefreshModuleGroupsJob";
			private const string RefreshTestingViewsJobId = "RefreshTestingViewsJob";
			/// <summary>
			/// This one is only a prefix: the file name is appended, e.g.
			/// "UpdateParserInformationJob : C:\p\Login.cs", so each file gets its own slot.
			/// </summary>
			private const string UpdateParserInformationJobId = "UpdateParserInformationJob : ";

			/// <summary>
			/// Gets the background worker.
			/// </summary>
			/// <value>The background worker.</value>
			private static BackgroundJobQueueWorker BackgroundWorker
			{
				// A worker is created only while the field is null. After disposal the same
				// instance keeps being returned, so the Disposed checks in the enqueue methods
				// make them return without queuing.
				get
				{
					lock (workerSynch)
					{
						// create background worker instance if none is available or disposed
						if (backgroundWorker == null)
						{
							backgroundWorker = new BackgroundJobQueueWorker("ModuleBrowser");
						}
					}

					return backgroundWorker;
				}
			}

			/// <summary>
			/// Queued when the solution closes. The worker is asked to stop its running jobs before
			/// the tree is emptied.
			/// </summary>
			public static void EnqueueClearModuleBrowserContentJob(BackgroundJobQueueWorker.BackgroundJob worker)
			{
				if (BackgroundWorker.Disposed)
				{
					return;
				}

				// cancel other running jobs first...
				BackgroundWorker.CancelAsync();

				EnqueueJob(worker, ClearModuleBrowserContentJobId);
			}

			internal static void DisposeBackgroundWorker()
			{
				BackgroundWorker.Dispose();
			}

			/// <summary>
			/// Uses the same cancel-then-queue order as the clear job. The queued delegate is the
			/// context-taking RefreshModuleBrowser overload.
			/// </summary>
			internal static void EnqueueRefreshModuleBrowserJob(BackgroundJobQueueWorker.BackgroundJob worker)
			{
				if (BackgroundWorker.Disposed)
				{
					return;
				}

				// cancel other running jobs first...
				BackgroundWorker.CancelAsync();

				EnqueueJob(worker, RefreshModuleBrowserJobId);
			}

			/// <summary>
			/// A full refresh already refreshes module groups, so a groups job is queued only if no
			/// full refresh is recorded in jobs or the recorded one was cancelled.
			/// </summary>
			internal static void EnqueueRefreshModuleGroupsJob(BackgroundJobQueueWorker.BackgroundJob worker)
			{
				if (BackgroundWorker.Disposed)
				{
					return;
				}

				// do nothing if a refresh module browser job is queued
				BackgroundJobContext runningJob;
				if (!jobs.TryGetValue(RefreshModuleBrowserJobId, out runningJob) || runningJob.Canceled)
				{
					EnqueueJob(worker, RefreshModuleGroupsJobId);
				}
			}

			/// <summary>
			/// Unlike the other enqueue methods, this one does not check Disposed itself;
			/// EnqueueJob does that check.
			/// </summary>
			internal static void EnqueueRefreshTestingViewsJob(BackgroundJobQueueWorker.BackgroundJob worker)
			{
				EnqueueJob(worker, RefreshTestingViewsJobId);
			}

			/// <param name="jobComplete">Optional callback for job completion.</param>
			internal static void EnqueueUpdateParserInformationJob(BackgroundJobQueueWorker.BackgroundJob worker, string fileName, BackgroundJobQueueWorker.JobCallback jobComplete = null)
			{
				EnqueueJob(worker, UpdateParserInformationJobId + fileName, jobComplete);
			}

			/// <param name="jobComplete">Optional callback for job completion.</param>
			private static void EnqueueJob(BackgroundJobQueueWorker.BackgroundJob worker, string jobId, BackgroundJobQueueWorker.JobCallback jobComplete = null)
			{
				if (BackgroundWorker.Disposed)
				{
					return;
				}

				// A job already registered under this ID is taken out of the map under the lock
				// and cancelled outside it. This keeps at most one context per ID in jobs, and it
				// is how a newer request supersedes an older one.
				BackgroundJobContext runningJob;
				lock (workerSynch)
				{
					if (jobs.TryGetValue(jobId, out runningJob))
					{
						jobs.Remove(jobId);
					}
				}

				if (runningJob != null)
				{
					runningJob.Cancel();
				}

				try
				{
					// The status bar text is posted asynchronously to the UI thread and set only
					// when no progress display is active, so enqueuing never blocks on the UI
					// thread.
					WorkbenchSingleton.SafeThreadAsyncCall(delegate
					                                       	{
					                                       		// update statusbar to somehow display update progress
					                                       		// this has to be executed on the main ui thread, a bad call will lead to exceptions while closing solutions...
					                                       		if (!WorkbenchSingleton.Workbench.StatusBar.InProgress)
					                                       		{
					                                       			WorkbenchSingleton.Workbench.StatusBar.SetMessage("Updating Module Browser");
					                                       		}
					                                       	});

					lock (workerSynch)
					{
						// The context returned by Enqueue is what gets stored, so a later
						// EnqueueJob with the same ID can cancel exactly this job. The completion
						// delegate hands that context and the caller's optional callback to
						// OnJobComplete.
						jobs.Add(jobId, BackgroundWorker.Enqueue(worker, jobId, delegate(BackgroundJobContext c)
						                                                        	{
						                                                        		OnJobComplete(c, jobComplete);
						                                                        	}, null));
					}
				}
				catch (ObjectDisposedException)
				{
					// if backgroundworker.Enqueue fails. We don't have to do anything here.
					LoggingService.Warn(
						"BackgroundUpdateQueue.EnqueueJob failed to enqueue - the worker has been disposed.");
				}
			}
		}

		/// <summary>
		/// Nodes selected at the previous selection change; their sources are cleared when the
		/// selection moves on.
		/// </summary>
		private readonly IList<TreeNodeAdv> oldSelectedNodes = new List<TreeNodeAdv>();
		/// <summary>
		/// The model inside the sorted tree model, used by ClearModuleBrowserContent to drop all
		/// nodes at once. The constructor's casts require the tree's model to be a SortedTreeModel
		/// that wraps this type.
		/// </summary>
		private readonly RanorexTreeModel treeModel;
		/// <summary>
		/// Set by ReadViewState when the solution has no stored expand state.
		/// SetModuleBrowserInitExpandStates resets it after applying the default expand states
		/// once.
		/// </summary>
		private bool initTree/* = false*/;
		/// <summary>
		/// The property node last opened by TryOpenPropertyNode. The deferred Loaded handler reads
		/// this field, not a local, when it selects the test variable.
		/// </summary>
		private ModuleBrowserPropertyNode moduleProperty/* = null*/;

		/// <summary>
		/// Matches testModuleBrowser.GetNodes and GetModuleFolderNodes, so RemoveNodes can query
		/// the same node set again after each removal.
		/// </summary>
		private delegate IList<ModuleBrowserNode> GetNodeDelegate(string fileName);

		#endregion

		#region Private method implementations

		/// <summary>
		/// ModuleBrowser constructor.
		/// </summary>
		public RxModuleBrowser()
		{
			// The handle is created before any event is wired. This lets the InvokeRequired checks
			// in ClearModuleBrowserContent and SetModuleBrowserInitExpandStates detect calls from
			// the background worker, since a control without a handle in its parent chain reports
			// false.
			base.CreateControl();

			InitializeComponent();

			SharpDevelopHelper.TestModuleBrowser = testModuleBrowser;
			treeModel = (RanorexTreeModel) ((SortedTreeModel) testModuleBrowser.TvTestModuleBrowser.Model).InnerModel;

			// Only solution-level events are wired here. The per-solution project, build, parser
			// and file events are attached in SolutionInitCompleted and detached in
			// UnRegisterEvents.
			FileService.SolutionInitCompleted += SolutionInitCompleted;
			ProjectService.SolutionLoaded += ProjectService_SolutionLoaded;
			ProjectService.SolutionPreferencesSaving += ProjectService_SolutionPreferencesSaving;

			testModuleBrowser.NodeRenaming += testModuleBrowser_NodeRenaming;
			testModuleBrowser.IsEditEnabledValueNeeded += testModuleBrowser_IsEditEnabledValueNeeded;
			testModuleBrowser.TvTestModuleBrowser.LeftButtonDoubleClick += TvTestModuleBrowser_LeftButtonDoubleClick;
			testModuleBrowser.CurrentModuleBrowserNodeChanged += TvTestModuleBrowser_SelectionChanged;
			testModuleBrowser.contextMenuItemOpen.Click += contextMenuItemOpen_Click;
			testModuleBrowser.contextMenuItemFindReferences.Click += contextMenuItemFindReferences_Click;
			testModuleBrowser.contextMenuItemProperties.Click += contextMenuItemProperties_Click;

			// Starting and stopping the debugger toggles the browser read-only, matching the edit
			// check in testModuleBrowser_IsEditEnabledValueNeeded.
			DebuggerService.DebugStarted += DebuggerService_DebugStarted;
			DebuggerService.DebugStopped += DebuggerService_DebugStopped;
		}

		private static void testModuleBrowser_IsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			// Label editing is allowed unless a debugger is both loaded and debugging; when no
			// debugger is loaded, the first operand alone enables it.
			e.Value = !DebuggerService.IsDebuggerLoaded || !DebuggerService.CurrentDebugger.IsDebugging;
		}

		/// <summary>
		/// threadsafe
		/// </summary>
		private static string RenameChildFpi(FileProjectItem fpi, FileProjectItem childFpi, string oldFileName, string newFileName)
		{
			// Returns the new path for a file that depends on fpi. It returns null when either
			// item is missing, when the child does not depend on fpi, or when the child's name
			// does not begin with the old base name plus a dot.
			if (fpi==null || childFpi == null)
				return null;

			if (!String.Equals(childFpi.DependentUponID, fpi.IdGuid, StringComparison.OrdinalIgnoreCase))
				return null;

			string oldattrname = Path.GetFileNameWithoutExtension(oldFileName);
			string newattrname = Path.GetFileNameWithoutExtension(newFileName);
			string dependent = Path.GetFileName(newFileName);
			string attrext = Path.GetExtension(childFpi.FileName);
			// The child's DependentUpon is pointed at the new parent file name before the new
			// child path is worked out, even when null is returned below.
			childFpi.DependentUpon = dependent;

			string possibleAttributeDescriptionName = Path.GetFileName(childFpi.VirtualName);

			if (possibleAttributeDescriptionName.StartsWith(oldattrname + "."))
			{
				// Example: with old "C:\p\Login.xyz", new "C:\p\SignIn.xyz" and child virtual name
				// "Login.UserCode.cs", the suffix is ".UserCode.cs", trimmed to ".UserCode". The
				// child's own extension is put back, giving "C:\p\SignIn.UserCode.cs".
				string suffix = possibleAttributeDescriptionName.Substring(oldattrname.Length);
				suffix = Path.GetFileNameWithoutExtension(suffix);
				return Path.Combine(Path.GetDirectoryName(newFileName), newattrname + suffix + attrext);
			}
			return null;
		}

		private static void contextMenuItemProperties_Click(object sender, EventArgs e)
		{
			var propertyPad = WorkbenchSingleton.Workbench.GetPad(typeof(PropertyPad));
			WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(propertyPad);
		}

		/// <summary>
		/// A new unit counts as a duplicate when one of its module GUIDs is already mapped to
		/// another file, both files are project items, their DependentUponID values differ or are
		/// both empty, and the other file's parse still declares that GUID. The caller then skips
		/// rebuilding nodes for the new unit.
		/// </summary>
		private static bool IsDuplicateModule(ICompilationUnit newUnit)
		{
			if (newUnit == null) return false;

			var allModuleGuids = RxTestingUtil.GetModuleGuids(newUnit, false, true, false);

			foreach (CaseInsensitiveString id in allModuleGuids)
			{
				string name;
				if (RxModuleDomVisitor.ModuleGuidToFileNameMap.TryGetValue(id, out name))
				{
					// A GUID that maps back to this same file comes from its own earlier parse,
					// not from a duplicate.
					if (name == newUnit.FileName)
						continue;

					var proj = newUnit.ProjectContent.Project as IProject;
					if (proj != null)
					{
						FileProjectItem newFpi = proj.FindFile(newUnit.FileName);
						FileProjectItem oldFpi = ProjectService.FindFile(name);

						if (newFpi != null && oldFpi != null)
						{
							if (newFpi.DependentUponID != oldFpi.DependentUponID ||
								String.IsNullOrEmpty(newFpi.DependentUponID) && String.IsNullOrEmpty(oldFpi.DependentUponID))
							{
								ParseInformation oldParseInfo = ParserService.GetParseInformation(name);

								// The map entry alone is not enough; the other file's current
								// parse must still declare the GUID before the new unit is
								// rejected.
								if (oldParseInfo != null && oldParseInfo.CompilationUnit != null && RxTestingUtil.GetModuleGuids(oldParseInfo.CompilationUnit, false, true, false).Any(modId => modId == id))
								{
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns false for a null node and for a root node with no parent. Cache entries for the
		/// node and its whole subtree are removed before it is detached, and then its former parent
		/// is handed to RemoveParentFolders.
		/// </summary>
		private static bool RemoveNode(ModuleBrowserNode node, bool notifyModel)
		{
			bool result = false;
			if (node != null)
			{
				if (node.Parent != null)
				{
					result = true;
					RanorexTreeNode parent = node.Parent;
					RemoveNodeFromCacheRecursive(node);
					parent.RemoveNode(node, notifyModel, true);

					TestModuleBrowser.RemoveParentFolders((ModuleBrowserNode) parent);
				}
			}
			return result;
		}

		/// <summary>
		/// Walks depth-first, handling a node's own GUID before every descendant's, so that no
		/// module map entry outlives its node.
		/// </summary>
		private static void RemoveNodeFromCacheRecursive(ModuleBrowserNode node)
		{
			if (node.RefId != null)
			{
				RemoveModuleFromCache(node.RefId);
			}
			foreach (ModuleBrowserNode child in node.Nodes)
			{
				RemoveNodeFromCacheRecursive(child);
			}
		}

		/// <summary>
		/// The GUID is first removed from its class name's set in the reverse map. This lookup must
		/// come first, because the GUID's ModuleGuidToClassNameMap entry, which gives that class
		/// name, is removed right after. Then each per-GUID map and the recorder drop it.
		/// </summary>
		private static void RemoveModuleFromCache(CaseInsensitiveString guid)
		{
			string name;
			ICollection<CaseInsensitiveString> guids;
			if (RxModuleDomVisitor.ModuleGuidToClassNameMap.TryGetValue(guid, out name))
			{
				if (RxModuleDomVisitor.ClassNameToModuleGuidsMap.TryGetValue((CaseInsensitiveString) name, out guids))
				{
					guids.Remove(guid);
				}
			}
			// remove entry from guid2name cache
			RxModuleDomVisitor.ModuleGuidToClassNameMap.Remove(guid);
			RxModuleDomVisitor.ModuleGuidToFullClassNameMap.Remove(guid);
			RxModuleDomVisitor.ModuleGuidToFileNameMap.Remove(guid);
			RxModuleDomVisitor.ModuleGuidToRelativePathMap.Remove(guid);
			RxModuleDomVisitor.ModuleGuidToPropertiesMap.Remove(guid);
			RxModuleDomVisitor.ModuleGuidToInternalProperties.Remove(guid);
			RxModuleDomVisitor.ModuleGuidToDocSummaryMap.Remove(guid);

			UpdateTreeNodeRecorder.Instance.Remove(guid);
		}

		private void DebuggerService_DebugStarted(object sender, EventArgs e)
		{
			testModuleBrowser.IsReadOnly = true;
		}
		private void DebuggerService_DebugStopped(object sender, EventArgs e)
		{
			testModuleBrowser.IsReadOnly = false;
		}
		/// <summary>
		/// Sources of the previous selection are released before the new selection's visible
		/// properties are collected into SelectedObjects. Nodes without visible properties add
		/// nothing, so an empty selection yields an empty array. The current selection is then kept
		/// for the next call.
		/// </summary>
		private void TvTestModuleBrowser_SelectionChanged(object sender, EventArgs e)
		{
			// Dispose old Containers
			oldSelectedNodes
				.Select(a => a.Tag)
				.Cast<object>()
				.Where(t => t is IHasItemSource)
				.Cast<IHasItemSource>()
				.ForEach(n => n.ClearSource());

			// Create a fresh oldSelectedNodes list
			oldSelectedNodes.Clear();
			var properties = new List<object>();
			var selectedNodes = testModuleBrowser.TvTestModuleBrowser.SelectedNodes;

			selectedNodes.ForEach(n =>
			                      	{
			                      		var node = n.Tag as IHasItemSource;
			                      		if (node != null)
			                      		{
			                      			var propertyContainer = node.Source as IVisibleProperties;
			                      			if (propertyContainer != null && propertyContainer.VisibleProperties != null)
			                      			{
			                      				properties.Add(propertyContainer.VisibleProperties);
			                      			}
			                      		}
			                      	});
			SelectedObjects = properties.ToArray();
			if (SelectedObjectsChanged != null)
				SelectedObjectsChanged();
			// keep new selected Nodes for next run
			oldSelectedNodes.AddRange(selectedNodes);
		}

		/// <summary>
		/// A rename goes through several checks, and any of them can set e.Cancel and restore the
		/// old text. The tree stays in update mode for the whole handler, and the finally ends it
		/// with a commit only when the rename was not cancelled.
		/// </summary>
		private void testModuleBrowser_NodeRenaming(object sender, LabelCancelEventArgs e)
		{
			ModuleBrowserNode node = e.Subject as ModuleBrowserNode;
			if (node == null)
			{
				e.Cancel = true;
				return;
			}

			try
			{
				WorkbenchSingleton.SafeThreadCall(testModuleBrowser.BeginUpdate);
				string newLabel, oldLabel;

				// First checks a module node's class name against all known full class names. The
				// inline assignments give the check its labels, and both labels are worked out
				// again below once the project item is known.
				TryRenameModuleBrowserModuleNode(e, oldLabel = e.OldLabel, newLabel = e.NewLabel);

				if (e.Cancel)
				{
					return;
				}

				FileProjectItem fpi = ProjectService.FindFile(node.FileName);

				if (fpi == null)
				{
					e.Cancel = true;
					return;
				}
				// FixName adjusts the label for the item, and studio module nodes get an
				// upper-case first letter before IsValidName runs; for example, "login" becomes
				// "Login".
				newLabel = FileNode.FixName(e.NewLabel, fpi);
				oldLabel = e.OldLabel;
				if (node is ModuleNodeStudio)
				{
					newLabel = StringTools2.UpCaseFirst(newLabel);
				}
				if (!FileNode.IsValidName(newLabel))
				{
					node.Text = oldLabel;
					e.Cancel = true;
					return;
				}
				node.Text = newLabel;

				// For a file that depends on a recording, the rename may have to go to the
				// recording itself. IsRecordingRenameNeeded decides, and fpi is then switched to
				// the parent item.
				if (!fpi.IsRecording)
				{
					FileProjectItem recfpi = ProjectService.FindFileByID(fpi.DependentUponID);

					if (recfpi != null)
					{
						if (recfpi.IsRecording)
						{
							// Changing a repository class name must be handled differently, since class name is not the same as file name
							// in this case it is used to rename the repository file
							if (RecAndRepoRenameMonitor.IsRecordingRenameNeeded(oldLabel, recfpi))
							{
								fpi = recfpi;
							}
						}
					}

					if (fpi == null)
					{
						node.Text = oldLabel;
						e.Cancel = true;
						return;
					}
				}

				// When code generation for the item is still pending, the rename waits for
				// CodeGenComplete. The handler removes itself on its first call, so it runs only
				// once, and it can still cancel the rename and restore the label.
				if (CodeGenTracker.Instance.IsUpdateRequiredForFileProjectItem(fpi, null, false) != UpdateRequiredResult.No)
				{
					EventHandler<CodeGenCompleteArgs> handler = null;
					handler = delegate
					          	{
					          		RecRepoCodeGenerator.Instance.CodeGenComplete -= handler;

					          		e.Cancel = !RenameNodeClassName(node, fpi, newLabel, oldLabel);
					          		if (e.Cancel)
					          		{
					          			node.Text = oldLabel;
					          		}
					          	};
					RecRepoCodeGenerator.Instance.CodeGenComplete += handler;
					RecRepoCodeGenerator.Instance.Enqueue(fpi, false, true, null);
				}
				else
				{
					e.Cancel = !RenameNodeClassName(node, fpi, newLabel, oldLabel);
				}

				if (e.Cancel)
				{
					node.Text = oldLabel;
				}
			}
			finally
			{
				WorkbenchSingleton.SafeThreadCall(delegate { testModuleBrowser.EndUpdate(!e.Cancel); });
			}
		}

		/// <summary>
		/// Only module nodes are checked here. A GUID without a known full class name can be
		/// renamed only if its file is a module group table; any other such node is refused.
		/// </summary>
		private void TryRenameModuleBrowserModuleNode(LabelCancelEventArgs e, string oldLabel, string newLabel)
		{
			ModuleBrowserModuleNode moduleBrowserModuleNode = e.Subject as ModuleBrowserModuleNode;
			if (moduleBrowserModuleNode == null)
			{
				return;
			}

			// Renaming a module's class name
			CaseInsensitiveString id = moduleBrowserModuleNode.RefId;
			if (!RxModuleDomVisitor.ModuleGuidToFullClassNameMap.ContainsKey(id))
			{
				if (("." + FileExtensions.ModuleGroupTableExtension).Equals(Path.GetExtension(moduleBrowserModuleNode.FileName), StringComparison.OrdinalIgnoreCase))
				{
					e.Cancel = !RenameNodeClassName(moduleBrowserModuleNode, ProjectService.FindFile(moduleBrowserModuleNode.FileName), newLabel, oldLabel);
				}
				else
				{
					e.Cancel = true;
				}
				return;
			}

			string fullName = RxModuleDomVisitor.ModuleGuidToFullClassNameMap[id];
			// Example: with full name "Tests.Login", old label "Login" and new label "SignIn",
			// LastIndexOf gives 6, Remove leaves "Tests.", and appending yields "Tests.SignIn".
			// The loop then refuses the rename if another GUID already has that full name.
			int firstIndex = fullName.LastIndexOf(oldLabel);

			if (firstIndex < 0)
			{
				e.Cancel = true;
				LoggingService.Fatal("Could not find class name in testModuleBrowser_NodeRenaming EventHandler.");
				return;
			}

			fullName = fullName.Remove(firstIndex, oldLabel.Length);
			fullName += newLabel;

			foreach (var item in RxModuleDomVisitor.ModuleGuidToFullClassNameMap)
			{
				if (item.Value == fullName && item.Key != id)
				{
					string fileName = RxModuleDomVisitor.ModuleGuidToFileNameMap[item.Key];
					e.Cancel = true;

					// The error dialog is shown 300 ms later through CallLater, not inside the
					// label-edit handler.
					WorkbenchSingleton.CallLater(300, delegate
					{
						MessageService.ShowError("Can not rename Module.\n\nFull Class Name '" + fullName + "' already exists in file '" + fileName + "'.");
					});

					break;
				}
			}
		}

		/// <summary>
		/// Module group tables are tried first. The file or class rename is tried only when the
		/// table rename does not apply or fails.
		/// </summary>
		private bool RenameNodeClassName(ModuleBrowserNode moduleBrowserNode, FileProjectItem fpi, string newLabel, string oldLabel)
		{
			return TryRenameModuleGroupTable(moduleBrowserNode, newLabel) ||
				   TryRenameModuleNode(moduleBrowserNode, fpi, newLabel, oldLabel);
		}

		/// <summary>
		/// Renames through the project browser node when one exists; otherwise it renames directly
		/// on disk, together with every related file. A dependent ("behind") file node is swapped
		/// for its parent so that the main file is renamed. Exceptions are logged and reported as
		/// false.
		/// </summary>
		private bool TryRenameModuleNode(ModuleBrowserNode moduleBrowserNode, FileProjectItem fpi, string newLabel, string oldLabel)
		{
			string originalFileName = fpi.FileName;
			string fileNameToBeRenamed = Path.Combine(Path.GetDirectoryName(moduleBrowserNode.FileName), newLabel + Path.GetExtension(fpi.FileName));

			AbstractProjectBrowserTreeNode abstractProjectBrowserTreeFileNode = WorkbenchSingleton.SafeThreadFunction<string, bool, AbstractProjectBrowserTreeNode>(Ranorex.Sharpdevelop.ProjectUtil.ProjectBrowserControl.FindNode, originalFileName, true);
			if (abstractProjectBrowserTreeFileNode != null)
			{
				FileNode fileNode = abstractProjectBrowserTreeFileNode as FileNode;
				if (fileNode != null && fileNode.FileNodeStatus==FileNodeStatus.BehindFile)
				{
					abstractProjectBrowserTreeFileNode = fileNode.Parent as AbstractProjectBrowserTreeNode;
				}
			}

			try
			{
				bool result = false;
				using (RecAndRepoRenameMonitor.EnterDisableContext())
				{
					if (abstractProjectBrowserTreeFileNode != null)
					{
						// Both extensions are stripped, so "Login.UserCode.cs" and "Login.xyz"
						// both give "Login". If the edited label differs, only the class name may
						// need renaming, and the early return then skips the save,
						// HandleFileRenamed and UpdateModuleName steps.
						string oldTreeviewLabel = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(fpi.FileName));

						// if treeview text is already updated, skip this...
						if (oldLabel.ToLowerInvariant() != oldTreeviewLabel.ToLowerInvariant())
						{
							// even if the treeview text is not changed - the class name could be changed and the code renaming is needed
							if (RecAndRepoRenameMonitor.IsClassCodeRenameNeeded(oldLabel, fpi))
							{
								RecAndRepoRenameMonitor.SetNewClassName(fpi.FileName, oldLabel, newLabel);
								return true;
							}
						}

						result = abstractProjectBrowserTreeFileNode.AfterLabelEdit(newLabel);

						// Folders have no class, so only non-folder nodes record the new class
						// name.
						if (result && !(moduleBrowserNode is ModuleBrowserFolderNode))
						{
							RecAndRepoRenameMonitor.SetNewClassName(fpi.FileName, oldLabel, newLabel);
						}
					}
					else
					{
						// Every related file must exist before anything is renamed, so a missing
						// file stops the rename before any file is touched.
						var allFiles = ProjectService.GetAllRelatedCodeFiles(originalFileName);

						// fileName must exist and all the dependent files must exist
						if (!File.Exists(originalFileName) || allFiles.Any(fname => !File.Exists(fname)))
						{
							MessageService.ShowMessageFormatted("Unable to rename file", "Unable to rename file '{0}'. File or dependent file does not exist.", originalFileName);
							return false;
						}

						if (!FileService.RenameFile(originalFileName, fileNameToBeRenamed, moduleBrowserNode is ModuleBrowserFolderNode))
						{
							return false;
						}
						result = true;
						// Each related file is moved to the path that RenameChildFpi computes from
						// the original and new parent names.
						foreach (string fname in allFiles)
						{
							FileProjectItem childFpi = ProjectService.FindFile(fname);
							string newFname = RenameChildFpi(fpi, childFpi, originalFileName, fileNameToBeRenamed);

							FileService.RenameFile(fname, newFname, FileUtility.IsDirectory(newFname));
						}
					}

					// After a successful rename, the project is saved, the rename monitor is told
					// about the move, and the browser's GUID-to-file mapping is updated to the new
					// path.
					if (result)
					{
						var fpiRenamed = ProjectService.FindFile(fileNameToBeRenamed);
						if (fpiRenamed != null)
						{
							fpiRenamed.Project.Save();
						}

						RecAndRepoRenameMonitor.HandleFileRenamed(new FileRenameEventArgs(originalFileName, fileNameToBeRenamed, false));

						// Update internal file and class dictionary
						testModuleBrowser.UpdateModuleName(moduleBrowserNode.RefId, fileNameToBeRenamed);
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				LoggingService.Error("Could not rename file '" + originalFileName + "'. " + ex);
			}
			return false;
		}

		/// <summary>
		/// Applies only to files with the module group table extension. The table's own Rename must
		/// succeed before the testing view and the test suites that use its groups are refreshed.
		/// </summary>
		private static bool TryRenameModuleGroupTable(ModuleBrowserNode moduleBrowserNode, string newLabel)
		{
			if (("." + FileExtensions.ModuleGroupTableExtension).Equals(Path.GetExtension(moduleBrowserNode.FileName), StringComparison.OrdinalIgnoreCase))
			{
				ModuleGroupTable moduleGroupTable = RxTestingUtil.GetModuleGroupTable(moduleBrowserNode.FileName);
				if (moduleGroupTable != null && moduleGroupTable.Rename(moduleBrowserNode.RefId, newLabel))
				{
					RxTestingUtil.UpdateTestingView(moduleGroupTable, false, true, false);
					RxTestingUtil.RefreshTestSuitesModuleGroups(moduleGroupTable);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Called from Dispose. It disposes the queue's worker, so later enqueue calls return
		/// without queuing, then detaches the service and tree handlers listed below.
		/// </summary>
		private void CleanUp()
		{
			BackgroundUpdateQueue.DisposeBackgroundWorker();

			FileService.SolutionInitCompleted -= SolutionInitCompleted;

			DebuggerService.DebugStarted -= DebuggerService_DebugStarted;
			DebuggerService.DebugStopped -= DebuggerService_DebugStopped;

			ProjectService.SolutionLoaded -= ProjectService_SolutionLoaded;
			ProjectService.SolutionPreferencesSaving -= ProjectService_SolutionPreferencesSaving;

			testModuleBrowser.IsEditEnabledValueNeeded -= testModuleBrowser_IsEditEnabledValueNeeded;
			testModuleBrowser.TvTestModuleBrowser.LeftButtonDoubleClick -= TvTestModuleBrowser_LeftButtonDoubleClick;
			testModuleBrowser.contextMenuItemOpen.Click -= contextMenuItemOpen_Click;
			testModuleBrowser.contextMenuItemFindReferences.Click -= contextMenuItemFindReferences_Click;
		}

		/// <summary>
		/// Expand state is saved into and restored from the solution preferences under
		/// "ModuleBrowserState".
		/// </summary>
		private void ProjectService_SolutionPreferencesSaving(object sender, SolutionEventArgs e)
		{
			StoreViewState(e.Solution.Preferences.Properties);
		}

		private void ProjectService_SolutionLoaded(object sender, SolutionEventArgs e)
		{
			ReadViewState(e.Solution.Preferences.Properties);
		}

		/// <summary>
		/// Runs the refresh directly on the calling thread under a wait dialog. This bypasses the
		/// queue and the GUI-build check, and because no context is passed, the 500 ms delay is
		/// skipped.
		/// </summary>
		private void ProjectService_BuildStarting(object sender, BuildEventArgs e)
		{
			using (AsynchronousWaitDialog.ShowWaitDialog(string.Format("Updating Test Files (*.{0};*.{1})", FileExtensions.TestSuiteExtension, FileExtensions.ModuleGroupTableExtension), false))
			{
				RefreshModuleBrowser(null);
			}
		}

		private void ProjectService_BuildFinished(object sender, BuildEventArgs e)
		{
			RefreshModuleBrowser();
		}

		/// <summary>
		/// Skipped during a GUI build. More than 50 changed files trigger one full refresh instead
		/// of per-file jobs. Otherwise one job is queued per file, followed by a closing job that
		/// refreshes module groups and testing views and, on completion, ends the update mode begun
		/// here.
		/// </summary>
		private void SmartParserUpdateService_ParseInformationsUpdated(object sender, SmartParseInformationEventArgs e)
		{
			if (WorkbenchSingleton.SafeThreadFunction(() => BuildEngine.IsGuiBuildRunning))
			{
				return;
			}

			var eParserInfos = e.ParserInfos;

			if (eParserInfos.Count > 50)
			{
				RefreshModuleBrowser();
				return;
			}

			LoggingService.Info($"OnParseInformationsUpdated eParserInfos count is ({eParserInfos.Count})");
			WorkbenchSingleton.SafeThreadCall(testModuleBrowser.BeginUpdate);

			// Both are shared by all jobs of this batch. Each file job overwrites the selection
			// snapshot before its update. The flag records whether any file job threw, which makes
			// the closing job skip its refresh and queue a full refresh instead.
			var selectedNodes = new TreeNodeAdv[0];
			var parserInfoJobsErrored = false;

			foreach (var parserInfo in eParserInfos)
			{
				var nextArgs = parserInfo;
				BackgroundUpdateQueue.EnqueueUpdateParserInformationJob(delegate(BackgroundJobContext context)
				{
					try
					{
						// The update itself runs on the UI thread; a context cancelled before it
						// gets there skips the file.
						WorkbenchSingleton.SafeThreadCall(delegate
						{
							if (context.Canceled)
							{
								return;
							}
							selectedNodes = testModuleBrowser.TvTestModuleBrowser.SelectedNodes.ToArray();
							UpdateModuleBrowserOnDomUpdate(context, nextArgs);
						});
					}
					catch (Exception ex)
					{
						context.Cancel();
						LoggingService.Error(ex);
						parserInfoJobsErrored = true;
					}
				}, nextArgs.Key);
			}

			BackgroundUpdateQueue.EnqueueUpdateParserInformationJob(delegate(BackgroundJobContext context)
			{
				if (!parserInfoJobsErrored)
				{
					RxTestingUtil.RefreshModuleGroups(testModuleBrowser, context, true);
					RxTestingUtil.RefreshTestingViewsOnDomUpdate(context);
				}
			}, "", delegate(BackgroundJobContext context)
			{
				WorkbenchSingleton.SafeThreadCall(delegate { testModuleBrowser.EndUpdate(!context.Canceled && !parserInfoJobsErrored); });

				if (!context.Canceled && !parserInfoJobsErrored)
				{
					WorkbenchSingleton.SafeThreadCall(delegate
														{
															try
															{
																// The selection is restored from the snapshot by
																// matching each node's Tag to a browser node and
																// selecting it again.
																foreach (TreeNodeAdv treeNodes in selectedNodes)
																{
																	ModuleBrowserNode node = null;
																	if (treeNodes.Tag != null)
																	{
																		node = treeNodes.Tag as ModuleBrowserNode;
																	}
																	if (node != null)
																	{
																		testModuleBrowser.SelectNode(node, true);
																	}
																}
															}
															catch (Exception ex)
															{
																LoggingService.Error(ex);
															}
														});
				}

				if (parserInfoJobsErrored)
				{
					RefreshModuleBrowser();
				}
			});
		}

		/// <summary>
		/// Marshals to the UI thread when called from the worker. The defaults are applied only
		/// once, after the first refresh that follows loading a solution without a saved expand
		/// state.
		/// </summary>
		private void SetModuleBrowserInitExpandStates()
		{
			if (InvokeRequired)
			{
				WorkbenchSingleton.SafeThreadCall(SetModuleBrowserInitExpandStates);
				return;
			}
			if (initTree)
			{
				initTree = false;
				testModuleBrowser.SetInitialExpandStates();
			}
		}

		/// <summary>
		/// Looks up the project for the renamed source file and retitles its project node to the
		/// new file name without extension.
		/// </summary>
		private void FileService_FileRenamed(object sender, FileRenameEventArgs e)
		{
			IProject project = ProjectService.GetProject(e.SourceFile);
			if (project != null)
			{
				ModuleBrowserProjectNode node = TestModuleBrowser.GetProjectNode((CaseInsensitiveString) project.IdGuid, testModuleBrowser);
				if (node != null)
				{
					node.Text = Path.GetFileNameWithoutExtension(e.TargetFile);
					node.NotifyNodesChanged();
				}
			}
		}

		/// <summary>
		/// Detaching first keeps handlers from being attached twice if initialisation completes
		/// again. The per-solution events are then wired and a full refresh is queued.
		/// </summary>
		private void SolutionInitCompleted(object sender, EventArgs e)
		{
			UnRegisterEvents();

			ProjectService.SolutionClosing += ProjectService_SolutionClosing;
			ProjectService.SolutionFolderRemoved += ProjectService_SolutionFolderRemoved;
			ProjectService.ProjectAdded += ProjectService_ProjectAdded;
			ProjectService.ProjectItemRemoved += ProjectService_ProjectItemRemoved;
			ProjectService.ProjectItemAdded += ProjectService_ProjectItemAdded;
			ProjectService.BuildStarting += ProjectService_BuildStarting;
			ProjectService.BuildFinished += ProjectService_BuildFinished;

			SmartParserUpdateService.ParseInformationsUpdated += SmartParserUpdateService_ParseInformationsUpdated;
			FileService.FileRenamed += FileService_FileRenamed;
			FileUtility.FileSaved += FileUtility_FileSaved;
			RefreshModuleBrowser();

		}

		private void FileUtility_FileSaved(object sender, FileNameEventArgs e)
		{
			if (Path.GetExtension(e.FileName).ToLowerInvariant() == ModuleGroupTable.FileExtensionWithDot)
			{
				RefreshModuleGroups();
			}
		}

		/// <summary>
		/// By operator precedence this reads as (a reference was removed and its node found) or (an
		/// item was removed and nodes for its file found). In either case testing views and module
		/// groups are refreshed; otherwise groups are refreshed only for module group table files.
		/// </summary>
		private void ProjectService_ProjectItemRemoved(object sender, ProjectItemEventArgs e)
		{
			if (e.ProjectItem is ReferenceProjectItem && RemoveNodeByGuid((CaseInsensitiveString) e.ProjectItem.IdGuid) || e.Reason == ProjectItemEventArgs.ReasonType.Removed && RemoveNodes(e.ProjectItem.FileName, testModuleBrowser.GetNodes))
			{
				RxTestingUtil.RefreshTestingViewsOnDomUpdate();
				RefreshModuleGroups();
				return;
			}

			RefreshModuleGroups(e);
		}

		private void RefreshModuleGroups(ProjectItemEventArgs e)
		{
			if (Path.GetExtension(e.ProjectItem.FileName) == ModuleGroupTable.FileExtensionWithDot)
				RefreshModuleGroups();
		}

		/// <summary>
		/// Reference items add their nodes and refresh testing views; every added item then goes
		/// through the module group table check.
		/// </summary>
		private void ProjectService_ProjectItemAdded(object sender, ProjectItemEventArgs e)
		{
			var reference = e.ProjectItem as ReferenceProjectItem;
			if (reference != null)
			{
				RxModuleDomProjectVisitor.AddReferenceNodes(e.Project, reference, testModuleBrowser);
				RxTestingUtil.RefreshTestingViewsOnDomUpdate();
			}

			RefreshModuleGroups(e);
		}

		private void ProjectService_ProjectAdded(object sender, ProjectEventArgs e)
		{
			if (e.Project == null)
			{
				return;
			}
			// Refresh all project nodes
			RefreshModuleBrowser();
		}

		/// <summary>
		/// Skipped during a GUI build; otherwise queued, and dropped by
		/// EnqueueRefreshModuleGroupsJob while a full refresh is pending.
		/// </summary>
		private void RefreshModuleGroups()
		{
			if (WorkbenchSingleton.SafeThreadFunction(() => BuildEngine.IsGuiBuildRunning))
			{
				return;
			}

			BackgroundUpdateQueue.EnqueueRefreshModuleGroupsJob(delegate(BackgroundJobContext context)
			{
				RxTestingUtil.RefreshModuleGroups(testModuleBrowser, context, true);
			});
		}

		/// <summary>
		/// Shared body of the queued full refresh and of the build-start refresh. The tree is
		/// emptied and rebuilt, then module groups and testing views are refreshed. The finally
		/// always ends update mode, committing only when not cancelled, and errors are logged
		/// rather than thrown to the worker.
		/// </summary>
		private void RefreshModuleBrowser(BackgroundJobContext context)
		{
			try
			{
				if (context != null)
				{
					// As a queued job, it waits before doing any work. A newer refresh request
					// cancels this job through EnqueueJob during the wait, and the check below
					// then returns, so a burst of requests ends in a single rebuild.
					ThreadOps.TracedSleep(500);
				}
				if (BackgroundJobContext.IsCanceled(context))
				{
					return;
				}

				try
				{
					WorkbenchSingleton.SafeThreadCall(testModuleBrowser.BeginUpdate);

					ClearModuleBrowserContent();

					RxTestingUtil.RefreshTestModuleBrowser(
						testModuleBrowser,
						true,
						true,
						false,
						true,
						true,
						context);

					RxTestingUtil.RefreshModuleGroups(
						testModuleBrowser,
						context,
						true);

					RxTestingUtil.RefreshTestingViewsOnDomUpdate(context);
				}
				finally
				{
					WorkbenchSingleton.SafeThreadCall(delegate
					                                  	{
						                                  	// The recorder is notified before EndUpdate, in the
						                                  	// same call on the UI thread.
						                                  	UpdateTreeNodeRecorder.Instance.Notify();
						                                  	testModuleBrowser.EndUpdate(!BackgroundJobContext.IsCanceled(context));
					                                  	});
					if (!BackgroundJobContext.IsCanceled(context))
					{
						// Do this after updateGuiRoutine to make sure nodes are built incl. subnodes
						SetModuleBrowserInitExpandStates();
					}
				}
			}
			catch (Exception ex)
			{
				LoggingService.Error(ex);
			}
		}

		private void StoreViewState(Properties memento)
		{
			ICollection<string> nodes = testModuleBrowser.TvTestModuleBrowser.GetNodeExpandListIds();
			memento.Set("ModuleBrowserState", nodes);
		}

		private void ReadViewState(Properties memento)
		{
			// A missing entry yields null. An empty expand list is then applied, and initTree
			// marks that defaults are needed after the next refresh.
			List<string> result = memento.Get<List<string>>("ModuleBrowserState", null);
			if (result == null)
			{
				initTree = true;
			}
			testModuleBrowser.TvTestModuleBrowser.SetNodeExpandList(result ?? new List<string>());
		}

		private void ProjectService_SolutionFolderRemoved(object sender, SolutionFolderEventArgs e)
		{
			// Only removed folders that are compilable projects trigger a refresh.
			if (e.SolutionFolder is CompilableProject)
				RefreshModuleBrowser();
		}

		/// <summary>
		/// Per-solution events are detached first, so no further updates are queued for the closing
		/// solution. During a non-cancellable close the tree is left as it is; otherwise a clear
		/// job is queued.
		/// </summary>
		private void ProjectService_SolutionClosing(object sender, EventArgs e)
		{
			UnRegisterEvents();

			if (WorkbenchSingleton.Workbench.IsNonCancellableClosing)
			{
				return;
			}

			BackgroundUpdateQueue.EnqueueClearModuleBrowserContentJob(delegate(BackgroundJobContext context)
			                                                          	{
			                                                          		try
			                                                          		{
			                                                          			WorkbenchSingleton.SafeThreadCall(testModuleBrowser.BeginUpdate);
			                                                          			ClearModuleBrowserContent();
			                                                          		}
			                                                          		finally
			                                                          		{
			                                                          			WorkbenchSingleton.SafeThreadCall(delegate { testModuleBrowser.EndUpdate(true); });
			                                                          		}
			                                                          	});
		}

		/// <summary>
		/// Mirrors the subscriptions made in SolutionInitCompleted. Removing a delegate that is not
		/// attached does nothing, so this may run before any subscription exists.
		/// </summary>
		private void UnRegisterEvents()
		{
			ProjectService.SolutionClosing -= ProjectService_SolutionClosing;
			ProjectService.SolutionFolderRemoved -= ProjectService_SolutionFolderRemoved;
			ProjectService.ProjectAdded -= ProjectService_ProjectAdded;
			ProjectService.ProjectItemAdded -= ProjectService_ProjectItemAdded;
			ProjectService.ProjectItemRemoved -= ProjectService_ProjectItemRemoved;
			ProjectService.BuildFinished -= ProjectService_BuildFinished;
			ProjectService.BuildStarting -= ProjectService_BuildStarting;
			SmartParserUpdateService.ParseInformationsUpdated -= SmartParserUpdateService_ParseInformationsUpdated;
			FileService.FileRenamed -= FileService_FileRenamed;
			FileUtility.FileSaved -= FileUtility_FileSaved;
		}

		private void contextMenuItemFindReferences_Click(object sender, EventArgs e)
		{
			RxTestingUtil.FindTestModuleReferences(testModuleBrowser.TvTestModuleBrowser.SelectedNode);
		}

		private void contextMenuItemOpen_Click(object sender, EventArgs e)
		{
			OpenModuleNodeView(testModuleBrowser.TvTestModuleBrowser.SelectedNode);
		}

		private void TvTestModuleBrowser_LeftButtonDoubleClick(object sender, TreeViewAdvEventArgs e)
		{
			OpenModuleNodeView(e.Node);
		}

		/// <summary>
		/// The Tag is cast directly to ModuleBrowserNode. Group nodes open the testing view, module
		/// nodes open their file, and only other nodes fall through to the property handler.
		/// </summary>
		private void OpenModuleNodeView(TreeNodeAdv selectedNode)
		{
			if (selectedNode != null)
			{
				var node = (ModuleBrowserNode)selectedNode.Tag;

				if (TryOpenGroupNode(node)) return;
				if (TryOpenModuleNode(node)) return;
				TryOpenPropertyNode(node);
			}
		}

		/// <summary>
		/// The file to open is the parent of the node's file when the first matching project item
		/// has a DependentUponID; otherwise it is the node's own file. Nothing opens when no
		/// project item is found or the file does not exist.
		/// </summary>
		private void TryOpenPropertyNode(ModuleBrowserNode node)
		{
			var moduleBrowserPropertyNode = node as ModuleBrowserPropertyNode;
			if (moduleBrowserPropertyNode != null)
			{
				moduleProperty = moduleBrowserPropertyNode;

				if (moduleProperty.FileName == null)
					return;

				IList<FileProjectItem> fpis = FpiUtil.FindAllFileProjectItems(moduleProperty.FileName);
				FileProjectItem attrFpi = null;
				string fileName = null;
				if (fpis.Count > 0)
				{
					FileProjectItem item = fpis[0];
					attrFpi = item;
					if (item != null && !string.IsNullOrEmpty(attrFpi.DependentUponID))
					{
						attrFpi = ProjectService.FindFileByID(attrFpi.DependentUponID);
						if (attrFpi != null)
						{
							fileName = attrFpi.FileName;
						}
					}
				}

				if (fileName == null)
					fileName = moduleProperty.FileName;

				if (attrFpi == null || !File.Exists(fileName))
					return;

				var viewContent = FileService.OpenFile(fileName);

				if (viewContent == null)
					return;

				// For a recording with a repository view, the test variable is selected now if the
				// view has loaded. Otherwise it is selected on the view's first Loaded event,
				// through a handler that removes itself.
				if (attrFpi.IsRecording)
				{
					var withRepoViewContent = viewContent as AbstractViewContentWithRepository;
					if (withRepoViewContent != null)
					{
						if (withRepoViewContent.IsLoaded)
						{
							RxTestingUtil.SelectTestVariable(moduleProperty, withRepoViewContent);
						}

						else
						{
							EventHandler handler = null;
							handler = (sender, e) =>
							{
								withRepoViewContent.Loaded -= handler;
								RxTestingUtil.SelectTestVariable(moduleProperty, withRepoViewContent);
							};

							withRepoViewContent.Loaded += handler;
						}
						return;
					}
				}

				// Module group views open the data binding dialog for the parent group and this
				// property; any other view jumps to the property's code line.
				var moduleGroupsViewContent = viewContent as ModuleGroupsViewContent;
				if (moduleGroupsViewContent != null)
				{
					ModuleGroupsEditor editor = RxTestingUtil.GetModuleGroupsEditorByViewContent(moduleGroupsViewContent);
					if (editor != null)
					{
						var moduleGroupNode = moduleProperty.Parent as ModuleBrowserGroupNode;
						if(moduleGroupNode != null)
						{
							editor.OpenModuleGroupDataBindingDialog( moduleGroupNode.RefId, moduleProperty.RefId);
						}
					}
					return;
				}

				CodeGenUtil.JumpToCodeLine(viewContent, moduleProperty.CodeLinePos);
			}
		}

		/// <summary>
		/// Any group node counts as handled, even when its project is not found, so it never falls
		/// through to the module or property handlers.
		/// </summary>
		private static bool TryOpenGroupNode(ModuleBrowserNode node)
		{
			// try to open Testing View
			if (node is ModuleBrowserGroupNode)
			{
				ModuleBrowserProjectNode projectNode = TestModuleBrowser.GetProjectNode(node);
				IProject project = ProjectService.OpenSolution.FindProjectByIdGuid(projectNode.RefId.ToString());

				if (project != null)
				{
					RxTestingUtil.OpenTestingView(RxTestingUtil.GetModuleGroupsFileName(project), node.RefId);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Module nodes are likewise handled once matched. The file opens only if the project is in
		/// the solution and the GUID maps to an existing file.
		/// </summary>
		private static bool TryOpenModuleNode(ModuleBrowserNode node)
		{
			// try to open rec/repo file
			if (node is ModuleBrowserModuleNode)
			{
				ModuleBrowserProjectNode projectNode = TestModuleBrowser.GetProjectNode(node);
				IProject project;
				if ((project = ProjectService.OpenSolution.FindProjectByIdGuid(projectNode.RefId.ToString())) != null)
				{
					string fileName=RxTestingUtil.GetFileNameByModuleGuid(node.RefId);
					if (fileName != null && File.Exists(fileName))
					{
						FileService.OpenFile(fileName);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds all nodes that reference the changed parser info.
		/// Modifies these nodes to reflect the new module descriptions.
		/// </summary>
		/// <param name="parserInfo">The parserInfo that was modified.</param>
		private void UpdateModuleBrowserOnDomUpdate(BackgroundJobContext context, KeyValuePair<string, ParseInformationEventArgs> parserInfo)
		{
			// Called on the UI thread by the per-file parser jobs. Units that belong to a project
			// are rebuilt through the visitor unless they are duplicates. For other content, only
			// the file's nodes are removed; when none were found, the job is cancelled and nothing
			// below runs.
			ParseInformationEventArgs args = parserInfo.Value;
			// Could be null!
			var oldUnit = args.OldCompilationUnit;
			// The new unit is taken from the parser's current information rather than from the
			// event, and is null when none exists.
			var newUnit = ParserService.GetExistingParseInformation(args.FileName)?.CompilationUnit;

			var isIProject = args.ProjectContent.Project is IProject;

			if (isIProject)
			{
				if (IsDuplicateModule(newUnit))
					return;

				RunModuleDomVisitor(context, oldUnit, newUnit);
			}

			else
			{
				// we remove all module nodes in the module browser for this file.
				if (!RemoveNodes(args.FileName, testModuleBrowser.GetModuleFolderNodes))
				{
					// if we are a background job, cancel further tasks
					if (context != null)
					{
						context.Cancel();
					}
				}
			}

			if (BackgroundJobContext.IsCanceled(context))
			{
				return;
			}

			IList<ModuleBrowserFolderNode> groupFolders = testModuleBrowser.GroupFolderNodes;
			if (groupFolders.Count < 1)
			{
				return;
			}
			// Module paths in groups are refreshed when a unit is missing, the file changed, or
			// the class list differs. For example, old classes [A, B] and new [A, C] have equal
			// counts, but the name check below sets the flag.
			bool updateModulePath = args == null || newUnit == null ||
									oldUnit == null || oldUnit.FileName != newUnit.FileName || !(oldUnit.Classes.Count == newUnit.Classes.Count);

			if (!updateModulePath)
			{
				for (int i = 0; i < oldUnit.Classes.Count; i++)
				{
					if (oldUnit.Classes[i].Name != newUnit.Classes[i].Name)
					{
						updateModulePath = true;
					}
				}
			}

			// For each group folder, descriptions of studio nodes from this file are refreshed
			// from the doc-summary map, then group module paths are updated when needed. A folder
			// without studio descendants ends the whole update.
			foreach (ModuleBrowserFolderNode node in groupFolders)
			{
				if (BackgroundJobContext.IsCanceled(context))
				{
					return;
				}

				if (node != null)
				{
					var moduleStudioNodes = ModuleBrowserNode.GetDescendantNodes<ModuleNodeStudio>(node);
					if (moduleStudioNodes.Count == 0)
					{
						return;
					}
					foreach (ModuleNodeStudio moduleStudioNode in moduleStudioNodes)
					{
						if (BackgroundJobContext.IsCanceled(context))
						{
							return;
						}

						string newDocSummary;
						if (args.FileName.ToString().Equals(moduleStudioNode.FileName, StringComparison.InvariantCultureIgnoreCase) &&
							RxModuleDomVisitor.ModuleGuidToDocSummaryMap.TryGetValue(moduleStudioNode.RefId, out newDocSummary))
						{
							moduleStudioNode.Description = newDocSummary;
						}
					}
					if (updateModulePath)
					{
						// This has to be done, if the node was renamed or removed
						foreach (ModuleBrowserModuleNode groupModuleNode in ModuleBrowserNode.GetDescendantNodes<ModuleBrowserModuleNode>(node))
						{
							if (BackgroundJobContext.IsCanceled(context))
							{
								return;
							}
							RxTestingUtil.UpdateGroupModulePath(groupModuleNode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Old nodes for the file are removed first. IncludeModules is forced on while each class
		/// is visited, using the compound class for partial classes, and restored afterwards.
		/// Pending module removal tasks are then dropped for every GUID now in
		/// ModuleGuidToClassMap.
		/// </summary>
		private void RunModuleDomVisitor(
			BackgroundJobContext context,
			ICompilationUnit oldUnit,
			ICompilationUnit newUnit)
		{
			if (oldUnit != null)
			{
				RemoveNodes(oldUnit.FileName, testModuleBrowser.GetModuleFolderNodes);
			}

			if (newUnit != null)
			{
				LoggingService.Trace("UpdateParseInformation: node removed");

				bool include = RxModuleDomVisitor.IncludeModules;
				RxModuleDomVisitor.IncludeModules = true;

				foreach (IClass iClass in newUnit.Classes)
				{
					if (BackgroundJobContext.IsCanceled(context))
					{
						return;
					}
					(new RxModuleDomClassVisitor(iClass.IsPartial ? iClass.GetCompoundClass() : iClass, null, testModuleBrowser, null)).Visit();
				}

				RxTestingUtil.RemoveExistingModuleRemoveTasks(RxModuleDomVisitor.ModuleGuidToClassMap.Keys);

				RxModuleDomVisitor.IncludeModules = include;
			}
		}

		private bool RemoveNodeByGuid(CaseInsensitiveString guid)
		{
			return RemoveNode(testModuleBrowser.GetNodeByGuid(guid), true);
		}

		/// <summary>
		/// Returns false without touching the tree when nothing matches. Nodes are removed one at a
		/// time without model notification, the set is queried again after each removal, and the
		/// tree is refreshed once by EndUpdate.
		/// </summary>
		private bool RemoveNodes(string fileName, GetNodeDelegate getNodeDel)
		{
			IList<ModuleBrowserNode> nodes = getNodeDel.Invoke(fileName);
			if (nodes.Count == 0)
			{
				return false;
			}
			testModuleBrowser.BeginUpdate();

			while (nodes.Count > 0)
			{
				RemoveNode(nodes[0], false /* don't refresh whole tree for each node!!! */);
				nodes = getNodeDel.Invoke(fileName);
			}
			testModuleBrowser.EndUpdate(true);
			return true;
		}

		private void ClearModuleBrowserContent()
		{
			// Marshals to the UI thread first. Recorder entries are removed before
			// ModuleGuidToFileNameMap is cleared, because that map's keys are the GUIDs to remove.
			// Then the tree model and every module map are emptied and the tree is notified.
			if (InvokeRequired)
			{
				WorkbenchSingleton.SafeThreadCall(ClearModuleBrowserContent);
				return;
			}

			// make sure nodes are removed even if they are not in the tree but the recorder
			foreach (CaseInsensitiveString guid in RxModuleDomVisitor.ModuleGuidToFileNameMap.Keys)
			{
				UpdateTreeNodeRecorder.Instance.Remove(guid);
			}

			treeModel.ClearNodes();
			RxModuleDomVisitor.ModuleGuidToPropertiesMap.Clear();
			RxModuleDomVisitor.ModuleGuidToInternalProperties.Clear();
			RxModuleDomVisitor.ClassNameToModuleGuidsMap.Clear();
			RxModuleDomVisitor.ModuleGuidToClassMap.Clear();
			RxModuleDomVisitor.ModuleGuidToClassNameMap.Clear();
			RxModuleDomVisitor.ModuleGuidToFullClassNameMap.Clear();
			RxModuleDomVisitor.ModuleGuidToRelativePathMap.Clear();
			RxModuleDomVisitor.ModuleGuidToFileNameMap.Clear();
			RxModuleDomVisitor.ModuleGuidToDocSummaryMap.Clear();

			testModuleBrowser.NotifyTreeModel();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CleanUp();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region IHasPropertyContent Members
		/// <summary>
		/// Gets/Sets the object that is displayed in the PropertyGrid.
		/// </summary>
		public object[] SelectedObjects { get; private set; }
		/// <summary>
		/// Raised after each selection change, once SelectedObjects holds the new property
		/// containers.
		/// </summary>
		public event Action SelectedObjectsChanged;

		#endregion

		#region Designer generated code
		private System.ComponentModel.IContainer components;
		private Ranorex.Controls.TestModuleBrowser testModuleBrowser;

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(RxModuleBrowser));
			this.testModuleBrowser = new Ranorex.Controls.TestModuleBrowser();
			this.SuspendLayout();
			// 
			// testModuleBrowser
			// 
			resources.ApplyResources(this.testModuleBrowser, "testModuleBrowser");
			this.testModuleBrowser.IsReadOnly = false;
			this.testModuleBrowser.Name = "testModuleBrowser";
			this.testModuleBrowser.ToolbarVisible = true;
			// 
			// RxModuleBrowser
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.testModuleBrowser);
			this.Name = "RxModuleBrowser";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Public entry point for a full refresh. It is skipped during a GUI build and otherwise
		/// queued, and the queued job is the context-taking overload.
		/// </summary>
		public void RefreshModuleBrowser()
		{
			if (WorkbenchSingleton.SafeThreadFunction(() => BuildEngine.IsGuiBuildRunning))
			{
				return;
			}

			BackgroundUpdateQueue.EnqueueRefreshModuleBrowserJob(RefreshModuleBrowser);
		}

		/// <summary>
		/// Pushes edited property values back through UpdateSource on each selected node that has
		/// an item source.
		/// </summary>
		public void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
		{
			testModuleBrowser.TvTestModuleBrowser.SelectedNodes
				.Select(o => o.Tag)
				.Where(t => t is IHasItemSource)
				.Cast<IHasItemSource>()
				.ForEach(i => i.UpdateSource());
		}

		/// <summary>
		/// Finds the project node by GUID, then its module folder, and reports whether that folder
		/// contains a folder that is not an external reference node.
		/// </summary>
		internal bool ContainsFolder(IProject project)
		{
			var projectNode = testModuleBrowser.ProjectNodes.FirstOrDefault(node => node.RefId == (CaseInsensitiveString)project.IdGuid);

			if (projectNode != null)
			{
				return projectNode.Nodes.OfType<ModuleBrowserFolderNode>().FirstOrDefault(node => node.RefId == TestModuleBrowser.ModuleFolderGuid)
					.Nodes.OfType<ModuleBrowserFolderNode>().Any(node => node.IsExternRefNode == false);
			}
			return false;
		}
	}
}
