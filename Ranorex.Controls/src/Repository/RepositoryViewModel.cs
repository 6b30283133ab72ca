/*
 * Backs a repository editor view. It holds the element repository being edited, an undo stack of
 * repository mementos, and read-only and loaded flags. It turns user actions such as loading,
 * saving, drag and drop, clipboard copy and paste, and folder or item creation into edits on that
 * repository. Most edits end in OnRepositoryChanged, which raises RepositoryChanged, flushes new
 * images and records the state on the undo stack. Replacing the whole repository goes through
 * OnSetRepository, which moves the file-name subscription to the new instance and can reset undo
 * history. Prompts go through the ShowMessage, ShowYesNoMessage and ShowYesNoCancelMessage
 * handlers; a missing yes/no handler yields an error result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using Ranorex.Controls.Properties;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Injection;
using Ranorex.Core.Path;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.IO;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm;
using NLog;
using Ranorex.Controls.Utils;

namespace Ranorex.Controls.Repository
{
    /// <summary>
    /// Contains the data representation of the <see cref="RepositoryView"/>. Provides methods to interact with the repository.
    /// </summary>
    public sealed class RepositoryViewModel : ViewModel
    {
		/// <summary>
		/// The repository being edited. Load, undo, redo, restore and merge replace it with another
		/// instance through OnSetRepository; the other operations change it in place.
		/// </summary>
		private Ranorex.Core.Repository.ElementRepository repository;

		/// <summary>
		/// Holds mementos of the repository. NewUndoStack swaps it through the property setter,
		/// which also moves the UndoStateChanged subscription.
		/// </summary>
		private UndoStack<Ranorex.Core.Repository.ElementRepository, Ranorex.Core.Repository.ElementRepository.Memento> undoStack;
		private bool isReadOnly;
		/// <summary>
		/// Set only by a Loaded change in OnRepositoryChanged; nothing in this class sets it back
		/// to false.
		/// </summary>
		private bool isRepoLoaded;

		/// <summary>
		/// Clipboard format names for serialized entries and for image lists, both used by
		/// CopyNodesToClipboard.
		/// </summary>
		private static readonly string ClipboardFormatXml = RanorexEnvironment.FormatVersionName ("RanorexRepositoryXml", 4);

		private static readonly string ClipboardFormatImages = RanorexEnvironment.FormatVersionName ("RanorexRepositoryImages", 4);

		private static readonly Logger logger = LogManager.GetCurrentClassLogger ();
		
		/// <summary>
		/// Specifies possible search parameters through the repository.
		/// </summary>
		public enum SearchParameter {

			/// <summary>
			/// Specifies to search in either name or path.
			/// </summary>
			All,

			/// <summary>
			/// Specifies to search in names.
			/// </summary>
			Name,

			/// <summary>
			/// Specifies to search in paths.
			/// </summary>
			Path
		}

		/// <summary>
		/// LoadRepository clears this while the file is loaded and restores it in its finally
		/// block; nothing in this class reads it.
		/// </summary>
		internal bool PropagateRepoChangedEvent { get; set; } = true;
		
		/// <summary>
		/// Creates a new repository view model.
		/// </summary>
		public RepositoryViewModel (Ranorex.Core.Repository.ElementRepository repository = null)
		{
			// A null argument yields an empty repository named NewRepository, so Repository is not
			// null after construction. The undo stack uses the same memento factory and argument
			// as NewUndoStack, and both assignments go through the property setters so
			// subscriptions and notifications are set up.
			Repository = repository ?? new Ranorex.Core.Repository.ElementRepository ("NewRepository");
			UndoStack = new UndoStack<Ranorex.Core.Repository.ElementRepository, Ranorex.Core.Repository.ElementRepository.Memento> ((repo) => repo.CreateMemento (), 10);

		}

		/// <summary>
		/// Gets or sets the handler that provides the currently active recorder.
		/// </summary>
		public static Func<ItemRecorder> OnCurrentRecorderRequestHandler { get; set; }

		/// <summary>
		/// Event that is called when the RepositoryView wants to load a new repository file. Should show a file open dialog sending out the filename.
		/// </summary>
		public event Func<string> ShowLoadRepository;

		/// <summary>
		/// Event that is called when a message is to be shown to the user.
		/// </summary>
		public Action<string, string> ShowMessage { get; set; }

		/// <summary>
		/// Event that is called when a yes no message is requested. Should return yes depending on the clicked button.
		/// </summary>
		public Func<string, string, Result<bool>> ShowYesNoMessage { get; set; }

		/// <summary>
		/// Event that is called when a yes no message is requested. Should return yes depending on the clicked button.
		/// </summary>
		public Func<string, string, Result<bool>> ShowYesNoCancelMessage { get; set; }

		/// <summary>
		/// Event which is raised when the repository is changed.
		/// Provides information about the repository actually before and about the repository after the
		/// change event.
		/// </summary>
		public event EventHandler<RepositoryChangedEventArgs> RepositoryChanged;

		/// <summary>
		/// Event that is called whenever the repo editor wants to restore the foreground window. 
		/// </summary>
		public event Action RestoreForeground;

		/// <summary>
		/// Gets or sets the repository.
		/// </summary>
		/// <value>The repository.</value>
		public Ranorex.Core.Repository.ElementRepository Repository {
			get {
				return repository;
			}
			set {
				// Null and the same instance are ignored, so the property-change notification
				// fires only for a real swap.
				if (value != null && value != repository) {
					SetProperty(ref repository, value, nameof(Repository));
				}
			}
		}

		/// <summary>
		/// Gets or sets the undo stack.
		/// </summary>
		public UndoStack<Ranorex.Core.Repository.ElementRepository, Ranorex.Core.Repository.ElementRepository.Memento> UndoStack {
			get {
				return undoStack;
			}
			set {
				if (value != null && value != undoStack) {
					// Unsubscribing from the previous stack keeps a discarded stack from still
					// raising CanUndo/CanRedo changes. The final OnRedoUndoChanged refreshes
					// bindings for the new stack's state.
					if (undoStack != null) {
						undoStack.UndoStateChanged -= undoStack_UndoStateChanged;
					}
					SetProperty(ref undoStack, value, nameof(UndoStack));
					undoStack.UndoStateChanged += undoStack_UndoStateChanged;
					OnRedoUndoChanged ();
				}
			}
		}

		/// <summary>
		/// When true, SaveRepositoryFile takes the stream-capable save path even without a stream
		/// or a file name.
		/// </summary>
		public bool UseLinkRepoExtern {
			get;set;
		}

		/// <summary>
		/// Can be used to determine if undo can be called.
		/// </summary>
		public bool CanUndo {
			get {
				// Read-only mode hides undo regardless of what the stack holds. IsReadOnly
				// re-announces this property when the flag flips.
				return !IsReadOnly && this.UndoStack.CanUndo;
			}
		}

		/// <summary>
		/// Can be used to determine if redo can be called.
		/// </summary>
		public bool CanRedo {
			get {
				return !IsReadOnly && this.UndoStack.CanRedo;
			}
		}

		public bool IsReadOnly {
			get {
				return isReadOnly;
			}
			set {
				if (isReadOnly != value) {
					SetProperty(ref isReadOnly, value, nameof(IsReadOnly));
					// The flag is pushed into the repository object itself, and CanUndo/CanRedo
					// are re-announced because both depend on it.
					Repository.IsReadOnly = value;
					OnRedoUndoChanged ();
				}
			}
		}

		internal bool IsRepoLoaded {
			get {
				return isRepoLoaded;
			}
			private set {
				SetProperty(ref isRepoLoaded, value, nameof(IsRepoLoaded));
			}
		}

		/// <summary>
		/// Loads the repository file.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		public void LoadRepositoryFromFile(string fileName, Stream stream = null)
		{		

			// The swap runs inside the stack's disable context. The loaded repository is marked
			// dirty only when its captured change-state hash differs from the old one, and that
			// flag is passed as OnSetRepository's resetUndoStack argument. Reloading an unchanged
			// file compares equal hashes and yields false, so the undo history is not reset there.
			using (UndoStack.CreateDisableContext ()) {
				var result = Ranorex.Core.Repository.ElementRepository.CreateFromFile (fileName, stream);
				bool dirty = !(Repository.CapturedChangeStateHash == result.CapturedChangeStateHash);
				OnSetRepository (result, null, RepositoryChangeReason.Loaded, dirty);
			}
			// Pruning unused images is best effort: any exception is logged as a warning and the
			// load still completes.
			try {
				Repository.RemoveUnusedImages ();
			}
			catch (Exception ex) {
				logger.Warn(() => "Unable to call RemoveUnusedImages. " + ex?.ToString());
			}
			// Records the loaded state as the undo baseline once the disable context has ended.
			UndoStack.UpdateState (Repository);
		}

		/// <summary>
		/// Clones and loads embedded repository.
		/// </summary>
		/// <returns><c>true</c>, if and load embedded repository was cloned, <c>false</c> otherwise.</returns>
		/// <param name="newRepo">Embedded repo.</param>
		public bool CloneAndLoadEmbeddedRepository(Ranorex.Core.Repository.ElementRepository newRepo)
		{
			// A failed save, or an error result from the unsaved-changes prompt, returns false
			// before anything is rebuilt.
			if (!CheckDirtyAndShowSaveDialog ()) {
				return false;
			}
			// The repository is rebuilt from its own XML serialization, including unflushed
			// reference screenshots. The rebuilt instance, with its generated class name set to
			// the configured default, is what gets loaded.
			newRepo = Ranorex.Core.Repository.ElementRepository.CreateFromXmlNode ((XmlNode)newRepo.ToXmlDoc (true, RefScreenshotStoreMode.IncludeUnflushed, false), true, null, null);
			newRepo.GeneratedCodeClassName = Configuration.GlobalDefaults.Repository.GeneratedCodeClassName;
			return LoadEmbeddedRepository (newRepo);
		}

		/// <summary>
		/// Loads the embedded repository.
		/// </summary>
		/// <returns><c>true</c>, if load embedded repository was loaded, <c>false</c> otherwise.</returns>
		public bool LoadEmbeddedRepository(Ranorex.Core.Repository.ElementRepository repo)
		{
			// A prepared RepositoryChangedEventArgs with the Loaded reason is passed, so
			// OnRepositoryChanged forwards it instead of building its own and derives read-only
			// mode from the file. The undo stack is replaced afterwards, so the loaded state
			// becomes the first baseline.
			OnSetRepository(repo, new RepositoryChangedEventArgs(EventArgs.Empty, RepositoryChangeReason.Loaded, repo.FileName, true, false, true), RepositoryChangeReason.Loaded, true);
			NewUndoStack();
			Repository.RemoveUnusedImages();
			return true;
		}

		/// <summary>
		/// Loads the given repository or asks for a repository file to load and checks whether related items should be merged.
		/// </summary>
		/// <returns><c>true</c> if the repository was loaded.</returns>
		public bool LoadRepository(Ranorex.Core.Repository.ElementRepository newRepo = null, Ranorex.Core.Repository.ElementRepository oldRepo = null, ItemRecorder caller = null)
		{
			// A fresh undo stack is created before anything else. The change flag stays suppressed
			// only while the file is chosen and loaded, and the finally block restores it even
			// when that throws.
			NewUndoStack();
			PropagateRepoChangedEvent = false;
			bool merge;
			try {
				// A passed repository only supplies its file name; the file is still read from
				// disk. Without one, the ShowLoadRepository handler is asked, and a missing
				// handler gives null.
				var fileName = newRepo?.FileName ?? ShowLoadRepository?.Invoke();
				// Cancelling the dialog, choosing a missing file, or declining or cancelling the
				// save prompt all throw RepositoryLoadException. This method therefore returns
				// true or throws, never false. The save prompt appears whenever the current
				// repository has unsaved changes.
				if (fileName == null || !File.Exists(fileName) || !CheckDirtyAndShowSaveDialog()) {
					throw new RepositoryLoadException();
				}
				LoadRepositoryFromFile(fileName);
			}
			finally {
				PropagateRepoChangedEvent = true;
			}
			// Merge is decided only after the load succeeded. ShouldMerge can still throw
			// RepositoryLoadException when its progress dialog is cancelled or its prompt returns
			// an error.
			merge = ShouldMerge(oldRepo, caller);
			ResetUndoStack();
			// The final Loaded notification carries the merge decision to RepositoryChanged
			// listeners. When no repository was passed in, the file name comes from the newly
			// loaded repository.
			OnRepositoryChanged(true, false, new RepositoryChangedEventArgs(EventArgs.Empty, RepositoryChangeReason.Loaded, newRepo?.FileName ?? Repository.FileName, true, false, merge), RepositoryChangeReason.Loaded);
			Repository.RemoveUnusedImages();
			return true;
		}

		/// <summary>
		/// Requests a message to be displayed with the given textand caption..
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="caption">Caption.</param>
		public void RequestMessage(string text, string caption)
		{
			// A missing handler means the message is silently dropped.
			ShowMessage?.Invoke(text, caption);
		}

		/// <summary>
		/// Requests a Yes/No dialog to be displayed with the given text and caption.
		/// </summary>
		/// <returns><c>true</c>, if message was requested, <c>false</c> otherwise.</returns>
		/// <param name="text">Text.</param>
		/// <param name="caption">Caption.</param>
		public Result<bool> RequestYesNoMessage(string text, string caption)
		{
			// A missing handler yields an error result, which CheckDirtyAndShowSaveDialog turns
			// into false.
			return ShowYesNoMessage != null ? ShowYesNoMessage(text, caption) : Result<bool>.Error("No Handler");
		}

		/// <summary>
		/// Requests a Yes/No/Cancel dialog to be displayed with the given text and caption.
		/// </summary>
		/// <returns><c>true</c>, if message was requested, <c>false</c> otherwise.</returns>
		/// <param name="text">Text.</param>
		/// <param name="caption">Caption.</param>
		public Result<bool> RequestYesNoCancelMessage(string text, string caption)
		{
			return ShowYesNoCancelMessage != null ? ShowYesNoCancelMessage(text, caption) : Result<bool>.Error("No Handler");
		}

		/// <summary>
		/// Checks the dirty flag of the actual repository and shows a save dialog asking the user to save the repository if the repository is dirty.
		/// </summary>
		/// <returns><c>true</c>, if and dirty and show save dialog was checked, <c>false</c> otherwise.</returns>
		public bool CheckDirtyAndShowSaveDialog ()
		{
			// Empty or unmodified repositories pass without a prompt. For a dirty one, an error
			// result returns false and a yes answer returns the outcome of saving. A no answer
			// falls through to true, so the caller proceeds without saving.
			if (!Repository.IsEmpty && Repository.IsDirty) {

                var result = RequestYesNoCancelMessage(Resources.RanorexRepositoryEditorUnsavedChangesDialogText, Resources.RanorexRepositoryEditorLabel);

				if (result.HasError) {
					return false;
				}
				else if (result.Value) {
					return SaveRepositoryFile (false);
				}
			}
			return true;
		}
		
		/// <summary>
		/// Saves the repository file to the current selected file name or shows a dialog if the file name is empty. Forces a save as if forceSaveAs is <c>true</c>.
		/// </summary>
		/// <returns><c>true</c>, if and repository file was saved, <c>false</c> otherwise.</returns>
		/// <param name="forceSaveAs">If set to <c>true</c> force save as.</param>
		public bool SaveRepositoryFile(bool forceSaveAs, Stream stream = null)
		{
			bool success = false;
			// The stream overload runs when a stream or a file name is present, a save-as is
			// forced, or the external-link flag is set. The single-argument overload is reached
			// only with no stream, no file name, no forced save-as and the flag cleared.
			if (((stream != null || !string.IsNullOrEmpty(Repository.FileName)) || 
			     forceSaveAs || UseLinkRepoExtern)) {
				success = Repository.SaveToFile(stream, forceSaveAs);
			} else if (string.IsNullOrEmpty(Repository.FileName)) {

				success = Repository.SaveToFile(forceSaveAs);
			}

			// Only after a successful save are new images flushed, with false unlike the true
			// passed by OnRepositoryChanged. The saved state is then recorded on the undo stack.
			if (success) {

				Repository.FlushNewImagesToStore(false);
				UndoStack.UpdateState(Repository);
			}
			return success;
		}

		/// <summary>
		/// Called when repository changed. Updates all nodes and redos undo state.
		/// </summary>
		public void OnRepositoryChanged (bool doUpdate = true, bool updateUndo = true)
		{
			OnRepositoryChanged (doUpdate, updateUndo, RepositoryChangeReason.Unknown);
		}

		public void OnRepositoryChanged(bool doUpdate, bool updateUndo, RepositoryChangeReason reason)
		{
			OnRepositoryChanged(doUpdate, updateUndo, EventArgs.Empty, reason);
		}

		public void OnRepositoryChanged(bool doUpdate, bool updateUndo, EventArgs e, RepositoryChangeReason reason)
		{
			// A Loaded change takes read-only mode from the file attribute of the repository file
			// and marks the model as loaded; other reasons leave both untouched.
			if (reason == RepositoryChangeReason.Loaded)
			{
				IsReadOnly = Ranorex.Libs.FileSystem.IsFileReadOnly(Repository.FileName);
				IsRepoLoaded = true;
			}
			// Arguments that already are RepositoryChangedEventArgs are forwarded unchanged, so
			// their own update and undo values reach listeners even if this call's parameters
			// differ. Other arguments are wrapped together with this call's values.
			var changedArgs = e as RepositoryChangedEventArgs ?? new RepositoryChangedEventArgs(e, reason, Repository.FileName, doUpdate, updateUndo);
			RepositoryChanged?.Invoke(this, changedArgs);
			// The undo state is updated only after listeners were notified, and new images are
			// flushed to the store first.
			if (updateUndo)
			{
				Repository.FlushNewImagesToStore(true);
				UndoStack.UpdateState(Repository, e);
			}
		}

		/// <summary>
		/// Updates the repository by recreating it from its recorded paths
		/// </summary>
		public void UpdateRepository ()
		{
			// A change is raised only when the change-state hash differs after regenerating from
			// the recorded path-element map. An update that alters nothing therefore adds no undo
			// entry.
			var oldHash = Repository.ComputeChangeStateHash ();
			var newRepo = RepositoryGenerator.UpdateRepositoryFromRecording (Repository, Repository.PathElementMap, Configuration.Current);
			if (newRepo.ComputeChangeStateHash () != oldHash) {
				OnRepositoryChanged ();
			}
		}

		/// <summary>
		/// Get the drop effect for the given DropData containing the actual drop information.
		/// </summary>
		/// <returns>The drop effect.</returns>
		/// <param name="dropData">Drop data.</param>
		public DragDropEffects GetDropEffect(DropData dropData)
		{
			// Entry drags are split by origin. A root-folder id other than this repository's means
			// the entries came from another repository and can only be copied. The same id means
			// an internal drag: Move when the base paths match, and Link when the move needs a
			// base-path change that MoveRepoClipboardObject will ask the user to confirm.
			if (dropData.HasRepoClipboardObject && dropData.RepoClipboardObject.SelectedDragEntryIdList.Count > 0) {
				if (dropData.RepoClipboardObject.OriginalRootId != repository.RootFolder.Id) {
					if (IsCopyRepoClipboardObjectToAllowed(dropData)) {
						return DragDropEffects.Copy;
					} else {
						return DragDropEffects.None;
					}
				} else {
					bool matchingBasePath;
					if (IsMoveRepoClipboardObjectAllowed(dropData, out matchingBasePath)) {
						return matchingBasePath ? DragDropEffects.Move : DragDropEffects.Link;
					} else {
						return DragDropEffects.None;
					}
				}
            } else if (dropData.HasElementInfo) {
				// A dropped element is accepted only under a folder whose effective base path is a
				// prefix of the element path. For example, a folder based on /form[@title='A']
				// accepts /form[@title='A']/button but not /form[@title='B']/button.
				var path = dropData.ElementInfo.Path;

				if (GetTargetContainerFolder (dropData.Node).EffectiveBasePath.IsPrefixOf (path)) {
					return DragDropEffects.Copy;
				} else {
					return DragDropEffects.None;
				}
            } else if (dropData.HasImages && dropData.Place == DropData.DropPlace.Inside && dropData.Node.Entry as RepositoryItem != null) {
				return DragDropEffects.Copy;
			}
			return DragDropEffects.None;
		}

		/// <summary>
		/// Perform the drop action specified by the given DropData.
		/// </summary>
		public bool Drop(DropData dropData, out RepositoryEntry newRepoItem)
		{
			// Element drops are handled only when no repository clipboard object is present. Entry
			// drags dispatch on the effect chosen by GetDropEffect, and Link takes the same move
			// path as Move.
			newRepoItem = null;
			bool success = false;
			bool repoChanged = false;
			bool changeTriggered = false;
			bool repoItemImageAdded = false;
			if (dropData.HasElementInfo && !dropData.HasRepoClipboardObject)
			{
				var dropTargetFolder = dropData.Node?.Entry as RepositoryFolder;

				// A drop on the root folder is passed on as no target folder, which also skips the
				// new-item flag reset in PerformDropWithTarget.
				if (dropTargetFolder == repository.RootFolder)
				{
					dropTargetFolder = null;
				}
				RepositoryEntry targetInsertEntry = GetTargetInsertBeforeEntry(dropData);
				success = PerformDropWithTarget(dropData.ElementInfo, dropTargetFolder, targetInsertEntry, dropData.Place, true, out newRepoItem);
			}
			else if (dropData.HasRepoClipboardObject && dropData.RepoClipboardObject.SelectedDragEntryIdList.Count > 0)
			{
				// changeTriggered is passed as the avoid-triggering argument, so the move or copy
				// raises no change of its own and Drop raises a single one at the end.
				if(dropData.Effect.Equals(DragDropEffects.Move) || dropData.Effect.Equals(DragDropEffects.Link)){
					changeTriggered = true;
					MoveRepoClipboardObject(dropData, out repoChanged, changeTriggered);
					success = true;
				}else if(dropData.Effect.Equals(DragDropEffects.Copy)){
					changeTriggered = true;
					CopyRepoClipboardObjectTo(dropData, out repoChanged, changeTriggered);
					success = true;
				}
			}

			// Images can arrive in the same drop as an element or an entry drag. Adding them
			// raises a change at once, and repoItemImageAdded then suppresses the second
			// notification below.
			if (dropData.HasImages && dropData.Place == DropData.DropPlace.Inside)
			{
				var targetEntry = dropData.Node?.Entry;
				if(targetEntry != null){
					foreach (var image in dropData.Images)
					{
						targetEntry.AppendImage(image.Key, image.Value, true);
					}
					repoItemImageAdded = true;
					OnRepositoryChanged();
					success = true;
				}
			}

			if(repoChanged && changeTriggered && !repoItemImageAdded){
				OnRepositoryChanged();
			}

			return success;
		}

        /// <param name="targetInsertEntry">the RepositoryEntry before which the drop happens</param>
        public bool PerformDropWithTarget(ElementInfo info, RepositoryFolder dropTargetFolder, RepositoryEntry targetInsertEntry, DropData.DropPlace place, bool updateFolders, out RepositoryEntry newRepoItem)
        {
            bool success = false;
            newRepoItem = null;
            bool triggerRepositoryChanged = false;
            if (repository != null && info != null)
            {
                if (dropTargetFolder != null) {
                    repository.ResetAllNewItemFlags(); // Flush naming dependencies for sibling anchors
                }

                string iconName;
                success =
                    !RepositoryGenerator.UpdateRepositoryWithElementInfo(repository, info, info.PathElementMap, Configuration.Current, dropTargetFolder /*AppFolder or folder to which the new item is dropped*/, true, out iconName, out newRepoItem);
                    
                // Regenerating from the element's path map happens whenever updateFolders is set,
                // and that alone forces a change notification even if no item was created.
                if (updateFolders) {
                    RepositoryGenerator.UpdateRepositoryFromRecording(repository, info.PathElementMap, Configuration.Current);
                    triggerRepositoryChanged = true;
                }
                if (newRepoItem != null)
                {
                	triggerRepositoryChanged = true;
                    if (!newRepoItem.HasReferenceImage) {
                        // The foreground window is remembered before capturing, because the
                        // capture can scroll the element into view. If another window ended up in
                        // front, RestoreForeground asks the host to bring its own window back.
                        IntPtr foregroundWindow = Win32.GetForegroundWindow ();
                        Bitmap screenshot = CaptureItemScreenShot(newRepoItem, true, false);
                        if (screenshot != null) {
                            newRepoItem.SetReferenceImage(screenshot);
                        }	
                        if (Win32.GetForegroundWindow() != foregroundWindow) {
	                        RestoreForeground?.Invoke ();	
						}
					}

                    // For a before or after drop, the new item and then its best rooted parent
                    // folder are each offered for reordering. ReorderEntryIntoTarget acts only on
                    // one that is a direct child of the target folder, so this covers both an item
                    // added directly and an item placed inside another folder. A null folder with
                    // a target entry falls back to that entry's repository root.
                    if (place != DropData.DropPlace.Inside) {
                        if (dropTargetFolder == null && targetInsertEntry != null) {
                            dropTargetFolder = targetInsertEntry.Owner.RootFolder;
                        }

						ReorderEntryIntoTarget(dropTargetFolder, targetInsertEntry, newRepoItem, place, true);
						ReorderEntryIntoTarget(dropTargetFolder, targetInsertEntry, newRepoItem.GetBestRootedParentFolder(), place, true);
                    }
                }

				if(triggerRepositoryChanged){
					OnRepositoryChanged (true, true);
				}
			}

            return success;
        }

        private static bool ReorderEntryIntoTarget(RepositoryFolder targetContainerFolder, RepositoryEntry targetInsertEntry, RepositoryEntry entry, DropData.DropPlace place, bool repoChanged)
        {
            // Returns the incoming repoChanged value unless a reorder succeeds, in which case it
            // returns true; a failing reorder is swallowed and leaves the value as passed.
            // Inserting before a given entry needs both entries in the target folder and the
            // folder's consent. After with no entry moves the entry to the end, and Inside drops
            // never reorder.
            if (targetInsertEntry != null && place != DropData.DropPlace.Inside && 
				targetContainerFolder == entry.ParentFolder && 
				targetContainerFolder.IsReorderChildAllowed (entry, targetInsertEntry, false)) {
                try
                {
                    targetContainerFolder.ReorderChildBefore(entry, targetInsertEntry);
                    repoChanged = true;
                }
                catch (Exception)
                {
                    // don't do anything - can't reorder, because tmp id was changed to repo id
                }
            }
			else if (targetInsertEntry == null && place == DropData.DropPlace.After && 
				targetContainerFolder == entry.ParentFolder) {
				try {
					targetContainerFolder?.ReorderChildToEnd (entry);
					repoChanged = true;
				} catch (Exception) {

				}
			}
			return repoChanged;
        }

        public bool PerformDropNoUpdate(ElementInfo info)
        {
            // The element's path-element pairs are copied into the repository's own map first,
            // overwriting equal keys, so the generator works against the combined map. Without a
            // repository or info nothing happens and true is returned. No change notification or
            // undo update is raised here.
            if (repository != null && info != null)
            {
                foreach (RxPath p in info.PathElementMap.Keys)
                {
                    repository.PathElementMap[p] = info.PathElementMap[p];
                }

                string iconName;
                RepositoryEntry addedEntry;
                return
                    RepositoryGenerator.UpdateRepositoryWithElementInfo(repository, info, repository.PathElementMap, Configuration.Current, null, false, out iconName, out addedEntry);
            }
            return true;
        }

		/// <summary>
		/// Creates an object holding the data for a repository clipboard containing the given entries.
		/// </summary>
		/// <returns>The repo clipboard object.</returns>
		/// <param name="entries">Entries.</param>
		public RepoClipboardObject CreateRepoClipboardObject(IList<RepositoryEntry> entries)
		{
			// Original ids are kept in selection order next to a filtered clone and the id map
			// produced with it. The repository and root-folder ids let GetDropEffect tell an
			// internal drag from one coming from another repository.
			List<Guid> entryIdList = new List<Guid>();
			foreach (var entry in entries) {
				entryIdList.Add(entry.Id);
			}
			IDictionary<Guid, Guid> oldIdNewIdMap;
			var clonedRepository = RepositoryGenerator.GetRepositoryEntryFilteredList (repository, entries, out oldIdNewIdMap);
			return new RepoClipboardObject (repository.Id, repository.RootFolder.Id, clonedRepository, entryIdList, oldIdNewIdMap, Configuration.Current);
		}

		/// <summary>
		/// Undoes the last action stored in the undo stack.
		/// </summary>
		public void Undo ()
		{
			// The restored repository is installed while the stack's disable context is active and
			// with resetUndoStack false, so the history survives. The stack's change args are
			// wrapped in UndoRedoEventArgs for listeners.
			using (undoStack.CreateDisableContext ()) {
				object changeArgs;
				var newRepo = undoStack.Undo (RestoreFromState, out changeArgs);
				OnSetRepository (newRepo, new UndoRedoEventArgs (changeArgs), RepositoryChangeReason.Undo, false);
			}
		}

		/// <summary>
		/// Redoes the last action stored in the undo stack.
		/// </summary>
		public void Redo ()
		{
			// Mirrors Undo, with the Redo reason and the stack's Redo call.
			using (undoStack.CreateDisableContext ()) {
				object changeArgs;
				var newRepo = undoStack.Redo (RestoreFromState, out changeArgs);
				OnSetRepository (newRepo, new UndoRedoEventArgs (changeArgs), RepositoryChangeReason.Redo, false);
			}
		}

		internal bool ShouldMerge (Ranorex.Core.Repository.ElementRepository oldRepo, ItemRecorder caller)
		{
			// Null means nothing to merge, and an internal old repository merges without asking.
			// Otherwise a repository without entries never merges. When a recorder is available,
			// the check narrows to whether its record table references any item of its current
			// repository, run under a cancellable progress dialog. The user is asked only when
			// referenced items remain, and an error result aborts the load by exception.
			if (oldRepo == null) {
				return false;
			}
			else {
				if (oldRepo.IsInternal) {
					return true;
				}
				else {
					var entries = oldRepo.AllEntries.Count > 0;
					if (entries) {
						if (caller != null || OnCurrentRecorderRequestHandler != null) {
							// An explicit caller wins; the static handler is invoked only when no
							// caller was given.
							var rec = caller ?? OnCurrentRecorderRequestHandler ();
							if (rec != null) {
								using (var progress = ProgressDialogFactory.GetBackgroundThreadProgressDialog ("Repository Editor", true, true, 1000)) {
								progress.ProgressTask.Text = "Searching for repository references. Please wait...";
									entries = RepositoryGenerator.GetRecordingItemFilteredList(rec.CurrentRepository, rec.CurrentRecordTable).AllEntries.Count > 0;
									// Cancellation is checked only after the search has finished,
									// and it aborts the whole load by exception instead of
									// returning false.
									if (progress.ProgressTask.Canceled) {
										throw new RepositoryLoadException ();
									}
								}								
							}
						}
						if (!entries) {
							return false;
						}
                        var result = RequestYesNoCancelMessage(string.Format(Resources.RanorexRepositoryEditorMergeRelatedRepoItemsDialogText, Path.GetFileName (Repository.FileName)), Resources.RanorexRepositoryLabel);
						if (result.HasError) {
							throw new RepositoryLoadException ();
						} else {
							return result.Value;
						}
					}
					else {
						return false;
					}
				}
			}
		}

		internal void RestoreRepository(Ranorex.Core.Repository.ElementRepository repository, string repoFileName)
		{
			// Installs without resetting undo history. OnSetRepository has just subscribed to
			// FileNameChanged, so assigning the file name afterwards can raise a further
			// notification through Repository_FileNameChanged.
			OnSetRepository(repository, EventArgs.Empty, RepositoryChangeReason.Unknown, false);
			this.Repository.FileName = repoFileName;
		}

		internal Ranorex.Core.Repository.ElementRepository TryMergeRepository(Ranorex.Core.Repository.ElementRepository targetRepo, Ranorex.Core.Repository.ElementRepository origRepo, out IDictionary<Guid, Guid> oldIdNewIdMap)
		{
			// A copy of targetRepo is rebuilt from its XML, keeping its file name, and origRepo's
			// root folder is merged into that copy, filling the id map. The copy then becomes the
			// current repository as a Loaded change with the undo stack reset.
			oldIdNewIdMap = new Dictionary<Guid, Guid> ();
			
			var xmlDoc = targetRepo.ToXmlDoc(true, RefScreenshotStoreMode.IncludeUnflushed, false);
			var conflictingRepo = Ranorex.Core.Repository.ElementRepository.CreateFromXmlNode(xmlDoc);
			conflictingRepo.FileName = targetRepo.FileName;

			RepositoryGenerator.MergeFolders ((RepositoryFolder)origRepo.RootFolder, (RepositoryFolder)conflictingRepo.RootFolder, oldIdNewIdMap);

			OnSetRepository (conflictingRepo, EventArgs.Empty, RepositoryChangeReason.Loaded, true);
			return conflictingRepo;
		}

		internal Ranorex.Core.Repository.ElementRepository TryMergeRepository (Ranorex.Core.Repository.ElementRepository targetRepo, RecordTable recordTable, out IDictionary<Guid, Guid> oldIdNewIdMap)
		{
			oldIdNewIdMap = new Dictionary<Guid, Guid> ();

			Ranorex.Core.Repository.ElementRepository recordingClonedRepository;

			IDictionary<Guid, Guid> oldIdNewIdMapItem = null;
			// For an external repository that is not the one being edited, only the items used by
			// the record table are cloned, together with an id map. An internal repository, or the
			// edited one itself, is cloned whole through XML without screenshots.
			if ((!targetRepo.IsInternal) && (targetRepo.RootFolder.Id != this.Repository.RootFolder.Id)) {
				recordingClonedRepository = RepositoryGenerator.GetRecordingItemFilteredList (targetRepo, recordTable, out oldIdNewIdMapItem);
			}
			else {
				var xmlDoc = targetRepo.ToXmlDoc(true, RefScreenshotStoreMode.Omit, false);
				recordingClonedRepository = Ranorex.Core.Repository.ElementRepository.CreateFromXmlNode(xmlDoc, true, null, null);
			}

			// The edited repository is copied the same way. Its variable names are snapshotted
			// before merging, so the loop after the merge finds variables the merge introduced and
			// gives them the recording clone's default values.
			var undoRedoXmlDoc = this.Repository.ToXmlDoc (true, RefScreenshotStoreMode.Omit, false);
			var oldClonedRepo = Ranorex.Core.Repository.ElementRepository.CreateFromXmlNode (undoRedoXmlDoc);
			oldClonedRepo.FileName = this.Repository.FileName;

			var mergingOldRepoIdNewRepoIdMap = new Dictionary<Guid, Guid> ();

			var oldNewVariableBindings = new Dictionary<CaseInsensitiveString, VariableStore.Entry>();
			foreach(var entry in oldClonedRepo.VariableStore)
			{
				oldNewVariableBindings[entry.Key] = entry.Value;
			}

			RepositoryGenerator.MergeFolders ((RepositoryFolder)recordingClonedRepository.RootFolder, (RepositoryFolder)oldClonedRepo.RootFolder, mergingOldRepoIdNewRepoIdMap);

			foreach(var entry in oldClonedRepo.VariableStore)
			{
				if (!oldNewVariableBindings.ContainsKey (entry.Key)) {
					oldClonedRepo.VariableStore.SetDefaultValue (entry.Key, recordingClonedRepository.VariableStore.GetDefaultValue (entry.Key));
				}
			}

			// The two maps are chained: each value of the filtered-list map is looked up as a key
			// in the merge map. For example, T1→C1 and C1→M1 give T1→M1, and items the merge did
			// not map are left out. Without a filtered list, the merge map is returned as is.
			if (oldIdNewIdMapItem != null) {
				foreach (var kvp in oldIdNewIdMapItem) {
					Guid newEntryId;
					if (mergingOldRepoIdNewRepoIdMap.TryGetValue (kvp.Value, out newEntryId)) {
						oldIdNewIdMap [kvp.Key] = newEntryId;
					}
				}
			}
			else {
				oldIdNewIdMap = mergingOldRepoIdNewRepoIdMap;
			}

			// The merged copy replaces the current repository, with the undo stack reset.
			OnSetRepository (oldClonedRepo, EventArgs.Empty, RepositoryChangeReason.Loaded, true);
			return oldClonedRepo;
		}

		internal System.Drawing.Bitmap CaptureItemScreenShot(RepositoryEntry entry, bool withFancyBorder, bool complainOnFail)
		{
			try {
				// The entry owner's variable store is installed as data-provider context for the
				// lookup and the capture. A still-valid live element is reused; otherwise the
				// element is searched by the entry's absolute path, or by its best rooted parent
				// folder's path when the entry has none. A zero width or height, or an invalid
				// element, is turned into the general exception so it is reported as not visible.
				using (new DataProviderContext (entry.Owner.VariableStore)) {
					Ranorex.Core.Element element = (entry.LiveElement != null && entry.LiveElement.Valid) ? entry.LiveElement : Host.Current.FindSingle (entry.AbsolutePath ?? entry.GetBestRootedParentFolder ().AbsolutePath);
					if (element.ScreenRectangle.Width == 0 || element.ScreenRectangle.Height == 0 || !element.Valid)
						throw new Ranorex.RanorexException ();
					var isDesktop = element.Role == Ranorex.Core.Role.Desktop;
					// The bordered capture is used only for live, local, non-desktop elements: the
					// element is made visible and given a short pause, then captured with its
					// surrounding area and the configured border color and alpha. Otherwise a
					// plain capture is taken.
					if (withFancyBorder && !element.IsSnapshot && !element.IsRemote && !isDesktop) {
						element.EnsureVisible ();
						Ranorex.Libs.Threading.ThreadOps.TracedSleep (100);
						System.Drawing.Bitmap img;

						Ranorex.Imaging.CaptureDesktopImagesWithSurroundingArea (element, null, Color.Empty, ControlsUtil.RepoRefImageBorderColor, ControlsUtil.RepoRefImageAlpha, out img);
						return img;	
					}
					return Ranorex.Imaging.CaptureImageAuto (element, !isDesktop);
				}
			}
			catch (Ranorex.ElementNotFoundException) {
				// Failures return null. The user is told only when complainOnFail is set, with one
				// message for a missing element and another for the other failures.
				if (complainOnFail) {
                    RequestMessage(string.Format(Resources.RepositoryScreenshotCaptureFailedMessageNotFound, entry.Name), Resources.RepositoryScreenshotCaptureFailedTitle);
				}
			}
			catch (Ranorex.RanorexException) {
				if (complainOnFail) {
                    RequestMessage(string.Format(Resources.RepositoryScreenshotCaptureFailedMessageNotVisible, entry.Name), Resources.RepositoryScreenshotCaptureFailedTitle);
				}
			}
			return null;
        }

		/// <summary>
		/// Resets the undo stack and updates the state.
		/// </summary>
		internal void ResetUndoStack() 
		{
			// Clears history on the existing stack, keeping its subscriptions, then makes the
			// current repository the new baseline.
			UndoStack.Clear ();
			UndoStack.UpdateState (Repository);
		}

		internal void NewUndoStack()
		{
			// Unlike ResetUndoStack, this assigns a new instance through the property, which moves
			// the UndoStateChanged subscription and announces CanUndo/CanRedo.
			UndoStack = new UndoStack<Ranorex.Core.Repository.ElementRepository, Ranorex.Core.Repository.ElementRepository.Memento>((repo) => repo.CreateMemento(), 10);
			UndoStack.UpdateState (Repository);
		}

		/// <summary>
		/// Copies the repo clipboard object to the specified target position.
		/// </summary>
		/// <returns>A dictionary of the old id mapped to the new id.</returns>
		/// <param name="data">Drop data.</param>
		internal Dictionary<Guid, Guid> CopyRepoClipboardObjectTo (DropData data, out bool repoChanged,  bool avoidTriggeringOnRepositoryChanged = false)
		{
			// Variables referenced by any path in the dragged clone are added to this repository's
			// store first. Each selected original id is then translated through CopiedEntryIdMap
			// to the matching entry of the clone repository.
			CopyVariables(repository.VariableStore, data.RepoClipboardObject.Repository.RootFolder);

			IDictionary<Guid, Guid> oldIdNewIdMap = new Dictionary<Guid, Guid>();

			var targetContainerFolder = GetTargetContainerFolder(data.Node);
			var targetInsertEntry = GetTargetInsertBeforeEntry(data);

			Ranorex.Core.Repository.ElementRepository sourceRepo = data.RepoClipboardObject.Repository;

			repoChanged = false;
			foreach (var entryId in data.RepoClipboardObject.SelectedDragEntryIdList)
			{
				var entry = sourceRepo[data.RepoClipboardObject.CopiedEntryIdMap[entryId]];
				var folderEntry = entry as RepositoryFolder;
				var repoEntry = entry as RepositoryItem;

				if (entry != null && (folderEntry != null || repoEntry != null))
				{
					// if the paste target IS the root folder of the GUI, we must not paste the recording items at the top level,
					// only merge the appfolders
					if (((RepositoryFolder)targetContainerFolder == (RepositoryFolder)this.Repository.RootFolder) && !(entry is RepositoryAppFolder))
					{
						// For a non-app-folder entry pasted at the root, its base path (folder) or
						// absolute path (item) picks the best existing rooted folder. A match
						// other than the root receives the entry by merging.
						var basepath = (folderEntry != null ? folderEntry.EffectiveBasePath : repoEntry.AbsolutePath);

						// first check if there is an existing compatible folder to merge, otherwise create new folder under root
						var bestRootedMatchingFolder = RepositoryGenerator.GetBestFolderForPath((RepositoryFolder)this.Repository.RootFolder, basepath, null, false, out int distance);
						if (bestRootedMatchingFolder != null && bestRootedMatchingFolder != (RepositoryFolder)this.Repository.RootFolder)
						{
							// found real appfolder to use instead
							if (folderEntry != null)
							{
								RepositoryGenerator.MergeFolders(folderEntry, bestRootedMatchingFolder, oldIdNewIdMap);
							}
							else // repoEntry
							{
								entry = RepositoryGenerator.MergeItemIntoFolder(repoEntry, bestRootedMatchingFolder, oldIdNewIdMap);
							}
							repoChanged = true;
						}
						else // no real matching appfolder exists; so create one
						{
							// Without a match, the loop climbs from the entry to its topmost
							// ancestor below the clone's root. That whole ancestor is pasted at
							// the end of the root, with its parent's base path used for the prefix
							// check.
							RepositoryEntry oldEntry = entry;
							var parentFolder = entry.ParentFolder;
							while (parentFolder != null && parentFolder != entry.Owner.RootFolder)
							{
								oldEntry = parentFolder;
								parentFolder = parentFolder.ParentFolder;
							}
							var parentFolderPath = RxPath.Parse(oldEntry.ParentFolder.EffectiveBasePath.ToString());
							var parentEntryToPaste = new KeyValuePair<RepositoryEntry, RxPath>(oldEntry, parentFolderPath);
							if (PasteRepositoryEntry(targetContainerFolder, parentEntryToPaste, oldIdNewIdMap, targetContainerFolder.Children.Count))
							{
								repoChanged = true;
							}
						}
					}
					else if (folderEntry != null && RepositoryGenerator.IsMergeAllowed(entry, targetContainerFolder))
					{
						RepositoryGenerator.MergeFolders(folderEntry, targetContainerFolder, oldIdNewIdMap);
						repoChanged = true;
					}
					else if (repoEntry != null && RepositoryGenerator.IsMergeAllowed(entry, targetContainerFolder))
					{
						entry = RepositoryGenerator.MergeItemIntoFolder(repoEntry, targetContainerFolder, oldIdNewIdMap);
						repoChanged = true;
					}
					// Reordering follows every merge or paste except Inside drops, carrying the
					// accumulated flag through ReorderEntryIntoTarget.
					if (entry != null && data.Place != DropData.DropPlace.Inside)
					{
						repoChanged = ReorderEntryIntoTarget(targetContainerFolder, targetInsertEntry, entry, data.Place, repoChanged);
					}
				}
			}

			if (repoChanged && !avoidTriggeringOnRepositoryChanged)
			{
				OnRepositoryChanged(true, true);
			}

			return oldIdNewIdMap as Dictionary<Guid, Guid>;
		}

		/// <summary>
		/// Copies the variables used in the paths of the entry and its children into the target variable store.
		/// </summary>
		private static void CopyVariables(Ranorex.Core.Data.VariableStore targetStore, RepositoryEntry entry)
		{
			// Walks the entry and, for folders, every descendant. Each variable named in a path is
			// added through TryAddVariable with its default value, but only when the entry's own
			// repository defines that variable.
			var path = entry.AbsolutePath;
			if(path != null)
			{
                var vars = new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
				PathUtil.GetVariableNamesFromPath(path, vars);

                foreach(var kvp in vars)
                {
                    VariableStore.Entry va;
                    if (entry.Owner.VariableStore.TryGetVariableStoreEntry(kvp.Key, out va))
                    {
                        targetStore.TryAddVariable(va.VariableName, va.DefaultValue);
                    }
                }
			}
			
			var folder = entry as RepositoryFolder;

			if(folder != null)
			{
				foreach (var childEntry in folder.Children)
				{
					CopyVariables(targetStore, childEntry);
				}
			}
		}

		internal void MoveRepoClipboardObject(DropData data, out bool repoChanged, bool avoidTriggeringOnRepositoryChanged = false)
		{
            // Entries are looked up by their original ids in this repository, since moves come
            // only from drags within it. Ids not found are skipped, and dropping a folder onto
            // itself only attempts a reorder.
            var targetContainerFolder = GetTargetContainerFolder(data.Node);
            var targetInsertEntry = GetTargetInsertBeforeEntry(data);
			repoChanged = false;
			foreach (var entryId in data.RepoClipboardObject.SelectedDragEntryIdList)
			{
				var entry = targetContainerFolder.Owner[entryId];
				if (entry != null)
				{
					if (targetContainerFolder != entry)
					{
						bool confirm = false;
						bool fromRootFolder = false;
						RepositoryFolder.MoveDisallowedReason reason;
						if (RepositoryFolder.IsMoveChildAllowed(entry, targetContainerFolder, targetContainerFolder == entry.ParentFolder, out reason)) {
							entry.ParentFolder.MoveChild(entry, targetContainerFolder);
							repoChanged = true;
						} else {
							// A base-path mismatch or an invalid app-folder location asks the
							// user, and a confirmed move then passes fromRootFolder true to
							// MoveChild. The recording-item-not-app-folder case proceeds without
							// asking, as does any other refusal reason.
							if (((reason & RepositoryFolder.MoveDisallowedReason.TargetFolderBasePathMismatch) > 0) ||
								((reason & RepositoryFolder.MoveDisallowedReason.InvalidLocationForAppfolder) > 0)) {
								if ((reason & RepositoryFolder.MoveDisallowedReason.IsRecordingItemNotAppFolder) == 0) {
									confirm = RequestYesNoMessage(string.Format(Resources.RanorexRepositoryEditorDifferentBasePathText, entry.Name), Resources.RanorexRepositoryEditorMoveToFolderLabel).Value;
									fromRootFolder = true;
								} else {
									confirm = true;
								}
							} else {
								confirm = true;
							}
							if (confirm) {
								// A name clash with a different folder needs a second
								// confirmation. The name is then made unique within the target
								// before moving.
								if ((reason & RepositoryFolder.MoveDisallowedReason.NameUsed) > 0 && entry.ParentFolder != targetContainerFolder) {
									confirm = RequestYesNoMessage(string.Format(Resources.RanorexRepositoryEditorNameConflictsText, entry.Name), Resources.RanorexRepositoryEditorMoveToFolderLabel).Value;
								}
								if (confirm) {
									entry.Name = ElementRepository.MakeUniqueName(targetContainerFolder, entry.Name);
									entry.ParentFolder.MoveChild(entry, targetContainerFolder, fromRootFolder);
									repoChanged = true;
								}
							}
						}
					}
					if (data.Place != DropData.DropPlace.Inside)
					{
						repoChanged = ReorderEntryIntoTarget(targetContainerFolder, targetInsertEntry, entry, data.Place, repoChanged);
					}
				}
			}

			if (repoChanged && !avoidTriggeringOnRepositoryChanged)
			{
				OnRepositoryChanged(true, true);
			}
		}

		internal void OptimizeBasePath (RootedRepositoryFolder folder)
		{
			// App folders are left untouched. If optimizing leaves the absolute path text
			// unchanged, the general exception is thrown; otherwise a change is raised.
			if (folder is RepositoryAppFolder) {
				return;
			}
			var oldBasePath = folder.AbsolutePath.ToString ();
			folder.OptimizeBasePath ();
			if (oldBasePath == folder.AbsolutePath.ToString ()) {
				throw new Ranorex.RanorexException ();
			}
			OnRepositoryChanged ();
		}

		internal List<Guid> DeleteNodes(List<IRepositoryNode> nodesToDelete, bool shouldWarn)
		{
			// With shouldWarn, the user is asked once, at the first folder, and that answer
			// applies to every later folder. Without it, the preset Ok(true) lets folders through.
			// Image nodes only remove their screenshot and never add to the returned ids, items
			// are deleted without a prompt, and one change notification follows even when nothing
			// was removed.
			var confirmationWarning = shouldWarn;
			var removedEntryIds = new List<Guid>();
			Result<bool> removeFoldersWarningResult = Result<bool>.Ok(!shouldWarn);
			foreach (var node in nodesToDelete) {

				if (node?.Entry != null) {
					var imageNode = node as RepoImageNode;
					if (imageNode != null) {
                        imageNode.Entry.RemoveImage(imageNode.ScreenshotName);
					} else {
						if (node.Entry is RepositoryFolder) {
							if (confirmationWarning) {
								removeFoldersWarningResult = RequestYesNoMessage(Resources.RemoveFolderConfirmationMessage, Resources.RemoveFolderConfirmationTitle);
								confirmationWarning = false;
							}
							if (!removeFoldersWarningResult.Value) {
								continue;
							}
						}
						if (DeleteEntry(node.Entry)) {
							removedEntryIds.Add(node.Entry.Id);
						}
					}
				}
			}
			OnRepositoryChanged(true, true);
			return removedEntryIds;
		}

		internal RootedRepositoryFolder ConvertToFolder(RepositoryItem item)
		{
			// Items that own images are not converted and null is returned. The new rooted folder
			// copies the item's name, capability, path, timeout, reference image, ensure-visible
			// setting and comment, keeps its id and takes its former index.
			if(item.Images.Count > 0)
			{
				return null;
			}
			var parent = item.ParentFolder;
			int currentIndex = GetEntryChildIndex(item);
			RootedRepositoryFolder newFolder = RootedRepositoryFolder.Create(item.Owner, parent, item.Name, item.CapabilityName, item.AbsolutePath, item.SearchTimeout, true);
			newFolder.Id = item.Id;
            newFolder.SetReferenceImage(item.GetReferenceScreenshot ());
            newFolder.UseEnsureVisible = item.UseEnsureVisible;
            newFolder.Comment = item.Comment;
			parent.RemoveChild (item);
			parent.AddChild (newFolder, currentIndex);
			OnRepositoryChanged ();
			return newFolder;
		}

		private static int GetEntryChildIndex (RepositoryEntry entry)
		{
			return entry.ParentFolder.Children.IndexOf (entry);
		}

		internal RepositoryFolder CreateNewFolder(RepositoryFolder folder)
		{
			// A null parent means the repository root, and the name is made unique among that
			// parent's children.
			if (folder == null) {
				folder = Repository.RootFolder;
			}

			var newFolder = new SimpleRepositoryFolder (Repository, folder, ElementRepository.MakeUniqueName (folder, "NewFolder"), "unknown");
			folder.AddChild (newFolder);
			OnRepositoryChanged ();
			return newFolder;
		}

		internal RepositoryFolder CreateNewRootedFolder(RepositoryFolder folder)
		{
			if (folder == null) {
				folder = Repository.RootFolder;
			}

			// The rooted folder starts on the parent's effective base path and the configured
			// folder timeout.
			var newFolder = RootedRepositoryFolder.Create (Repository, folder, ElementRepository.MakeUniqueName (folder, "NewRootedFolder"), "unknown", folder.EffectiveBasePath, Configuration.Current.Repository.FolderTimeout, true);
			folder.AddChild (newFolder);
			OnRepositoryChanged ();
			return newFolder;
		}

		internal RepositoryAppFolder CreateNewAppFolder(RepositoryFolder folder)
		{
			if (folder == null) {
				folder = Repository.RootFolder;
			}

			// App folders start with the path /element and the configured app-folder timeout.
			var newFolder = RepositoryAppFolder.Create (Repository, folder, ElementRepository.MakeUniqueName (folder, "NewAppFolder"), "unknown", RxPath.Parse ("/element"), null, Configuration.Current.Repository.AppFolderTimeout, true);
			folder.AddChild (newFolder);
			OnRepositoryChanged ();
			return newFolder;
	    }

        internal RootedRepositoryFolder CreateNewGroupFolder(List<RepositoryEntry> entries, RepositoryFolder sharedParent)
		{
			//Create a Rooted Folder containing all entries.
			int entryChildIndex = GetEntryChildIndex (entries[0]);
			// Needs a non-empty list: the new folder takes the first entry's index within its
			// parent and starts on the shared parent's absolute path. After the entries are moved
			// in, OptimizeBasePath runs on it and a second change notification records the final
			// layout.
			var newRootFolder = RootedRepositoryFolder.Create (Repository, sharedParent, ElementRepository.MakeUniqueName(sharedParent, "NewFolder"), "unknown", sharedParent.AbsolutePath, Configuration.Current.Repository.FolderTimeout, true);
			sharedParent.AddChild (newRootFolder, entryChildIndex);
			OnRepositoryChanged ();
			foreach (var entry in entries)
			{
				entry.ParentFolder.MoveChild (entry, newRootFolder);
			}

			newRootFolder.OptimizeBasePath ();
			OnRepositoryChanged ();
			return newRootFolder;
		}

		internal RepositoryItem CreateNewItem(RepositoryFolder folder)
		{
			if (folder == null) {
				throw new ArgumentNullException ("folder");
			}
			// Unlike the folder creators, this rejects a null folder. The item path is the
			// folder's effective base path with an element step appended, and it is used for both
			// path arguments.
			var path = RxPath.Concat (folder.EffectiveBasePath, RxPath.Parse ("element"));
			var newItem = new RepositoryItem (Repository, folder, ElementRepository.MakeUniqueName (folder, "NewItem"), "unknown", path, path, Configuration.Current.Repository.ItemTimeout, null);
			folder.AddChild (newItem);
			OnRepositoryChanged ();
			return newItem;
		}

		internal void CopyNodesToClipboard(List<IRepositoryNode> nodes)
		{
			var folders = new List<RepositoryFolder>();
			var items = new List<RepositoryItem>();
			var images = new List<RepoImageNode>();

			foreach (var node in nodes) {
				if (node != null) {
					// A node can land in more than one list: its entry as a folder or an item, and
					// the node itself as an image node.
					var folderNode = node.Entry as RepositoryFolder;
					if (folderNode != null) {
						folders.Add(folderNode);
					}

					var repoItem = node.Entry as RepositoryItem;
					if (repoItem != null) {
						items.Add(repoItem);
					}

					var imageNode = node as RepoImageNode;
					if (imageNode != null) {
						images.Add(imageNode);
					}
				}
			}

			// remove items inside folder
			var itemsToDelete = new List<RepositoryItem>();
			var foldersToDelete = new List<RepositoryFolder>();
			// Selections nested under another selected folder are dropped because the ancestor's
			// XML already contains them. For example, selecting folder A and its item A/x
			// serializes only A.
			foreach (var folder in folders) {
				foreach(var item in items) {
					if (folder.IsParent (item)) {
						itemsToDelete.Add (item);
					}
				}

				foreach (var childFolder in folders) {
					if (folder != childFolder && folder.IsParent (childFolder)) {
						foldersToDelete.Add (childFolder);
					}
				}
			}
			foreach (var item in itemsToDelete) {
				items.Remove (item);
			}
			foreach (var folder in foldersToDelete) {
				folders.Remove (folder);
			}

			if (items.Count + folders.Count > 0) {
				var root = new XmlDoc ("root");
				root.Children = new List<XmlNode> ();
				// The XML carries the repository id, its variable store and each entry with a
				// basepathprefix child holding its parent's effective base path.
				// PasteRepositoryEntriesFromClipboard reads that prefix back for the fit check.
				root ["repoid"] = ValueConverter.ToString (Repository.Id);
				root.AddChild (Repository.VariableStore.GetXmlNode (root));
				foreach (var item in items) {
					var _item = item.GetXmlNode (root, true, RefScreenshotStoreMode.IncludeUnflushed);
					_item.AddElementChildWithText ("basepathprefix", item.ParentFolder.EffectiveBasePath.ToString ());
					root.Children.Add (_item);
				}
				foreach (var folder in folders) {
					var _folder = folder.GetXmlNode (root, true, RefScreenshotStoreMode.IncludeUnflushed);
					_folder.AddElementChildWithText ("basepathprefix", folder.ParentFolder.EffectiveBasePath.ToString ());
					root.Children.Add (_folder);
				}
				ClipboardUtil.TryClipboardSetData (ClipboardFormatXml, root.ToXmlString (XmlFormattingMode.Multiline));
			}

			if (images.Count > 0) {
				// Image nodes go to the clipboard separately, as name and image pairs, whether or
				// not entries were copied.
				var imageList = new List<KeyValuePair<string, CompressedImage>>();
				foreach (var scr in images) {
					imageList.Add (new KeyValuePair<string, CompressedImage> (scr.ScreenshotName, scr.ScreenshotImage));
				}
				ClipboardUtil.TryClipboardSetData (ClipboardFormatImages, imageList);
			}
		}

		/// <summary>
		/// Pastes repository entries from the given clipboard into the given target folder.
		/// </summary>
		/// <param name="entryXmlData">Entry xml data.</param>
		/// <param name="targetFolder">Target folder.</param>
		internal void PasteRepositoryEntriesFromClipboard(string entryXmlData, RepositoryFolder targetFolder, int folderTargetIndex)
		{
			var entriesToPaste = new List<KeyValuePair<RepositoryEntry, RxPath>>();
			// Entries are parsed into a throwaway repository so they have an owner before pasting,
			// and a missing repoid gives it a random id. The variables element becomes its store;
			// every other child becomes an entry paired with its stored base-path prefix.
			var dummy = new ElementRepository("Temp");

			var root = XmlDoc.CreateFromString(entryXmlData);
			dummy.Id = root.Get("repoid", Guid.NewGuid());

			foreach (var child in root.Children) {
				if (child.Name == "variables") {
					bool newVars = false;
					dummy.VariableStore = new VariableStore(dummy, child, out newVars);
				} else {
					var repoEntry = ElementRepository.CreateRepositoryEntryFromXmlNode (dummy, (RepositoryFolder)dummy.RootFolder, child);
					entriesToPaste.Add(new KeyValuePair<RepositoryEntry, RxPath>(repoEntry, new RxPath(child.Child("basepathprefix").InnerText)));				
				}
			}
			PasteRepositoryEntries (targetFolder, entriesToPaste, folderTargetIndex);
			OnRepositoryChanged();
		}

		private bool IsCopyRepoClipboardObjectToAllowed(DropData data)
		{
			// Every dragged entry must exist in the clone and be mergeable into the target folder;
			// a single failure refuses the whole copy.
			var targetContainerFolder = GetTargetContainerFolder(data.Node);

			var clipboardObjRepo = data.RepoClipboardObject.Repository;
				
			foreach (var entryId in data.RepoClipboardObject.SelectedDragEntryIdList)
			{
				var entry = clipboardObjRepo[data.RepoClipboardObject.CopiedEntryIdMap[entryId]];

				if (entry == null)
				{
					return false;
				}

				if (!RepositoryGenerator.IsMergeAllowed(entry, targetContainerFolder))
				{
					return false;
				}
			}
			return true;
		}

		private bool IsMoveRepoClipboardObjectAllowed(DropData data, out bool matchingBasePath)
		{
			// The result is decided per entry, and the loop stops at the first refused entry, so
			// true means every entry can be moved or reordered; an empty list gives false.
			// matchingBasePath is set false when an entry needs a confirmed base-path change,
			// shown as Link by GetDropEffect, and a later entry with a name clash sets it back to
			// true.
			bool result;
			matchingBasePath = true;
			var targetContainerFolder = GetTargetContainerFolder(data.Node);
			var targetInsertEntry = GetTargetInsertBeforeEntry(data);
			result = false;
			foreach (var entryId in data.RepoClipboardObject.SelectedDragEntryIdList)
			{
				result = false;
				var entry = targetContainerFolder.Owner[entryId];
				if (entry == null)
				{
					return false;
				}
				
				if (targetContainerFolder != entry)
				{
					RepositoryFolder.MoveDisallowedReason reason;
					if (RepositoryFolder.IsMoveChildAllowed(entry, targetContainerFolder, false, out reason))
					{
						result = true;
					}
					else
					{
						if (((reason & RepositoryFolder.MoveDisallowedReason.TargetFolderBasePathMismatch) > 0 ||
							(reason & RepositoryFolder.MoveDisallowedReason.InvalidLocationForAppfolder) > 0) &&
							(reason & RepositoryFolder.MoveDisallowedReason.IsRecordingItemNotAppFolder) == 0)
						{
							result = true;
							matchingBasePath = false;
						}
						else if ((reason & RepositoryFolder.MoveDisallowedReason.NameUsed) > 0 && entry.ParentFolder != targetContainerFolder)
						{
							result = true;
							matchingBasePath = true;
						}
					}
				}
				if (targetInsertEntry != null && data.Place != DropData.DropPlace.Inside &&
				    (targetContainerFolder == entry.ParentFolder) &&
				    targetContainerFolder.IsReorderChildAllowed(entry, targetInsertEntry, false))
				{
					result = true;
				}
				else if (targetInsertEntry == null && data.Place == DropData.DropPlace.After &&
					(targetContainerFolder == entry.ParentFolder)) {
					result = true;
				}
				
				if (!result) {
					break;
				}
			}
			
			return result;
		}

		private bool PasteRepositoryEntry(RepositoryFolder targetFolder, KeyValuePair<RepositoryEntry, RxPath> entryToPaste, IDictionary<Guid, Guid> oldIdNewIdMap, int targetIndex)
		{
			// App folders under anything but the root context are skipped yet reported as pasted,
			// so they are not offered for rebasing. Ids and names are adjusted before the prefix
			// check, so an entry refused for its base path already carries its new ids when
			// PasteRepositoryEntries rebases it.
			var entry = entryToPaste.Key;
			var basePath = entryToPaste.Value;
			if(entry is RepositoryAppFolder && targetFolder.GetBestRootedParentFolderOrSelf() != targetFolder.Owner.RootFolder){
				//one should never put an appfolder into an appfolder
				return true;
			}
			RecreateAsClonesForExistingEntryIds(entry, targetFolder, true, oldIdNewIdMap);
			
			if (!targetFolder.EffectiveBasePath.IsPrefixOf(basePath))
			{
				// don't add an entry that doesn't fit
				return false;
			}
			else
			{
				CopyVariables(targetFolder.Owner.VariableStore, entry);
				// Ownership moves to the target repository before the entry is inserted at the
				// requested index.
				entry.Owner = targetFolder.Owner;
				targetFolder.AddChild(entry, targetIndex);
				
			}
			return true;
		}

		private void RecreateAsClonesForExistingEntryIds(RepositoryEntry entry, RepositoryFolder parentFolder, bool rename, IDictionary<Guid, Guid> oldIdNewIdMap)
		{
			// Only entries whose id already exists in this repository get a fresh id, a Copy of
			// prefix when rename is set, and new image objects whose new guids are mapped from the
			// old ones. Every visited entry's id pair is recorded, changed or not. Children are
			// processed recursively without renaming.
			var originalEntryId = entry.Id;
			if (repository[entry.Id] != null)
			{
				entry.Id = Guid.NewGuid();
				if (rename)
				{
					entry.Name = "Copy of " + entry.Name;
				}
				foreach (var key in new List<string>( entry.Images.Keys))
				{
					var value = entry.Images[key];
					var origImageId = new Guid(value.Guid);
					value = new CompressedImage(value.Image);
					entry.Images[key] = value;
					if (oldIdNewIdMap != null)
					{
						oldIdNewIdMap[origImageId] = new Guid(value.Guid);
					}
				}
			}

			if (oldIdNewIdMap != null)
			{
				oldIdNewIdMap[originalEntryId] = entry.Id;
			}
			// An entry for which parentFolder.IsParent reports false is given a name unique within
			// that folder.
			if (!parentFolder.IsParent(entry))
			{
				entry.Name = ElementRepository.MakeUniqueName(parentFolder, entry.Name);
			}
			var folderEntry = entry as RepositoryFolder;
			if (folderEntry != null)
			{
				foreach (var child in folderEntry.Children)
				{
					RecreateAsClonesForExistingEntryIds(child, folderEntry, false, oldIdNewIdMap);
				}
			}
		}

		private void PasteRepositoryEntries(RepositoryFolder targetFolder, List<KeyValuePair<RepositoryEntry, RxPath>> entriesToPaste, int targetIndex)
		{
			// The redirect compares the single folder's absolute path, or its stored prefix when
			// it has none, with the target's effective base path. A root target is never
			// redirected.
			if(entriesToPaste.Count == 1 && entriesToPaste[0].Key is RepositoryFolder && targetFolder != repository.RootFolder &&
			   (entriesToPaste[0].Key.AbsolutePath ?? entriesToPaste[0].Value).Equals(targetFolder.EffectiveBasePath))
			{
				// if we copy a rooted folder, and paste under the same path, then paste it on the same level under the same parent instead of inside it
				targetFolder = targetFolder.ParentFolder;
				targetIndex = targetFolder.Children.Count;
			}
			var notPastedEntries = new List<KeyValuePair<RepositoryEntry, RxPath>>();
			// targetIndex advances only for entries actually inserted, which keeps the pasted
			// order contiguous; refused entries are collected for the prompt below.
			foreach (var entryToPaste in entriesToPaste) {

				if (!PasteRepositoryEntry(targetFolder, entryToPaste, null, targetIndex))
				{
					// don't add an entry that doesn't fit
					notPastedEntries.Add (entryToPaste);					
				} else
				{					
					targetIndex++;
				}
			}

			// A single prompt covers all refused entries. On yes, each is rebased onto the target
			// folder, its variables are copied, and it is inserted after the entries already
			// pasted.
			if(notPastedEntries.Count > 0) {
                var userResult = RequestYesNoMessage(Resources.RepositoryEditorEntryPasteWarning, Resources.RepositoryEditorEntryPasteWarningTitle);
				if(userResult.Value) {
					foreach (var entryToPaste in notPastedEntries) {				
						var entry = entryToPaste.Key;
						var basePath = entryToPaste.Value;
						RepositoryFolder.RebaseEntry (targetFolder, entry, basePath);
						CopyVariables(targetFolder.Owner.VariableStore, entry);
						entry.Owner = targetFolder.Owner;
						targetFolder.AddChild(entry, targetIndex++);
					}
				}
			}
		}

		private RepositoryEntry GetTargetInsertBeforeEntry(DropData data)
		{
            // Inside drops return the node's own entry. For before and after drops, Index picks a
            // child of the node, or of the root when there is no node, and an index of -1 or past
            // the end gives null. For example, with three root children Index 2 returns the third
            // child and Index 3 returns null.
            var driveNode = data.Node;
			if (data.Place == DropData.DropPlace.Inside)
			{
                if (driveNode == null)
                {
                    return null;
                }
                else
                {
                    return driveNode.Entry;
                }
			}
			else if(data.Index == -1)
			{
				return null;
			}
			else
			{
                if (data.Node == null)
				{
					if(data.Index < repository.RootFolder.Children.Count){
						return repository.RootFolder.Children[data.Index];
					} else {
						return null;
					}
                }
				else
				{
                    var nodeChildren = driveNode.NodeChildren.ToList();
                    if (data.Index >= nodeChildren.Count)
                    {
                        return null;
                    }
                    else
                    {
                        return nodeChildren[data.Index].Entry;
                    }
				}
			}
		}

		private RepositoryFolder GetTargetContainerFolder(IRepositoryNode node)
		{
            // A folder node is its own container and an item node uses its parent. No node or no
            // entry falls back to the repository root, and the trace messages are built lazily by
            // the lambdas.
            RepositoryFolder targetContainerFolder = null;
			logger.Trace(()=>"targetcontainerfolder node: "+ node?.ToString());
            if (node?.Entry != null)
            {
                var repositoryFolder = node.Entry as RepositoryFolder;
                if (repositoryFolder != null)
                {
                    targetContainerFolder = repositoryFolder;
                }
                else
                {
                    targetContainerFolder = node.Entry.ParentFolder;
                }
            }
			logger.Trace(()=>"targetcontainerfolder: "+ targetContainerFolder?.ToString());
            return targetContainerFolder ?? this.repository.RootFolder;
		}
		
		private void OnRedoUndoChanged ()
		{
			OnPropertyChanged ("CanRedo");
			OnPropertyChanged ("CanUndo");
		}

		private Ranorex.Core.Repository.ElementRepository RestoreFromState(Ranorex.Core.Repository.ElementRepository.Memento memento)
		{
			return Ranorex.Core.Repository.ElementRepository.CreateFromMemento(memento, this.Repository);
		}

		/// <summary>
		/// Sets the repository.
		/// </summary>
		/// <param name="value">Value.</param>
		private void OnSetRepository(Ranorex.Core.Repository.ElementRepository value, EventArgs changeArgs, RepositoryChangeReason reason, bool resetUndoStack)
		{
			// Null is rejected before anything changes. The file-name subscription moves from the
			// old instance to the new one, so only the current repository's renames raise
			// notifications. A full change with an undo update then runs before the optional undo
			// reset.
			if (value == null) {
				throw new ArgumentNullException ("value");
			} else {
				if (this.Repository != null) {
					this.Repository.FileNameChanged -= Repository_FileNameChanged;
				}
				this.Repository = value;
				this.Repository.FileNameChanged += Repository_FileNameChanged;
				OnRepositoryChanged (true, true, changeArgs, reason);
				if (resetUndoStack) {
					ResetUndoStack ();
				}
			}
		}

		private void Repository_FileNameChanged (object sender, EventArgs e)
		{
			// A rename only notifies listeners; it triggers no update and no undo entry.
			OnRepositoryChanged (false, false);
		}

		private void undoStack_UndoStateChanged (object sender, EventArgs e)
		{
			OnRedoUndoChanged ();
		}

		/// <summary>
		/// Deletes the stored entry
		/// </summary>
		/// <param name="entry">The entry to delete</param>
		bool DeleteEntry (RepositoryEntry entry)
		{
			// Returns false without removing anything when the parent's children do not contain
			// the entry, so DeleteNodes leaves its id out.
			if (entry.ParentFolder.Children.Contains (entry)) {
				entry.ParentFolder.RemoveChild (entry);
				return true;
			}
			return false;
		}
    }
}
