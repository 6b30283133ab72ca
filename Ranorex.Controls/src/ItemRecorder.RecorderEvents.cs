/*
 * Connects the recorder engine to the item-recorder control. Recorder callbacks, which may arrive
 * on other threads, are moved to the UI thread and turned into list updates, modal validation
 * dialogs, tracker configuration and message boxes. A replay is set up in a fixed order: any
 * running recorder or replay is stopped, the host is asked for a runner, and then, outside
 * standalone mode, for start options it may veto before the runner is started. The file also has
 * screenshot capture that temporarily hides the overlay and highlighter, export to an executable,
 * and a type editor that binds arguments to repository items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Humanizer;
using DialogResult = System.Windows.Forms.DialogResult;
using NLog;
using Ranorex.Controls.Dialogs;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Properties;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.WinApi;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	/// <summary>
	/// Recorder GUI.
	/// </summary>
	/// <since>2.0</since>
	public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
	{
		/// <summary>
		/// Since 5.0.3, RecordItem copy/paste has its own format, so we can easily prevent pasting into other listbox controls.
		/// </summary>
		internal static readonly string RecordItemClipboardType = RanorexEnvironment.FormatVersionName("Ranorex.Recorder.RecordItems", 4);
		private static readonly string NoRepoInfoLabelText = Properties.Resources.ItemRecorderNoRepositoryLoaded;
		private static readonly string NoItemsInfoLabelText = Properties.Resources.ItemRecorderNoItemsInfoText;
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Set by Keyboard_KeyUp_Filter and polled by TryFilterKeyUpEvent. It is static because
		/// both of those members are static.
		/// </summary>
		private static bool keyUpFiltered = false;

		/// <summary>
		/// Lets a UITypeEditor run outside a PropertyGrid. GetService returns this object only for
		/// IWindowsFormsEditorService, so editors can open modal dialogs through ShowDialog.
		/// Drop-down requests do nothing, and change notifications are accepted without any effect.
		/// </summary>
		class RecordItemArgsServiceProvider : IWindowsFormsEditorService, ITypeDescriptorContext, IServiceProvider
		{
			public RecordItemArgsServiceProvider(object instance, PropertyDescriptor propertyDescriptor)
			{
				Instance = instance;
				PropertyDescriptor = propertyDescriptor;
			}

			public IContainer Container { get { return null; } }

			public object Instance { get; set; }

			public PropertyDescriptor PropertyDescriptor { get; set; }

			public void CloseDropDown()
			{
			}

			public void DropDownControl(Control control)
			{
			}

			public DialogResult ShowDialog(Form dialog)
			{
				return dialog.ShowDialog();
			}

			public void OnComponentChanged()
			{
			}

			public bool OnComponentChanging()
			{
				return true;
			}

			public object GetService(Type serviceType)
			{
				// For every other service type the result is null.
				return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
			}
		}

		#region Recorder event handling
#pragma warning disable 618
		/// <summary>
		/// Shows the stop reason only when the recorder supplies one. The message box is owned by
		/// the open validation form if there is one, so it appears above that modal dialog;
		/// otherwise it is owned by this control. Control.Invoke is synchronous, so the calling
		/// thread waits until the box is dismissed.
		/// </summary>
		void recorder_RecordingStopping(object sender, RecordingStoppedEventArgs e)
#pragma warning restore 618
		{
			if (e.StopReason != null)
			{
				System.Windows.Forms.MethodInvoker d = () => MessageBox.Show(validationForm ?? (IWin32Window) this, e.StopReason.Message,
			                              "Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Information);

				if (InvokeRequired)
					Invoke(d);
				else
					d();
			}

		}


		/// <summary>
		/// Receives every recorded item, possibly on a non-UI thread. Mouse-up and key-up items are
		/// dropped by IsItemOfInterest. Once Stop has set stoppedByButton, nothing more is shown.
		/// Calls from other threads re-post themselves to the UI thread through TryBeginInvoke and
		/// return.
		/// </summary>
		void recorder_ItemRecorded(object sender, ItemRecordedEventArgs e)
		{
			if (!IsItemOfInterest(e)) return;


			if (stoppedByButton)
				return;

			if (InvokeRequired)
			{
				TryBeginInvoke(new EventHandler<ItemRecordedEventArgs>(recorder_ItemRecorded), sender, e);
				return;
			}

			// There are three ways to apply the item. With desktop recording disabled, the list is
			// updated at once. With a visible, non-minimized host, the update is handed to
			// recorderItemUpdateWorker. Otherwise only the dirty flag is set, and
			// HostWindowProvider_SizeChanged catches up after the window is restored.
			if (recorder.DesktopRecordingDisabled)
			{
				UpdateWithRecordedItem(e);
			}
			else if (HostWindowProvider.Visible && HostWindowProvider.WindowState != FormWindowState.Minimized)
			{
				recorderItemUpdateWorker.Do(new UpdateWithRecordedItemDelegate(UpdateWithRecordedItem), e);
			}
		    else
			{
				recordTableModelDirty = true;
			}

			// Element items that carry Info are passed to the tech-limitation dialog with their
			// live element, using this control's handle.
			var recordItem = e.Item as ElementRecordItem;
			if (recordItem?.Info != null)
				TechLimitDialog.Show(recordItem.Info.LiveReferenceElement, Handle);
		}

		/// <summary>
		/// Updates the repository and rebuilds the list from the record table, then clears the
		/// dirty flag. It scrolls to the recorded item when e is given and the item is found; a
		/// negative index means it is not in the table. It then selects the last row and syncs the
		/// repository editor. HostWindowProvider_SizeChanged calls it with null, so only the
		/// last-row selection applies there.
		/// </summary>
		void UpdateWithRecordedItem(ItemRecordedEventArgs e)
		{
			CurrentRecordTable.UpdateRepository();
			UpdateListFromRecordTable(false, false);
			recordTableModelDirty = false;

			if (e != null)
			{
				var index = recordTable.GetRecordItemIndex(e.Item);
				if (index >= 0)
					lvItems.EnsureVisible(index);
			}
			// select last element in list
			if (lvItems.Items.Count > 0)
			{
				int index = lvItems.Items.Count - 1;
				var item = lvItems.Items[index];

				lvItems.EnsureVisible(index);
				item.Selected = true;

				RepositoryEditor.UpdateContent();
				UpdateSelectedRepositoryItems();
			}
		}

		/// <summary>
		/// The recorder calls this when an element is picked for validation. It returns the
		/// validation items to add, or an empty list on cancel, a missing element or an error.
		/// Calls from other threads are marshaled through TryInvoke; if that returns false, an
		/// empty list is returned.
		/// </summary>
		IList<ValidationRecordItem> ValidationRequestCallback(ElementInfo info)
		{
			if(InvokeRequired) {
				object result;
				if (TryInvoke(out result, new ValidationRequestHandler(ValidationRequestCallback), info))
					return (IList<ValidationRecordItem>)result;
				return new List<ValidationRecordItem>();

			}

			try {
				// Stops the tracker so its highlighting does not react while the dialog is open.
				tracker.Stop();

				IList<ValidationRecordItem> retVal = new List<ValidationRecordItem>();
				if (info == null || info.Element == null) return retVal;

				// The form's control is created before ShowDialog so that its Handle exists and
				// can be added to the recorder's filtered windows, which keeps clicks in the
				// dialog out of the recording. The finally block restores the overlay and removes
				// the filter even if the dialog throws.
				using(validationForm = new RecorderValidationForm(CurrentRecordTable, info, recorder.CaptureImages, true, RecorderValidationForm.TargetMode.Host)) {
					validationForm.CreateControl();
					overlay.HideOverlay();
					recorder.AddFilteredWindows(new []{validationForm.Handle});
					try {
						// The tool window becomes the owner while it is visible, so the dialog
						// stays above it.
						if (validationForm.ShowDialog(ToolWindowVisible ? (IWin32Window) toolWindow : this) == DialogResult.OK) {
							retVal = validationForm.ResultRecordItems;
						}
					}
					finally {
						overlay.ShowOverlay();
						recorder.RemoveFilteredWindows(new []{validationForm.Handle});
					}
				}

				// Cleared so that recorder_RecordingStopped and the stop message box no longer
				// refer to the disposed form.
				validationForm = null;
				// Swallows the key-up that follows closing the dialog, then lets the recorder
				// continue.
				TryFilterKeyUpEvent();
				recorder.Continue();
				return retVal;
			}
			catch (Exception) {
				MessageBox.Show("Validation failed. The element might no longer be available.", "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				validationForm = null;
				recorder.Continue();
				return new List<ValidationRecordItem>();
			}
		}

		/// <summary>
		/// Off action of the validation switch in the tool window.
		/// </summary>
		void StopValidation()
		{
			recorder.Continue();
		}

		/// <summary>
		/// On action of the validation switch. It applies validation highlighting and puts the
		/// recorder into validate mode; for desktop recording the recorder then calls
		/// ValidationRequestCallback on the next click. With desktop recording disabled there is no
		/// local element to pick, so the validation form opens directly in remote mode. Its result
		/// items are added to the recorder, and normal mode is restored.
		/// </summary>
		void StartValidation()
		{
#pragma warning disable 612
			SetTrackerToValidationMode();
#pragma warning restore 612
			recorder.SetValidateMode();

			if (recorder.DesktopRecordingDisabled)
			{
				using(validationForm = new RecorderValidationForm(recorder.RecordTable, null, false,
					recorder.CaptureImages, RecorderValidationForm.TargetMode.Remote)) {
					if (validationForm.ShowDialog(ToolWindowVisible ? (IWin32Window) toolWindow : this) == DialogResult.OK)
					{
						// to make sure that we're able to re-record all validations to the same
						// location - where they are expected to be - which means in this current
						// repository node with that same parent - let's reset the item timestamps.
						recorder.ResetLastRecordedItemTime();

						foreach (var tmp in validationForm.ResultRecordItems)
							recorder.AddRecordItem(tmp);
					}
					validationForm = null;
				}

				// after leaving the validation form, the KeyUp (with key "Escape")
				// is able to leave the remote java app in a caption edit mode (or alike).
				// therefore we'll filter that KeyUp event once (see. TryFilterKeyUpEvent()).
				TryFilterKeyUpEvent();

				// recorder_RecordingStopped sets recorder to null, and it can run while the dialog
				// is open.
				if(recorder != null) {
					recorder.SetNormalMode();
				}
			}
		}

		/// <summary>
		/// Sets a distinct highlight color and a thick border. StopAfterClick ends tracking after
		/// one click, so a single element is chosen.
		/// </summary>
		void SetTrackerToValidationMode()
		{
			tracker.HighlighterColor = Color.FromArgb(140, 84, 137);
			tracker.HighlighterThinBorder = false;
			tracker.StopAfterClick = true;
			StartTracker();
		}

		/// <summary>
		/// Starts tracking from the desktop root and skips this application's own windows. Those
		/// are the tool window if it is visible, plus the parent form and its parent, or the host
		/// window when there is no parent form. The ignore list is rebuilt on every call. Nothing
		/// happens when desktop recording is disabled.
		/// </summary>
		void StartTracker()
		{
			if (recorder.DesktopRecordingDisabled) return;

			tracker.CurrentRoot = ElementEngine.Instance.RootElement;
			tracker.IgnoredForms.Clear();
			if (ToolWindowVisible)
			{
				tracker.IgnoredForms.Add(toolWindow);
			}
			if (ParentForm != null)
			{
				tracker.IgnoredForms.Add(ParentForm);
				if (ParentForm.ParentForm != null)
				{
					tracker.IgnoredForms.Add(ParentForm.ParentForm);
				}
			}
			else if (HostWindowProvider != null)
			{
				tracker.IgnoredForms.Add(HostWindowProvider);
			}

			tracker.Start();
		}

		/// <summary>
		/// Exceptions thrown by subscribers are logged as warnings and swallowed, so a failing
		/// handler cannot stop replay setup.
		/// </summary>
		void OnReplayRunnerRequested(ReplayRunnerRequestArgs args)
		{
			try
			{
				ReplayRunnerRequested?.Invoke(this, args);
			}
			catch (Exception ex)
			{
				logger.Warn(() => "Error while in ReplayRunnerRequested event handler: " + ex);
			}
		}

		/// <summary>
		/// Same guard as OnReplayRunnerRequested, applied to the start request.
		/// </summary>
		void OnReplayStartRequested(ReplayRequestEventArgs args)
		{
			try
			{
				ReplayStartRequested?.Invoke(this, args);
			}
			catch (Exception ex)
			{
				logger.Warn(() => "Error while in ReplayStartRequested event handler: " + ex);
			}
		}

		/// <summary>
		/// Turns the half-open range [startIndex, endIndex) into explicit indices. For example, 0
		/// and 3 give 0, 1 and 2. PlayAll passes 0 and the item count.
		/// </summary>
		void SetupAndRunReplay(int startIndex, int endIndex, bool ignoreLoop, ReportLevel? reportLevel = null)
		{
			var replayItems = new List<int>();
			for (int i = startIndex; i < endIndex; ++i)
			{
				replayItems.Add(i);
			}

			SetupAndRunReplay(replayItems, ignoreLoop, reportLevel);
		}

		/// <summary>
		/// SetupReplay runs first; it stops any activity and creates the runner. Outside standalone
		/// mode the host may then cancel the replay, in which case Stop aborts the runner just
		/// created, or set the platform, compiler and language. In standalone mode only the
		/// default, empty AdditionalSourceFiles list from the args is used.
		/// </summary>
		void SetupAndRunReplay(List<int> replayIndices, bool ignoreLoop, ReportLevel? reportLevel)
		{
			SetupReplay(reportLevel);
			ReplayRequestEventArgs args = new ReplayRequestEventArgs();
			if (HostMode != HostMode.StandAlone)
			{
				OnReplayStartRequested(args);
				if (args.Cancel)
				{
					Stop();
					return;
				}

				replay.Platform = args.Platform;
				replay.CompilerVersion = args.CompilerVersion;
				replay.Language = args.Language;
			}

			replay.Run(replayIndices, args.AdditionalSourceFiles, ignoreLoop);
		}

		/// <summary>
		/// Uses the runner supplied by the host, or a ReplayRunner over the current record table.
		/// The started and stopped handlers attached here are removed again in
		/// replay_ReplayStopped, which also sets replay back to null.
		/// </summary>
		void SetupReplay(ReportLevel? reportLevel)
		{
			Stop();

			ReplayRunnerRequestArgs args = new ReplayRunnerRequestArgs();
			OnReplayRunnerRequested(args);

			if (args.Runner != null)
			{
				replay = args.Runner;
			}
			else
			{
				replay = new ReplayRunner(CurrentRecordTable);
			}
			replay.ReportLevel = reportLevel;

			replay.ReplayStarted += replay_ReplayStarted;
			replay.ReplayStopped += replay_ReplayStopped;

			SetButtonState(runningOrRecording: true);

			OnStatusTextChanged("Starting replay...", RecorderStatus.Normal);
		}

		/// <summary>
		/// Marshals itself to the UI thread through TryInvoke, raises ReplayStarted, then brings
		/// the stop button to the front and enables it.
		/// </summary>
		void replay_ReplayStarted(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				TryInvoke(new EventHandler(replay_ReplayStarted), sender, e);
				return;
			}

			if (ReplayStarted != null)
				ReplayStarted(this, EventArgs.Empty);

			imageButtonStop.BringToFront();
			imageButtonStop.Enabled = true;
			OnStatusTextChanged("Replay running", RecorderStatus.Normal);
		}

		void ResetAndStopAll()
		{
			Stop();
			SetButtonState(runningOrRecording: false);
			CloseToolWindow();
		}

		#endregion Recorder event handling

		#region Toolwindow methods

		/// <summary>
		/// Closes and disposes the tool window only while it is visible; a hidden tool window is
		/// left as it is.
		/// </summary>
		void CloseToolWindow()
		{
			if (ToolWindowVisible)
			{
				toolWindow.Close();
				toolWindow.Dispose();
				toolWindow = null;
			}
		}

		bool ToolWindowVisible
		{
			get { return toolWindow != null && toolWindow.Visible; }
		}

		#endregion

		#region Screenshots

		/// <summary>
		/// The cursor overlay and the tracker highlighter are hidden first so they do not appear in
		/// the image, then restored only if they were active before. Highlighting counts as active
		/// when it is enabled in the configuration or the recorder is in validate mode. A failed
		/// capture is logged and returns null, with elementImage also null.
		/// </summary>
		private Bitmap CaptureHelperScreenshot(Element element, Point? point, Color hiliteBorderColor, out Bitmap elementImage)
		{
			var trackerHighlightingActive = Ranorex.Core.Configuration.Current.Recorder.EnableHighlight || recorder.RecMode == Core.Recorder.Recorder.RecordingMode.Validate;
			var validationOverlayVisible = CursorOverlay.Instance.Visible;

			if (validationOverlayVisible)
			{
				CursorOverlay.Instance.HideOverlay();
			}

			if (trackerHighlightingActive)
			{
				tracker.HideHighlighter();
			}

			elementImage = null;
			Bitmap result = null;
			try
			{
				result = Imaging.CaptureDesktopImagesWithSurroundingArea(element, point, hiliteBorderColor,
					ControlsUtil.RepoRefImageBorderColor, ControlsUtil.RepoRefImageAlpha, out elementImage);
			}
			catch (Exception ex)
			{
				string fp;
				logger.Warn(() => "Failed to capture desktop helper screeenshot: " + ExceptionHelper.PrettyExceptionToString(ex, out fp));
			}

			if (trackerHighlightingActive)
			{
				tracker.ShowHighlighter();
			}

			if (validationOverlayVisible)
			{
				CursorOverlay.Instance.ShowOverlay();
			}

			return result;
		}
		#endregion

		#region Export

		/// <summary>
		/// Refuses to export an invalid record table. The suggested file name reuses the
		/// recording's name, so "Login.rec" becomes "Login.exe". On failure, the runner's
		/// ErrorMessage is preferred over the exception text.
		/// </summary>
		private void exportAsExecutableToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!CurrentRecordTable.IsValid)
			{
				ShowCannotExportMessageBox();
				return;
			}

			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "Ranorex Executable Recording | *.exe";
			sfd.RestoreDirectory = true;
			if (CurrentRecordTable.FileName != null)
				sfd.FileName = Path.GetFileNameWithoutExtension(CurrentRecordTable.FileName) + ".exe";
			else
				sfd.FileName = "RanorexRecording.exe";
			if (sfd.ShowDialog(this) == DialogResult.OK)
			{
				var rr = new ReplayRunner(CurrentRecordTable);
				try
				{
					rr.CompileAndExportRecording(sfd.FileName);
				}
				catch (Exception ex)
				{
					string msg = rr.ErrorMessage;
					if (string.IsNullOrEmpty(msg)) msg = ex.GetExceptionFullMessage();
					MessageBox.Show(this, msg, "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		#endregion

		/// <summary>
		/// Does nothing when no repository editor is attached.
		/// </summary>
		private void UpdateRepositoryEditor()
		{
			if (repositoryEditor != null)
			{
				repositoryEditor.UpdateContent();
				repositoryEditor.RaiseRepositoryChanged(true, true);
			}
		}

		#region Param-Edit Events
		#region IgnoreRepositoryChangedContext

		/// <summary>
		/// Raises ignoreRepositoryChanged in the constructor and lowers it in Dispose, so it is
		/// meant to be used in a using block. Because it is a counter and not a flag, nested
		/// contexts only restore the count once the outermost one is disposed.
		/// </summary>
		private class IgnoreRepositoryChangedContext : IDisposable
		{
			private readonly ItemRecorder itemRecorder;

			public IgnoreRepositoryChangedContext(ItemRecorder itemRecorder)
			{
				this.itemRecorder = itemRecorder;
				this.itemRecorder.ignoreRepositoryChanged++;
			}

			public void Dispose()
			{
				itemRecorder.ignoreRepositoryChanged--;
			}
		}

		#endregion

		internal enum EditorAction
		{
			Nothing,
			UpdateEditors,
			CloseEditors
		}

		/// <summary>
		/// Used to expose a method that returns the current instance
		/// during execution of the item recorder.
		/// </summary>
		public delegate ItemRecorder GetActiveInstanceHandler();

		/// <summary>
		/// Asks the host (the IDE's recording view) for the item recorder of the active recording.
		/// </summary>
		public static event GetActiveInstanceHandler GetActiveInstance;

		#endregion

		private struct EditorControlInfo
		{
			public readonly Control Ctrl;
			public readonly ListViewItem.ListViewSubItem SubItem;

			public EditorControlInfo(Control ctrl, ListViewItem.ListViewSubItem subItem)
			{
				Ctrl = ctrl;
				SubItem = subItem;
			}
		}

        /// <summary>
        ///   Callback handler for invoking methods thread-safely.
        /// </summary>
        /// <param name="method"> Method delegate to invoke, maybe <c>null</c> </param>
        /// <param name="args"> Argument array for methods </param>
        private delegate object InvokeDelegate(Delegate method, params object[] args);

        #region Nested type: RecorderStatus

        /// <summary>
        /// Represents a flag to describe the current Recorder status.
        /// </summary>
	    public enum RecorderStatus
	    {
	        /// <summary>
	        /// The Recorder is running in its normal mode.
	        /// </summary>
	        Normal,
	        /// <summary>
	        /// The Recorder has performed its last operation successfully.
	        /// </summary>
	        Success,
	        /// <summary>
	        /// An error has occured.
	        /// </summary>
	        Error
	    }

	  #endregion


		/// <summary>
		/// Keeps a reference to the list it is given.
		/// </summary>
		public class RecordItemEventArgs : EventArgs
		{
			public readonly List<RecordItem> items;
			public RecordItemEventArgs(List<RecordItem> items)
			{
				this.items = items;
			}
		}

		/// <summary>
		/// The "itemindex" entry holds a list index, and "-1" means no item; int.Parse throws on
		/// any other non-numeric text. The saved selection is replaced before the list is rebuilt
		/// so the rebuild applies it. The view then scrolls to the item and the host window is
		/// brought to the foreground.
		/// </summary>
		private void SelectItemFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			if (metaInfo.ContainsKey("itemindex") &&
				metaInfo["itemindex"] != "-1")
			{
				int index = int.Parse(metaInfo["itemindex"]);
				lvItems.ClearSavedSelection(false);
				lvItems.AddToSavedSelection(index);
				UpdateListFromRecordTable(false);
				UpdateSelectedRepositoryItems();
				lvItems.EnsureVisible(index);
				UpdateEditControlLocations();
				Win32.BringToForeground(HostWindowProvider.Handle);
			}
		}

        private delegate void SriDelegate(int i);

        /// <summary>
        /// Used to update the list with a recorded item in the worker thread.
        /// </summary>
        /// <param name="e"> </param>
        private delegate void UpdateWithRecordedItemDelegate(ItemRecordedEventArgs e);
	}

    #region Nested type: RecorderRepositorySelectionEditor

    /// <summary>
    /// A UI type editor for linking an item/argument to a repo item.
    /// </summary>
    public class RecorderRepositorySelectionEditor : UITypeEditor
    {
        /// <summary>
        /// Set in GetPaintValueSupported and drawn in PaintValue, so it reflects the most recent
        /// support query.
        /// </summary>
        private Bitmap icon;

        /// <inheritdoc />
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Opens the repository item selector on the binding's repository, with the current
            // binding preselected; for arrays, the first element's binding is used. OK returns a
            // new RepositoryItemInfo. Every other outcome, including a missing editor service or
            // repository, returns the original value.
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof (IWindowsFormsEditorService));
            if (edSvc != null)
            {
                IBindToRepository tmpReplayNode = GetBinding(context);
                if (tmpReplayNode != null && tmpReplayNode.Repository != null)
                {
                    RepositoryItemSelectorForm rif = new RepositoryItemSelectorForm();
                    rif.Repository = tmpReplayNode.Repository;
                    rif.SelectedItem = tmpReplayNode.BindToRepository();
                    if (edSvc.ShowDialog(rif) == DialogResult.OK)
                    {
                        return new RepositoryItemInfo(rif.SelectedItem, false);
                    }
                }
            }
            return value;
        }

        /// <inheritdoc />
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Returns Modal when the instance is a binding, or an array in which every element is
            // a binding. A single non-binding element gives None. An empty array gives Modal,
            // because the loop never runs and array is non-null.
            IBindToRepository tmp = context.Instance as IBindToRepository;
            Array array = context.Instance as Array;
            if (array != null)
            {
                foreach (object o in array)
                {
                    tmp = o as IBindToRepository;
                    if (tmp == null)
                    {
                        return UITypeEditorEditStyle.None;
                    }
                }
            }

            if ((tmp != null) || (array != null))
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        /// <inheritdoc />
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Picks the error icon when the bound repository item is missing, and the bound item's
            // icon otherwise.
            if (this.GetEditStyle(context) != UITypeEditorEditStyle.None)
            {
                IBindToRepository binding = GetBinding(context);
                if (binding.IsRepoItemMissing)
                {
                    icon = Images.Recorder_StatusError16;
                }
                else
                {
                    icon = RepositoryEntry.GetIcon(binding.BindToRepository());
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public override void PaintValue(PaintValueEventArgs e)
        {
            // Draws a square as tall as the cell, shifted 4 pixels right and 1 pixel down.
            Rectangle iconRect = new Rectangle(e.Bounds.X + 4, e.Bounds.Y + 1, e.Bounds.Height, e.Bounds.Height);
            e.Graphics.DrawImage(icon, iconRect);
        }

        /// <summary>
        /// Returns the instance itself if it is a binding, otherwise the first element of an array
        /// instance, and otherwise null.
        /// </summary>
        private static IBindToRepository GetBinding(ITypeDescriptorContext context)
        {
            object instance = context.Instance;
            IBindToRepository tmp = instance as IBindToRepository;
            if (tmp == null && instance is Array)
            {
                tmp = ((Array)instance).GetValue(0) as IBindToRepository;
            }
            return tmp;
        }
    }

    #endregion

	#region Replay Event Handling

	/// <summary>
	/// Represents the event arguments used for a replay start request.
	/// </summary>
	/// <since>3.1</since>
	public class ReplayRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ReplayRequestEventArgs"/> class.
		/// </summary>
		public ReplayRequestEventArgs()
		{
			// These defaults apply whenever no subscriber changes them; SetupAndRunReplay copies
			// the platform, compiler and language only outside standalone mode.
			AdditionalSourceFiles = new List<string>();
			Cancel = false;
			Platform = ReplayRunnerBase.DefaultPlatform;
			CompilerVersion = ReplayRunnerBase.DefaultCompilerVersion;
			Language = CodeGenLanguage.CSharp;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to cancel the start of the replay.
		/// </summary>
		public bool Cancel { get; set; }
		/// <summary>
		/// Gets/sets additional source files to include into generated source code when building a
		/// recording for execution.
		/// </summary>
		public IList<string> AdditionalSourceFiles { get; set; }
		/// <summary>
		/// Gets/sets the platform used for the replay execution.
		/// </summary>
		public string Platform { get; set; }
		/// <summary>
		/// Gets/sets the compiler version used for the replay execution.
		/// </summary>
		public string CompilerVersion { get; set; }
		/// <summary>
		/// Gets/sets the language used for the replay execution.
		/// </summary>
		public CodeGenLanguage Language { get; set; }
	}

	#endregion

	#region ReplayRunner Event Handling

	/// <summary>
	/// Event args that are used when requesting a replay runner.
	/// </summary>
	public class ReplayRunnerRequestArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the replay runner.
		/// </summary>
		public IReplayRunner Runner { get; set; }
	}

    #endregion

}
