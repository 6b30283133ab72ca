/*
 * Hosts a repository, or a recording bound to one, inside a workbench view and keeps the
 * repository editor in step with opened files, projects, the debugger and the spy. The constructor
 * subscribes to editor, project-service, workbench and spy events, and Dispose removes those
 * subscriptions again. Load and Save route recording files through the recorder of a
 * RecorderPrimaryViewContent and repository files through RepositoryEditor. When the editor
 * reports RepositoryLoaded, OnLoaded syncs the code-generation config of every attached file, sets
 * IsLoaded and raises Loaded; most handlers check IsLoaded before doing anything. Changes to the
 * repository binding run inside a RepositoryBindingSwitchOperation, which calls
 * OnRepositorySwitchOperationStarted and OnRepositorySwitchOperationComplete, and Load does
 * nothing while such an operation is running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.Core.WinForms;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Project.Commands;
using ICSharpCode.SharpDevelop.Refactoring;
using Ranorex.Addins;
using Ranorex.Common.IO;
using Ranorex.Controls;
using Ranorex.Controls.Repository;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using RC = Ranorex.Controls;
using FileService = ICSharpCode.SharpDevelop.FileService;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Dex.Common;
using Ranorex.Dex.Client.Panel.Logic;
using Ranorex.Core.Recorder;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// This class implements core functionality of attached opened files needed for code view binding.
	/// </summary>
	public abstract class AbstractViewContentWithRepository : RxViewContent, IHasPropertyContainer, IPositionable, Ranorex.Core.Repository.IRepositoryEditorView
	{
		/// <summary>
		/// Single shared resolver that maps a recording's project item to the repository project
		/// item it references; ResolveRepo and ProjectService_ProjectItemAdded both use it.
		/// </summary>
		protected readonly RepositoryReferenceResolver RepoRefResolver = RepositoryReferenceResolver.Instance;
		
		#region Bindings
		/// <summary>
		/// When true, RepositoryEditor_RepositoryChanged still updates the file config and dirty
		/// state but does not forward the event to ViewRepositoryChanged listeners.
		/// </summary>
		private bool viewRepositoryChangedDisabled = false;
		/// <summary>
		/// Triggers if the view repository has changed.
		/// </summary>
		public event EventHandler<RepositoryChangedEventArgs> ViewRepositoryChanged;
		/// <summary>
		/// Indicates if the view is loaded.
		/// </summary>
		public abstract bool IsLoaded { get; protected set; }
		/// <summary>
		/// Triggers if the view is loaded.
		/// </summary>
		public event EventHandler Loaded;
		#endregion
		
		#region Private/protected members
		/// <summary>
		/// User-code cache scope for a recording primary file. SetUserCodeCacheContext replaces it
		/// whenever the primary project item changes, and Dispose disposes it.
		/// </summary>
		private UserCodeCacheContext userCodeCacheContext;

		protected bool isLoaded = false;
		/// <summary>
		/// True only while Load is re-reading a view that was already loaded, so the repository
		/// editor can be told this is a reload; the finally block in Load resets it.
		/// </summary>
		private bool isReloading = false;
		

		#region Embedded/external repository
		/// <summary>
		/// Indicates whether the application is currently disposing.
		/// </summary>
		protected bool IsDisposing { get; set; }

		internal abstract String RepositoryFileName { get; }
		internal abstract ElementRepository Repository { get; }
		/// <summary>
		/// SubscribeToEvents reads this from the base constructor, so an override must already
		/// return a usable editor before the derived constructor body runs.
		/// </summary>
		internal abstract RepositoryEditor RepositoryEditor { get; }
		#endregion
		#endregion
		
		#region Constructor/Destructor
		#region Constructor
		protected AbstractViewContentWithRepository(OpenedFile primaryFile) :
			base(primaryFile)
		{
			// Subscriptions start at construction, so repository and project events can reach the
			// view before it is loaded; the handlers check IsLoaded and DisposedOrDisposing for
			// that reason.
			SubscribeToEvents();
		}
		#endregion

		#region Destructor
		public override void Dispose()
		{
			// A second call returns here, so tear-down happens only once.
			if (IsDisposed)
			{
				return;
			}

			// Set first so that any handler running during the rest of tear-down sees
			// DisposedOrDisposing and returns early.
			IsDisposing = true;
			IsLoaded = false;
			// Drops all Loaded subscribers so they are no longer referenced from this view.
			Loaded = null;

			if (userCodeCacheContext != null)
				userCodeCacheContext.Dispose();

			UnsubscribeFromEvents();

			// Only logs a warning; a missing image store file does not stop disposal.
			if (HasProject && !File.Exists(Repository.ImageStoreFileName))
			{
				LoggingService.Warn("The Repository imageStore File is missing!!");
			}

			base.Dispose();
		}
		#endregion
		#endregion
		
		#region Public members/Overrides
		/// <summary>
		/// Returns the full paths of the generated code files for this repository, one for each
		/// solution project that contains the repository file, with duplicates skipped; without a
		/// project the list is empty. An embedded repository lives inside the primary file, so that
		/// file's name is used for the project lookup.
		/// </summary>
		public List<String> GetRepoCodeFileList()
		{
			List<string> codeFiles = new List<string>();

			if (HasProject)
			{
				//adding the code files to the view command
				string repoFileName = (IsRepositoryEmbedded ? PrimaryFileName : RepositoryFileName);
				// The cast reaches the parent solution, so a repository file linked into several
				// projects produces one code file per project.
				var projs = ((IBuildable)Project).ParentSolution.FindProjectsContainingFile(repoFileName);
                
				foreach (var project in projs)
				{
					var relativeFile = GetRepositoryCodeFileName(project);
					var repoFpi = project.FindFile(repoFileName);
					var fullFileName = CodeGenUtil.GetFullPathForCodeFile(project, relativeFile, repoFileName);

					
						// A project that lists the repository file but has no matching project
						// item contributes no entry.
						if (repoFpi != null && !codeFiles.Contains(fullFileName))
							codeFiles.Add(CodeGenUtil.GetFullPathForCodeFile(project, fullFileName, repoFileName));
				}

				return codeFiles;
			}

			return codeFiles;
		}

		/// <summary>
		/// Runs RepositoryCleaner over the view's code files; only when the cleaner reports that it
		/// removed items is a RepositoryChanged scheduled on the UI thread.
		/// </summary>
		private static void RemoveUnusedRepositoryItems(AbstractViewContentWithRepository repView)
		{
			var codeFiles = repView.GetRepoCodeFileList();
			var repoCleaner = new RepositoryCleaner(codeFiles, repView.Repository);
			if (repoCleaner.RemoveUnusedRepositoryItems())
			{
				if (repView != null)
				{
					repView.FireRepositoryChangedAsynch();
				}
			}
		}

		/// <summary>
		/// Writes the current model into the stream the workbench supplies. Nothing is written when
		/// the file does not exist on disk and no stream is given.
		/// </summary>
		public override void Save(OpenedFile file, Stream stream)
		{
			if (File.Exists(file.FileName) || stream != null)
			{
				// A MemoryStream gets the in-memory model serialized directly as multiline XML.
				// Any other stream goes through the recorder's or editor's save routine, and
				// failures are wrapped in FileSaveFailedException with the full message chain.
				if (stream is MemoryStream)
				{
					Ranorex.Libs.Xml.XmlDoc xmlDoc;
					// The cast relies on recording files being hosted only by
					// RecorderPrimaryViewContent views.
					if (RecorderUtil.IsRecordingFile(file.FileName))
						xmlDoc = ((RecorderPrimaryViewContent)this).RecordTable.ToXmlDoc();
					else
						xmlDoc = Repository.ToXmlDoc();
					xmlDoc.Write(stream, Ranorex.Libs.Xml.XmlFormattingMode.Multiline);
				}
				else
				{
					if (RecorderUtil.IsRecordingFile(file.FileName))
					{
						try
						{
							((RecorderPrimaryViewContent)this).ItemRecorder.SaveRecordingFile(false, stream, false, false);
						}
						catch (Exception ex)
						{
							throw new FileSaveFailedException("Unable to save the recording. " + Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex), ex);
						}
					}
					else
					{
						try
						{
							RepositoryEditor.SaveRepositoryFile(false, stream, false);
						}
						catch (Exception ex)
						{
							throw new FileSaveFailedException("Unable to save the repository. " + Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage(ex), ex);
						}
					}
				}
			}
		}
		
		public override void Load(OpenedFile file, Stream stream)
		{
			// Skipped during a repository binding switch and during disposal; the switch operation
			// completes the load itself through OnRepositorySwitchOperationComplete.
			if (InValidLoadSwitchState && !DisposedOrDisposing)
			{
				if ((stream != null) && (stream.Length == 0)) // Suppress loading the file from the file system in case of 0 bytes recording files. Otherwise we would throw an internal exception. Should be handled better in SD.
					stream = null;

				try
				{
					// On a reload, IsLoaded is cleared first so handlers gated on it pause, and
					// the host mode is refreshed before the file is read again.
					isReloading = IsLoaded;
					if (isReloading)
					{
						IsLoaded = false;
						UpdateHostMode();
					}

					if (!file.IsUntitled)
					{
						if (!IsLoaded)
						{
							// Any stream that is not a FileStream is passed on as null.
							var fs = stream as FileStream;
							if ((this is RecorderPrimaryViewContent) && RecorderUtil.IsRecordingFile(file.FileName))
							{
								var rec = ((RecorderPrimaryViewContent)this).ItemRecorder;
								rec.LoadRecordingFromFile(PrimaryFileName, fs, false, false);
								// Resolving after the recording is loaded attaches the repository
								// the recording references and loads it into this view.
								ResolveRepo();

								ObjectModel = rec.CurrentRecordTable;
							}
							else if (RepositoryUtil.IsRepositoryFile(file.FileName))
							{
								LoggingService.DebugFormatted("AbstractViewContentWithRepository.LoadInternal: RepositoryEditor.LoadRepositoryFromFile: {0}", file.FileName);
								// isReloading is passed through so the editor can tell a first
								// load from a reload.
								RepositoryEditor.LoadRepositoryFromFile(file.FileName, fs, false, isReloading);

								ObjectModel = Repository;
							}

							// Base loading runs after the model has been read and assigned to
							// ObjectModel.
							base.Load(file, stream);
						}
						else
						{
							// Only marks the view loaded; the file itself is not read again.
							IsLoaded = true;
						}
					}
					else if (RecorderUtil.IsRecordingFile(file.FileName) && (this is RecorderPrimaryViewContent))
					{
						// An untitled recording has no file on disk, so its content comes only
						// from the stream, after repository project-item IDs have been made
						// consistent.
						RepositoryUtil.EnsureRepositoryFpiIdConsistency();
						((RecorderPrimaryViewContent)this).ItemRecorder.LoadRecordingFromFile(file.FileName, stream, false, false);
					}
				}
				finally
				{
					isReloading = false;
				}
			}
		}
		
		/// <summary>
		/// The code file name is derived from the repository's FileName relative to the given
		/// project; overrides can change how it is chosen.
		/// </summary>
		public virtual string GetRepositoryCodeFileName(IProject project)
		{
			return RepositoryUtil.GetRepositoryCodeFileName(Repository.FileName, project);
		}
		
		/// <summary>
		/// Returning false for any other kind of view makes the workbench move the content through
		/// Save and Load instead.
		/// </summary>
		public override bool SupportsSwitchFromThisWithoutSaveLoad(OpenedFile file, IViewContent newView)
		{
			// @Hack: Save and Load is called from the outside. This can only work,
			// when the Repo owns the file.
			if (newView is AbstractViewContentWithRepository)
			{
				return true;
			}

			return false;
		}
		
		public override bool SupportsSwitchToThisWithoutSaveLoad(OpenedFile file, IViewContent oldView)
		{
			// The editor is refreshed on every switch into this view, and the switch is always
			// accepted.
			UpdateContent();
			return true; // @Note: Do not invoke file modification here. This might destroy the current view.
		}
		
		public override void SwitchToThisWithoutSaveLoad(OpenedFile file, IViewContent oldView)
		{
			// When coming from a view of another kind, for example a text editor, the dirty state
			// of files this view owns is recomputed.
			if (!(oldView is AbstractViewContentWithRepository) && file != null && Files.Contains(file))
			{
				UpdateIsDirty();
			}
		}
		#endregion
		
		#region Methods
		void IPositionable.JumpTo(int line, int column)
		{
			line -= 1;
			if (PrimaryFpi != null)
			{
				if (PrimaryFpi.IsRepository)
				{
					IList<RepositoryEntry> allelements = Repository.AllEntries;
					if (allelements.Count >= (line + 1))
					{
						RepositoryEditor.SelectRepositoryItem(allelements[line], false);
					}
				}
				else if (this is RecorderPrimaryViewContent)
				{
					(((RecorderPrimaryViewContent)this).ItemRecorder).FocusAndSelectRecordingItem(line);
				}
			}
		}
		#endregion

		#region Overrides
		public override INavigationPoint BuildNavPoint()
		{
			String navTitle;
			// Each selected entry is assumed to carry a RepositoryEntry as its Data.
			SelectedData[] seldata = itemsSelectable.SelectedDataEntries;

			if (seldata.Length == 0)
			{
				// The title is "No selection", the single entry's name, or all selected names
				// joined with ", ", for example "Button1, Text2".
				navTitle = "No selection";
			}
			else if (seldata.Length == 1)
			{
				navTitle = ((RepositoryEntry)seldata[0].Data).Name;
			}
			else
			{
				var namesSelected = seldata.Select(i => ((RepositoryEntry)i.Data).Name);
				navTitle = String.Join(", ", namesSelected);
			}
			
			// The navigation point stores the selected indexes and the file name so that the
			// selection can be restored later.
			return new RxViewNavigationPoint(
				seldata.Select(i => i.Index).ToArray(), 
				PrimaryFileName, 
				navTitle);
		}
		#endregion
		
		#region Eventhandling used by view
		internal void UpdateTrackEnabled()
		{
			if (!DisposedOrDisposing && IsLoaded)
			{
				var edit = RepositoryEditor;
				var control = Control;

				// Instant tracking is on only while the edit-in-spy form is hidden, the view is
				// writable and active, and the spy main view does not have focus; any one of these
				// failing turns it off.
				if (edit != null && control != null)
				{
					edit.InstantTrackingEnabled = !EditInSpyHandler.EditFormVisible
						&& !IsReadOnly
						&& IsActiveViewContent
						&& !SpyService.MainViewHasFocus;
				}
			}
		}

		/// <summary>
		/// Contains all user code initialisation.
		/// </summary>
		protected void Init()
		{
			// Called by derived views once their editor exists; the host mode is set straight away
			// so the editor starts in the right project mode.
			RepositoryEditor.ShowLoad = false;
			UpdateHostMode();
		}

		protected override void OnDebuggerService_DebugStarted(object sender, EventArgs e)
		{
			RepositoryEditor edit = RepositoryEditor;

			if (edit != null)
			{
				// While debugging, the editor is locked read-only and instant tracking is off.
				edit.IsReadOnly = true;
				edit.InstantTrackingEnabled = false;
			}
		}

		protected override void OnDebuggerService_DebugStopped(object sender, EventArgs e)
		{
			RepositoryEditor edit = RepositoryEditor;
			Control control = Control as Control;

			if (edit != null && control != null)
			{
				// After debugging, the editor goes back to this view's own IsReadOnly rather than
				// always writable, and tracking is recomputed from the current conditions.
				edit.IsReadOnly = IsReadOnly;
				UpdateTrackEnabled();
			}
		}

		protected virtual void UpdateHostMode()
		{
			if (RepositoryEditor != null && !DisposedOrDisposing)
			{
				// StudioWithProject is chosen only when every attached file belongs to a project;
				// otherwise the mode is StudioWithoutProject.
				RepositoryEditor.HostMode = (AllFilesHaveProject) ? HostMode.StudioWithProject : HostMode.StudioWithoutProject;
			}
		}

		protected void RepositoryEditor_RepositoryChanged(object sender, RepositoryChangedEventArgs e)
		{
			if (IsLoaded && !DisposedOrDisposing)
			{
				// The code-generation config is synced before listeners are notified, so they see
				// the current names; the dirty state is updated last.
				UpdateFileConfig();

				if (ViewRepositoryChanged != null && !viewRepositoryChangedDisabled)
				{
					ViewRepositoryChanged(this, e);
				}

				UpdateRepositoryIsDirty();
			}
		}

		/// <summary>
		/// Indicates whether all files to this repository view content have a project.
		/// </summary>
		private bool AllFilesHaveProject
		{
			get
			{
				// A view without a project always gives false. With a project, any attached file
				// that the project service cannot find also gives false.
				if (HasProject)
				{
					foreach (OpenedFile file in Files)
					{
						if (ProjectService.FindFile(file.FileName) == null)
							return false;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
		}

		private void ProjectService_SolutionLoaded(object sender, SolutionEventArgs e)
		{
			// A newly loaded solution can change whether the files belong to a project, so the
			// host mode is recomputed.
			UpdateHostMode();
		}

		private void RepositoryEditor_RequestEditInSpy(RepositoryEntry entry, IDataProvider dataProvider)
		{
			// Wraps the entry and its data provider as an edit source for this view and opens it
			// in the spy edit view.
			var source = new Core.Repository.EntryEditSource(this, entry, dataProvider);
			EditInSpyHandler.ShowEditView(source);
		}
		
		protected override void OnFileNameChanged(OpenedFile file)
		{
			if (IsLoaded)
			{
				// A rename changes the class name and namespace derived from the file name, so the
				// config is resynced before base handling.
				UpdateFileConfig();
			}
			
			base.OnFileNameChanged(file);
		}

		/// <summary>
		/// Attaches the repository file to this view and optionally loads it.
		/// </summary>
		protected void RegisterRepositoryOpenedFile(string repoFileName, bool loadRepository)
		{
			// An external repository file is attached only when the repository is not embedded and
			// the file exists on disk; File.Exists on a null name gives false, so in that case
			// only the removal step below runs.
			OpenedFile repoFile = null;
			if (!IsRepositoryEmbedded && File.Exists(repoFileName))
			{
				repoFile = FileService.GetOrCreateOpenedFile(repoFileName);
			}

			// Removes at most one other repository file from Files, so the view never keeps an old
			// repository attached next to the new one.
			for (int i = 0; i < Files.Count; i++)
			{
				OpenedFile file = Files[i];
				if ((repoFile == null || file != repoFile) && RepositoryUtil.IsRepositoryFile(file.FileName))
				{
					Files.RemoveAt(i);
					break;
				}
			}

			if (repoFile != null)
			{
				if (!Files.Contains(repoFile))
				{
					Files.Add(repoFile);
				}

				if (loadRepository)
				{
					// The opened file first has to be initialized with this view; Load then runs
					// only if the view is still not loaded after that.
					if (!IsLoaded)
						repoFile.ForceInitializeView(this);

					if (!IsLoaded)
						Load(repoFile, null);
				}
			}
		}

		protected void PrimaryFileLoaded(object sender, EventArgs e)
		{
			// This handles the editor's RepositoryLoaded event. During a switch operation it only
			// logs a warning, because OnRepositorySwitchOperationComplete calls OnLoaded itself.
			if (InValidLoadSwitchState)
			{
				OnLoaded(e);
			}
			else
			{
				LoggingService.Warn("AbstractViewContentWithRepository.PrimaryFileLoaded raised in switch operation!");
			}
		}

		/// <summary>
		/// Updates the code generation config of all files of this view.
		/// </summary>
		protected void UpdateFileConfig()
		{
			// Before the view is loaded, Repository may not yet reflect the file, so nothing is
			// synced.
			if (IsLoaded)
			{
				foreach (OpenedFile file in Files)
				{
					SetCodeGenConfig(file.FileName);
				}
			}
		}

		protected virtual void UpdateContent()
		{
			if (RepositoryEditor != null)
			{
				// Refreshes the editor's display from its current repository.
				RepositoryEditor.UpdateContent();
			}
		}

		private void ProjectService_ProjectItemAdded(object sender, ProjectItemEventArgs e)
		{
			// When a file is added to the project after its view was opened, this is where the
			// view learns about its project item.
			if (!DisposedOrDisposing)
			{
				if (IsLoaded)
				{
					OpenedFile file = FileService.GetOpenedFile(e.ProjectItem.FileName);
					if (file != null && Files.Contains(file))
					{
						UpdateFileConfig();
					}
				}

				var asfileItem = e.ProjectItem as FileProjectItem;

				// The cached primary item is replaced, and the user-code cache context is rebuilt
				// for it.
				if (FileUtility.IsEqualFileName(e.ProjectItem.FileName, PrimaryFileName))
				{
					primaryFpi = (FileProjectItem)e.ProjectItem;
                    SetUserCodeCacheContext();
				}

				// A view that is not yet loaded finishes loading when the added item is its
				// primary file or the repository that file resolves to. Any changes the load
				// produced are then saved and the undo stacks are reset, so those changes cannot
				// be undone.
				if ((!IsLoaded) && !DisposedOrDisposing && (asfileItem != null) && (PrimaryFpi != null))
				{
					FileProjectItem resolvedFpi;
					if ((primaryFpi == asfileItem) || (RepoRefResolver.TryResolve(PrimaryFpi, out resolvedFpi, false) == ResolveResult.OK && resolvedFpi == asfileItem))
					{
						OnCompleteLoadAfterCreate();
						OnSaveAfterCreate();
						ResetUndoStack(primaryFpi.IsRecording, primaryFpi.IsRepository || IsRepositoryEmbedded);
					}
				}

				UpdateHostMode();
			}
		}

		private void OnCompleteLoadAfterCreate()
		{
			// For a repository primary file, the file is registered and loaded directly.
			if (primaryFpi.IsRecording)
			{
				// Update references if necessary otherwise the file would not be loaded correctly.
				//     a) loads the recording or creates new recording
				//     b) attemts to connect/bind & load the repository (external only)
				ResolveRepo();
			}
			else if (primaryFpi.IsRepository)
			{
				RegisterRepositoryOpenedFile(primaryFpi.FileName, true);
			}
		}

		private void ProjectService_ProjectItemRemoved(object sender, ProjectItemEventArgs e)
		{
			if (!DisposedOrDisposing)
			{
				// Clearing the cache makes PrimaryFpi look the item up again on its next read.
				if (FileUtility.IsEqualFileName(e.ProjectItem.FileName, PrimaryFileName))
				{
					primaryFpi = null;
                    SetUserCodeCacheContext();
				}

				UpdateHostMode();
			}
		}

		private void Workbench_ActiveWorkbenchWindowChanged(object sender, EventArgs e)
		{
			// The editor refreshes only when this loaded view becomes the active content.
			if (WorkbenchSingleton.Workbench.ActiveContent == this && IsLoaded && !DisposedOrDisposing)
			{
				UpdateContent();
			}
		}
		#endregion

		#region Privates
		private void SubscribeToEvents()
		{
			// Each subscription here has a matching removal in UnsubscribeFromEvents.
			RepositoryEditor.FindAllReferencesMenuItem.Click += FindAllReferencesMenuItem_Click;
			RepositoryEditor.FindUserCodeReferencesMenuItem.Click += FindUserCodeReferencesMenuItem_Click;
			RepositoryEditor.FindTestModuleReferencesMenuItem.Click += FindTestModuleReferencesMenuItem_Click;
			RepositoryEditor.ViewCodeButton.Click += ViewCode_Click;
			
			RepositoryEditor.RemoveUnusedRepositoryItems += RepositoryEditor_RemoveUnusedRepositoryItems;
			RepositoryEditor.RepositoryChanged += RepositoryEditor_RepositoryChanged;
			RepositoryEditor.SelectionChanged += RepositoryEditor_SelectionChanged;
			RepositoryEditor.RequestEditInSpy += RepositoryEditor_RequestEditInSpy;
			RepositoryEditor.RepositoryLoaded += PrimaryFileLoaded;
			WorkbenchSingleton.Workbench.ActiveWorkbenchWindowChanged += Workbench_ActiveWorkbenchWindowChanged;

			ProjectService.SolutionLoaded += ProjectService_SolutionLoaded;
			ProjectService.ProjectItemRemoved += ProjectService_ProjectItemRemoved;
			ProjectService.ProjectItemAdded += ProjectService_ProjectItemAdded;

			WorkbenchSingleton.MainWindow.Activated += MainWindow_Activated;
			SpyService.MainViewActivated += SpyMainViewActivated;
		}

		private void UnsubscribeFromEvents()
		{
			// The editor is null-checked here because this runs from Dispose, where it may no
			// longer exist.
			if (RepositoryEditor != null)
			{
				RepositoryEditor.FindAllReferencesMenuItem.Click -= FindAllReferencesMenuItem_Click;
				RepositoryEditor.FindUserCodeReferencesMenuItem.Click -= FindUserCodeReferencesMenuItem_Click;
				RepositoryEditor.FindTestModuleReferencesMenuItem.Click -= FindTestModuleReferencesMenuItem_Click;
				
				RepositoryEditor.RepositoryChanged -= RepositoryEditor_RepositoryChanged;
				RepositoryEditor.ViewCodeButton.Click -= ViewCode_Click;
				RepositoryEditor.RemoveUnusedRepositoryItems -= RepositoryEditor_RemoveUnusedRepositoryItems;
				RepositoryEditor.SelectionChanged -= RepositoryEditor_SelectionChanged;
				RepositoryEditor.RequestEditInSpy -= RepositoryEditor_RequestEditInSpy;
				RepositoryEditor.RepositoryLoaded -= PrimaryFileLoaded;
			}

			WorkbenchSingleton.Workbench.ActiveWorkbenchWindowChanged -= Workbench_ActiveWorkbenchWindowChanged;

			ProjectService.SolutionLoaded -= ProjectService_SolutionLoaded;
			ProjectService.ProjectItemRemoved -= ProjectService_ProjectItemRemoved;
			ProjectService.ProjectItemAdded -= ProjectService_ProjectItemAdded;

			WorkbenchSingleton.MainWindow.Activated -= MainWindow_Activated;
			SpyService.MainViewActivated -= SpyMainViewActivated;
		}

		private void HandleSelectionChangedAsynch(Controls.Repository.SelectionChangedEventArgs e)
		{
			// Runs later on the UI thread, so disposal and spy visibility are checked again here.
			if (DisposedOrDisposing)
				return;

			if (!SpyService.MainViewVisible)
				return;

			try
			{
				// The repository's variable store is active while the path is parsed and resolved,
				// so the path can be evaluated against its variables.
				using (new DataProviderContext(Repository.VariableStore))
				{
					var spyElement = ElementEngine.Instance.RootElement.FindSingle(RxPath.Parse(e.RxPath));
					var spyForm = SpyService.GetMainView();
					// The spy and its path editor are updated only when the element differs, which
					// avoids needless refreshes.
					if (!spyElement.Equals(spyForm.CurrentElement))
					{
						spyForm.CurrentElement = spyElement;
						SpyService.RxPathEditor.Text = e.RxPath;
						SpyService.RxPathEditor.ScrollToEnd();
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception from resolving the path or updating the spy is logged and not
				// rethrown.
				LoggingService.Error(ex);
			}
		}

		private void RepositoryEditor_SelectionChanged(object sender, Controls.Repository.SelectionChangedEventArgs e)
		{
			if (!Ranorex.Core.Configuration.Current.Tools.SyncRepoSelectionWithSpy)
			{
				// Sync with spy is disabled. Do nothing.
				return;
			}

			// A selection without an RxPath gives the spy nothing to show.
			if (e.RxPath == null)
			{
				// Nothing to do here.
				// Spy is updated through HandleSelectionChanged
				return;
			}

			// No sync while instant tracking drives the selection, while the spy is hidden, or
			// while the user is editing the path in the spy.
			bool canProceed = !RepositoryEditor.IsInInstantTrackingMode && SpyService.MainViewVisible && !SpyService.RxPathEditor.EditMode;
			if (!canProceed)
				return;

			// no need to block this call, the spy will be updated in a few milliseconds anyway
			WorkbenchSingleton.SafeThreadAsyncCall(HandleSelectionChangedAsynch, e);
		}
		
		private void ViewCode_Click(object sender, EventArgs e)
		{
			// Opens every code file belonging to this repository, one for each containing project.
			var codeFiles = GetRepoCodeFileList();
			foreach (string fileName in codeFiles)
			{
				FileService.OpenFile(fileName);
			}
		}

		private void FireRepositoryChanged()
		{
			// An asynchronous call can arrive after disposal or during a reload, so both are
			// checked here.
			if (DisposedOrDisposing || !IsLoaded)
				return;

			RepositoryEditor.RaiseRepositoryChanged();
		}

		private void FireRepositoryChangedAsynch()
		{
			WorkbenchSingleton.SafeThreadAsyncCall(FireRepositoryChanged);
		}
				
		private void FindTestModuleReferencesMenuItem_Click(object sender, EventArgs e)
		{
			// The menu item identifies which repository entry was clicked.
			var itemMenu = new RepoEntrySelectionInfo((ToolStripMenuItem)sender);
			if (itemMenu.Entry != null)
			{
				// Pending UI messages are processed before the search starts.
				Application.DoEvents();
				
				var owningRepo = itemMenu.Entry.Owner;
				string relativeFile = GetRepositoryCodeFileName(Project);
				FileProjectItem fpi = null;
				// An embedded repository has its code under the primary file; an external one uses
				// the project item of the repository that owns the entry.
				if (IsRepositoryEmbedded)
				{
					fpi = PrimaryFpi;
				}
				else
				{
					fpi = ProjectService.FindFile(owningRepo.FileName);
				}
				
				if (fpi != null)
				{
					string fullFileName = CodeGenUtil.GetFullPathForCodeFile(fpi.Project, relativeFile, fpi.FileName);
					var members = RepositoryCodeDomUtil.FindMembersForEntry(itemMenu.Entry, fullFileName);

					// Test module references are searched only for the first member found for the
					// entry.
					if (members.Count > 0)
					{
						RxTestingUtil.FindTestModuleReferences(members[0]);
					}
				}
			}
		}
		
		private void FindUserCodeReferencesMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem senderItem = (ToolStripMenuItem)sender;
			OnFindReferences(senderItem, RepositoryCodeDomUtil.SearchMode.AllUserCode);
		}
		
		private void FindAllReferencesMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem senderItem = (ToolStripMenuItem)sender;
			OnFindReferences(senderItem, RepositoryCodeDomUtil.SearchMode.AllCode);
		}
		
		private void OnFindReferences(ToolStripMenuItem menuItem, RepositoryCodeDomUtil.SearchMode findAllRefs)
		{
			var itemMenu = new RepoEntrySelectionInfo(menuItem);
			if (itemMenu.Entry != null)
			{
				Application.DoEvents();
				var codeFiles = GetRepoCodeFileList();
				
				if (codeFiles.Count > 0)
				{
					using (AsynchronousWaitDialog waitDialog = AsynchronousWaitDialog.ShowWaitDialog("${res:SharpDevelop.Refactoring.FindReferences}", true))
					{
						// The search reports progress to the wait dialog and can be cancelled
						// through it; results from a cancelled search are not shown.
						List<Reference> references = RepositoryCodeDomUtil.FindReferencesForEntry(itemMenu, findAllRefs, codeFiles, waitDialog);

						if (!waitDialog.CancellationToken.IsCancellationRequested)
						{
							FindReferencesAndRenameHelper.ShowAsSearchResults(itemMenu.DisplayTitle, references);
						}
					}
				}
			}
		}

		private void RepositoryEditor_RemoveUnusedRepositoryItems(object sender, EventArgs e)
		{
			// Unused items can only be found in compiled code, so the solution is built first.
			// This runs only with a project, an open solution and no GUI build already running.
			if (HasProject && ProjectService.OpenSolution != null && !BuildEngine.IsGuiBuildRunning)
			{
				string openViewFileName = PrimaryFileName;

				BuildSolution buildSolution = new BuildSolutionBeforeExecute();
				EventHandler onBuildComplete = null;

				// The handler removes itself so it runs for this one build only.
				onBuildComplete = delegate(object a, EventArgs b) {
					buildSolution.BuildComplete -= onBuildComplete;
					var results = buildSolution.LastBuildResults;
					// With zero build errors, cleanup runs through the OmniSharp-based cleaner or
					// through the legacy RepositoryCleaner, depending on the feature flag; with
					// errors, the user is asked to fix them first.
					if(results.ErrorCount == 0)
					{
						if(Ranorex.Libs.FeatureFlags.OmniSharpBackend)
						{
							var roxServerFactory = Ranorex.Libs.Services.Locator.GetInstance<IRoxServerFactory>();
							IFileSystemService fss = Ranorex.Libs.Services.Locator.GetInstance<IFileSystemService>();
							var server = roxServerFactory.GetServer();
							// The file is reopened through the file service, so the cleaner works
							// on the view that is currently open for it.
							var repoView = (AbstractViewContentWithRepository)FileService.OpenFile(PrimaryFileName,true);
							var cleaner = new RoxRepoCleaner(server, fss, repoView);
							// The repository-changed refresh is scheduled only when the cleanup
							// task completes without fault or cancellation.
							cleaner.CleanAsync().ContinueWith(_ => repoView.FireRepositoryChangedAsynch(), 
								System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
						}
						else
						{
							// The legacy path needs the reopened view to be loaded, and it is
							// skipped otherwise.
							AbstractViewContentWithRepository repoView = FileService.OpenFile(openViewFileName, true) as AbstractViewContentWithRepository;
							if (repoView != null && repoView.IsLoaded)
							{
								RemoveUnusedRepositoryItems(repoView);
							}
						}
					}
					else
						MessageService.ShowMessage("This solution has build errors.\r\n\r\n" +
							"Please correct all build errors, before trying to remove unused repository items.");
				};

				buildSolution.BuildComplete +=onBuildComplete;
				buildSolution.Run();
			}
		}

		private void OnLoaded(EventArgs e)
		{
			// Runs once per load: an untitled file, an already loaded view or a disposing view is
			// skipped.
			if (!IsLoaded && !PrimaryFile.IsUntitled && !DisposedOrDisposing)
			{
				SetUserCodeCacheContext();

				// Sets code generation config values for all views.
				foreach (OpenedFile file in Files)
				{
					SetCodeGenConfig(file.FileName);
				}

				// IsLoaded is set only after the config sync, so that UpdateFileConfig and other
				// IsLoaded-gated handlers do not run while it is in progress; Loaded is raised
				// last.
				IsLoaded = true;
				UpdateHostMode();
				UpdateIsDirty();
				if(Loaded != null) Loaded(this, e);
			}
		}

		private void SpyMainViewActivated(object sender, EventArgs e)
		{
			// Async call, as main window may not be activated yet.
			WorkbenchSingleton.SafeThreadAsyncCall(UpdateTrackEnabled);
		}

		private void MainWindow_Activated(object sender, EventArgs e)
		{
			// Async call, as main window may not be activated yet.
			WorkbenchSingleton.SafeThreadAsyncCall(UpdateTrackEnabled);
		}
		#endregion

		#region Embedded/external repository
		protected void EmbedRepository()
		{
			try
			{
				// A dirty view must be saved, or the user must decline, before the switch;
				// disposing the operation ends it, and any exception is reported as a file error
				// task.
				if (ConfirmSwitch())
				{
					using (RepositoryBindingSwitchOperation operation = RepositoryBindingSwitchOperation.Begin(this))
					{
						operation.TryEmbed();
					}
				}
			}
			catch (Exception ex)
			{
				HandleSwitchFailed(ex);
			}
		}

		protected void BindToExistingFile()
		{
			try
			{
				if (ConfirmSwitch())
				{
					using (RepositoryBindingSwitchOperation operation = RepositoryBindingSwitchOperation.Begin(this))
					{
						// An empty file name is passed on to the operation unchanged.
						operation.TryBindToFile(string.Empty);
					}
				}
			}
			catch (Exception ex)
			{
				HandleSwitchFailed(ex);
			}
		}

		/// <summary>
		/// Binds the repository of a different view content to this view content.
		/// </summary>
		/// <param name="recordingView"></param>
		protected void BindViewToThisRepoitory(RecorderPrimaryViewContent recordingView)
		{
			try
			{
				// Nothing happens when the recording already uses this repository.
				if (recordingView.Repository != this.Repository)
				{
					// Embed repository if this repository is embedded...
					if (IsRepositoryEmbedded)
					{
						// The switch operation belongs to the recording view, so that view is the
						// one embedding this repository.
						using (RepositoryBindingSwitchOperation operation = RepositoryBindingSwitchOperation.Begin(recordingView))
						{
							operation.TryEmbed(this.Repository);
						}
					}
					else
					{
						// Or bind the recording to this repository by its ID
						recordingView.SetNewRepository(ProjectService.FindFileByID(PrimaryFpi.DependentUponID));
					}
				}
			}
			catch (Exception ex)
			{
				HandleSwitchFailed(ex);
			}
		}

		protected void SetNewRepository(FileProjectItem newRepoFpi)
		{
			try
			{
				if (ConfirmSwitch())
				{
					using (RepositoryBindingSwitchOperation operation = RepositoryBindingSwitchOperation.Begin(this))
					{
						operation.TryBindToFile(newRepoFpi);
					}
				}
			}
			catch (Exception ex)
			{
				HandleSwitchFailed(ex);
			}
		}

		protected void UnregisterRepositoryOpenedFile()
		{
			// Detaches attached repository files; called when a switch starts, so the old file is
			// no longer tied to this view.
			for (int i = 0; i < Files.Count; i++)
			{
				if (RepositoryUtil.IsRepositoryFile(Files[i].FileName))
				{
					Files.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Asks user whether or not he wants to perform repository switch.
		/// Repository must be saved to perform this operation.
		/// </summary>
		/// <returns>True if repository was saved, otherwise false.</returns>
		private bool ConfirmSwitch()
		{
			// A clean view proceeds without asking. For a dirty view, answering yes saves each
			// dirty attached file and proceeds; answering no cancels the switch.
			if (IsDirty)
			{
				string text = StringParser.Parse("${res:Ranorex.Sharpdevelop.AbstractViewContentWithRepository.DirtyConfirmSwitch.Text}");
				if (MessageService.AskQuestion(text, string.Format(StringParser.Parse("${res:Ranorex.Sharpdevelop.AbstractViewContentWithRepository.SaveAndContinueFile.Label}"), Path.GetFileName(PrimaryFileName))))
				{
					foreach (OpenedFile file in Files)
					{
						if (file.IsDirty)
						{
							SaveFile.Save(file);
						}
					}
					return true;
				}
				return false;
			}
			return true;
		}

		private void HandleSwitchFailed(Exception ex)
		{
			// The failure is shown as an error task on the primary file instead of being thrown.
			FileErrorTask.AddFileError(PrimaryFileName, "Failed to set the repository reference.", ex);
		}
		#endregion
		
		#region Binding code-gen config
		private void OnSaveAfterCreate()
		{
			// Persists changes that the load itself made. Without a project item there is nothing
			// to persist.
			if (PrimaryFpi != null)
			{
				if (PrimaryFpi.IsRecording)
				{
					var table = ((RecorderPrimaryViewContent)this).RecordTable;

					if (table.IsDirty)
					{
						LoggingService.Info("AbstractViewContentWithRepository: The load operation resulted in changes to the recording.");
						// Saves through the workbench when this view owns the file; otherwise the
						// XML is written to disk directly.
						if (PrimaryFile.CurrentView == this)
						{
							SaveFile.Save(PrimaryFile);
						}
						else
						{
							FileService.SafeFileSave(PrimaryFileName, table.ToXmlDoc());
						}
					}
				}

				// Only an external repository that is dirty and not open in another view is
				// written here, so another view's unsaved edits are not overwritten.
				if (!Repository.IsInternal && RepositoryUtil.GetOpenedRepositoryViewContent(RepositoryFileName, this) == null && Repository.IsDirty)
				{
					LoggingService.Info("AbstractViewContentWithRepository: The load operation resulted in changes to the repository.");

					var repoFile = FileService.GetOpenedFile(RepositoryFileName);
					if (repoFile != null && repoFile.CurrentView == this)
					{
						SaveFile.Save(repoFile);
					}
					else
					{
						FileService.SafeFileSave(RepositoryFileName, Repository.ToXmlDoc());
					}
				}
			}
		}

		/// <summary>
		/// Resolves a repository reference.
		/// </summary>
		private void ResolveRepo()
		{
			if (!DisposedOrDisposing)
			{
				if (HasProject)
				{
					FileProjectItem fpi;
					// When the resolved item is not a repository, FileName becomes null, and
					// RegisterRepositoryOpenedFile then only removes the old repository file. A
					// failed resolve leaves everything unchanged.
					if (RepoRefResolver.TryResolve(PrimaryFpi, out fpi, true) == ResolveResult.OK)
					{
						if (fpi != null && fpi.IsRepository)
						{
							Repository.FileName = fpi.FileName;
						}
						else
						{
							Repository.FileName = null;
						}

						RegisterRepositoryOpenedFile(Repository.FileName, true);
					}
				}
				else
				{
					// Without a project there is nothing to resolve through, so the current
					// RepositoryFileName is attached as it is.
					RegisterRepositoryOpenedFile(RepositoryFileName, true);
				}
			}
		}

		/// <summary>
		/// Sets the code generation config values, that reflect changes of file names, etc.
		/// </summary>
		/// <param name="fileName">The file name either of recording or repository.</param>
		private void SetCodeGenConfig(string fileName)
		{
			// Brings the model in line with the file's name and location. For a file named
			// MainRepo, the repository Name and GeneratedCodeClassName both become MainRepo; with
			// a project, the namespace comes from the file's folder relative to it.
			if (File.Exists(fileName))
			{
				bool recIsDirty = false;
				bool repoIsDirty = false;

				// The editor's default directory follows the project directory.
				if (HasProject && RepositoryEditor.DefaultInitialDirectory != Project.Directory)
					RepositoryEditor.DefaultInitialDirectory = Project.Directory;

				if (RecorderUtil.IsRecordingFile(fileName))
				{
					var table = ((RecorderPrimaryViewContent)this).RecordTable;
					recIsDirty = RecorderUtil.UpdateCodeGenConfig(fileName, String.Empty, table, false);
				}
				else
				{
					string name = Path.GetFileNameWithoutExtension(fileName);
					
					if (Repository.Name != name)
					{
						repoIsDirty = true;
						Repository.Name = name;
					}

					if (Repository.FileName != fileName)
					{
						repoIsDirty = true;
						Repository.FileName = fileName;
					}

					if (HasProject)
					{
						string relativeNamespace;
						if (CodeGenUtil.TryGetRelativeNamespaceFromFilename(fileName, out relativeNamespace) && Repository.GeneratedCodeNamespace != relativeNamespace)
						{
							repoIsDirty = true;
							Repository.GeneratedCodeNamespace = relativeNamespace;
						}

						if (Repository.GeneratedCodeClassName != name)
						{
							repoIsDirty = true;
							Repository.GeneratedCodeClassName = name;
						}
					}
				}

				// Config changes count as dirty but are not undoable, because the affected undo
				// stacks are reset.
				if (recIsDirty || repoIsDirty)
				{
					UpdateIsDirty();
					ResetUndoStack(recIsDirty, repoIsDirty);
				}
			}
		}

		private void ResetUndoStack(bool resetRecording, bool resetRepository)
		{
			if (resetRecording && (this is RecorderPrimaryViewContent))
			{
				// The recorder's undo stack is cleared and then re-seeded with the current table
				// as its base state.
				var rec = ((RecorderPrimaryViewContent)this).ItemRecorder;
				rec.UndoStack.Clear();
				rec.UndoStack.UpdateState(rec.CurrentRecordTable);
			}

			if (resetRepository)
			{
				RepositoryEditor.ResetUndoStack();
			}
		}

		private void SetUserCodeCacheContext()
		{
			// The previous context is always disposed; a new one is entered only when the primary
			// item is a recording.
			if (userCodeCacheContext != null)
				userCodeCacheContext.Dispose();

			if ((PrimaryFpi != null) && PrimaryFpi.IsRecording)
				userCodeCacheContext = UserCodeCacheContext.Enter(PrimaryFpi);
		}
        #endregion
		#region RepositoryBindingSwitchOperation

		internal abstract void UpdateIsDirty();

		abstract protected void UpdateRepositoryIsDirty();

		/// <summary>
		/// Gets the current repository switching operation state.
		/// </summary>
		internal RepositoryBindingSwitchOperation.OperationState SwitchOperationState
		{
			// The state is looked up from the switch operation registered for this view.
			get { return RepositoryBindingSwitchOperation.GetState(this); }
		}

		/// <summary>
		/// Check if we are currently in a valid load switch state
		/// </summary>
		bool InValidLoadSwitchState
		{
			// Success is not among the allowed states, so Load stays blocked until the operation
			// reaches Finished; on success, OnRepositorySwitchOperationComplete loads the view
			// itself.
			get
			{
				// Load triggers operations like Load, OnLoaded, etc. therefore
				// we need to make sure we are not currently we are not performing a switch operation.
				return SwitchOperationState == RepositoryBindingSwitchOperation.OperationState.None ||
					   SwitchOperationState == RepositoryBindingSwitchOperation.OperationState.Finished ||
					   SwitchOperationState == RepositoryBindingSwitchOperation.OperationState.Canceled ||
					   SwitchOperationState == RepositoryBindingSwitchOperation.OperationState.Failed;
			}
		}

		/// <summary>
		/// Prepares the view for a repository switch operation.
		/// This clears internal references to the repository stored in this view.
		/// </summary>
		internal void OnRepositorySwitchOperationStarted()
		{
			// Clearing IsLoaded pauses the IsLoaded-gated handlers while the binding changes.
			IsLoaded = false;
			UnregisterRepositoryOpenedFile();
		}

		/// <summary>
		/// Puts the view in final state depending on the operations result.
		/// If the operation succeeded the view is loaded and the repository changed
		/// event is raised. Otherwise the view is marked as loaded again.
		/// </summary>
		internal void OnRepositorySwitchOperationComplete()
		{
			if (SwitchOperationState == RepositoryBindingSwitchOperation.OperationState.Success)
			{
				// On success, the new repository file is attached without reloading it, OnLoaded
				// completes the view and listeners are notified; in any other state the view is
				// simply marked loaded again. Either way, the project is saved.
				RegisterRepositoryOpenedFile(RepositoryFileName, false);

				OnLoaded(EventArgs.Empty);
				RepositoryEditor?.RaiseRepositoryChanged();
			}
			else
			{
				IsLoaded = true;
			}
			Project.Save();
		}

		#endregion
		#region Repository event handling

		void Ranorex.Core.Repository.IRepositoryEditorView.OnRepositoryChanged()
		{
			RepositoryEditor?.RaiseRepositoryChanged();
			// The data-binding pad is refreshed only when the parser is not loading the solution's
			// projects.
			if (!ParserService.LoadSolutionProjectsThreadRunning)
			{
				RepositoryEditor?.UpdateDataBindingPadView();
			}
		}

		#endregion

		/// <summary>
		/// Indicates whether the repository is embedded.
		/// </summary>
		public bool IsRepositoryEmbedded
		{
			// An internal repository is one stored inside the primary file rather than in its own
			// file.
			get { return Repository.IsInternal; }
		}

		public bool DisposedOrDisposing
		{
			// Handlers use this to ignore events that arrive during or after tear-down.
			get { return IsDisposed || IsDisposing; }
		}

		public bool HasProject
		{
			get { return Project != null; }
		}

		/// <summary>
		/// Lazily cached primary project item; the project add and remove handlers also set or
		/// clear it.
		/// </summary>
		private FileProjectItem primaryFpi;

		/// <summary>
		/// Returns the primary <see cref="FileProjectItem"/> or null, if none was found.
		/// </summary>
		public FileProjectItem PrimaryFpi
		{
			get
			{
				// A null result is not cached, so the lookup repeats on each read until the file
				// belongs to a project.
				return primaryFpi = primaryFpi ?? ProjectService.FindFile(PrimaryFileName);
			}
		}

		public IProject Project
		{
			// Null whenever the primary file is not part of a project, which makes HasProject
			// false.
			get { return PrimaryFpi != null ? PrimaryFpi.Project : null; }
		}

		int IPositionable.Column
		{
			get { return 0; }
		}

		int IPositionable.Line
		{
			get { return 0; }
		}
	}
}
