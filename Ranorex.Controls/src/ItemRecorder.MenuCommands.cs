/*
 * Handles the recorder control's menu, toolbar and context-menu commands. These start web, desktop
 * or mobile recording, play and stop, copy and paste record items through the clipboard, turn
 * actions into user code methods, undo and redo, toggle enabled and continue-on-fail, and insert
 * new actions. Most handlers read the selection from lvItems and act on the RecordItem kept in
 * each ListViewItem.Tag. They then refresh the list with UpdateListFromRecordTable or insert
 * through InsertItem and InsertItemAt. Pasted data is parsed from XML into items and an optional
 * variable store before insertion. Conversions to user code fill the code cache before they remove
 * items from the record table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ranorex.Controls.Repository;
using Ranorex.Controls.Utils;

using Ranorex.Core;
using Ranorex.Libs.Xml;
using Ranorex.Core.Data;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.IO;
using Application = System.Windows.Forms.Application;
using KeyboardSequenceRecordItem = Ranorex.Core.Recorder.KeyboardSequenceRecordItem;
using MouseButtons = System.Windows.Forms.MouseButtons;
using RecordItem = Ranorex.Core.Recorder.RecordItem;
using RecordItemHelpers = Ranorex.Core.Recorder.RecordItemHelpers;
using RecordTable = Ranorex.Core.Recorder.RecordTable;
using Ranorex.Controls.Models;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Remote;
using Duration = Ranorex.Duration;
using MessageBox = System.Windows.Forms.MessageBox;
using Ranorex.Controls.Infrastructure;
using Point = System.Drawing.Point;
using Action = System.Action;
using Ranorex.Common;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	/// <summary>
	/// Control representing the Ranorex Code Recorder
	/// </summary>
	public partial class ItemRecorder
	{
		/// <summary>
		/// Builds the mobile-app start action for the chosen app platform and carries the
		/// continue-on-fail choice into Optional. When already running on a mobile remote, the
		/// device name is left null and endpoint is never read, so endpoint may be null only in
		/// that case.
		/// </summary>
		private RunMobileAppRecordItem CreateRunMobileAppRecordItem(
			DialogState dialogState, bool enableContinueOnFail, Ranorex.Core.Remoting.IRemoteEndpoint endpoint, string url = null)
		{
			var devName = RemotePluginService.Instance.IsOnMobileRemote ? null : endpoint.RemoteInfo.DisplayName;

			var item = new RunMobileAppRecordItem(dialogState.ChoosenApp.PlatformName,
				// pass device name of service which will be used for recording
				devName,
				dialogState.ResetInitialState, RunMobileAppRecordItem.DefaultDuration, String.Empty, null, CurrentRecordTable, url)
			{
				Optional = enableContinueOnFail
			};

			return item;
		}

		private bool ConfigureWebRecording(
			DialogState dialogState)
		{
			var browserInfo = dialogState.ChoosenBrowser;
			var url = dialogState.ChoosenUrl;

			var browserDisplayName = browserInfo.DisplayName;
			var browserLaunchTag = browserInfo.LaunchTag;
			var clearCache = browserInfo.ClearCache;

			bool overrideFilters = false;

			// The action is built before the browser starts but is added to the table only after a
			// successful start, so a failed launch leaves the table unchanged.
			var item = new OpenWebsiteRecordItem(Duration.Zero, url, browserLaunchTag, string.Empty, overrideFilters, 
				browserInfo.IncognitoMode,
				browserInfo.ClearCache, browserInfo.ClearCodeCache, browserInfo.ClearServiceWorker, false, false, true,
				String.Empty,
				CurrentRecordTable);

			try
			{
				var browser = browserInfo.ToBrowser();
				// Choosing to clear the cache forces the existing browser to be killed, while a
				// KillExistingBrowser already set to true stays true.
				browser.KillExistingBrowser = clearCache || browser.KillExistingBrowser;
				// Operations the browser can't perform are reported in a warning box instead of
				// ending the launch.
				browser.OnOperationNotSupported = msg =>
				{
					MessageBox.Show(msg, "Action not supported", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				};
				browser.Start(url, String.Empty);
			}
			catch (Exception)
			{
				// Any exception from converting the browser info or starting it is reported as a
				// missing browser, and false tells the caller that recording was not set up.
				MessageBox.Show("The browser '" + browserDisplayName +
						 "' could not be started. Please verify that the browser is installed.", "Browser not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Web recording sets the same Windows recorder mode as desktop recording.
			CurrentRecordTable.RecordingMode = RecordTable.RecorderMode.Windows;
			CurrentRecordTable.RecordedItems.Add(item);

			return true;
		}

		/// <summary>
		/// Launches the chosen application and, only on success, sets Windows recording mode and
		/// appends a RunApplicationRecordItem. On failure it shows an error and returns false with
		/// the table untouched.
		/// </summary>
		private bool ConfigureDesktopRecording(
			DialogState dialogState)
		{
			var appPath = dialogState.ChoosenApplication.Path;
			var appArguments = dialogState.ChoosenApplication.Arguments;

			var item = new RunApplicationRecordItem(Duration.Zero, appPath, null,
				appArguments, false, String.Empty, CurrentRecordTable);

			// set working dir from application file name if the application file name is identical
			if (!String.IsNullOrEmpty(appPath) &&
				appPath.Equals(item.FileName, StringComparison.OrdinalIgnoreCase))
			{
				// Runs only when the item's FileName matches the entered path ignoring case;
				// otherwise WorkingDirectory keeps whatever the constructor gave it.
				item.SetWorkingDirFromFileName();
			}

			try
			{
				// Launches with the item's FileName and WorkingDirectory rather than the raw path,
				// so the process starts the same way the recorded action will replay it.
				Host.Local.RunApplication(item.FileName, appArguments, item.WorkingDirectory);
			}
			catch (Exception)
			{
				MessageBox.Show(
					@"The application with name '" + item.FileName + @"' could not be started. Please verify that the path you entered is correct.",
					"Application not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			CurrentRecordTable.RecordingMode = RecordTable.RecorderMode.Windows;
			CurrentRecordTable.RecordedItems.Add(item);

			return true;
		}

		private void imageButtonPlay_Click(object sender, EventArgs e)
		{
			// Acts only while the button is enabled. It records a telemetry event that includes
			// whether the debugger is used, then plays all items at the default report level.
			if (imageButtonPlay.Enabled)
			{
				Client.Track( RunTest.Event( RunTest.Type.ScriptTest, ideService.RunWithDebugger, RunTest.Trigger.ClickControl) );
				PlayAll();
			}
		}

		private void imageButtonStop_MouseClick(object sender, MouseEventArgs e)
		{
			// Only the left mouse button stops playback.
			if (e.Button == MouseButtons.Left)
				Stop();
		}

		/// <summary>
		/// Adds one play-menu entry per standard report level and stores the level in Tag. All
		/// entries share playWithReportLevelItem_Click, which reads the level back from Tag.
		/// </summary>
		private void FillPlayContextMenuWithReportLevels()
		{
			foreach (var reportLevel in ReportLevel.StandardValues)
			{
				var item = contextMenuStripPlay.Items.Add(reportLevel.ToString());
				item.Tag = reportLevel;
				item.Click += playWithReportLevelItem_Click;
			}
		}

		private void playWithReportLevelItem_Click(object sender, EventArgs e)
		{
			// Relies on the Tag set in FillPlayContextMenuWithReportLevels being a ReportLevel;
			// any other Tag makes the cast throw.
			var item = (ToolStripItem)sender;
			PlayAll((ReportLevel)item.Tag);
		}

		private void pictureBoxLogo_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) AboutBox.ShowModal(this);
		}

		[ExcludeFromCodeCoverage]
		private bool HasEditorControlFocus()
		{
			// Returns true when an editor control or one of its direct children has focus.
			// Controls nested deeper than one level are not checked.
			foreach (var ctrl in editorControls)
			{
				if (ctrl.Ctrl.Focused)
					return true;
				foreach (var ctrl2 in ctrl.Ctrl.Controls)
				{
					if (((Control)ctrl2).Focused)
						return true;
				}
			}
			return false;
		}

		private void InsertItemsFromClipboardData(IDataObject dataObject, int insertIndex)
		{
			// Missing or empty record-item data makes the paste a no-op. Otherwise items and any
			// variables are parsed, then inserted together at insertIndex.
			var itemData = dataObject.GetData(RecordItemClipboardType, false) as string;
			if (!String.IsNullOrEmpty(itemData))
			{
				// Get items and variables from clipboard
				VariableStore varStore;
				var items = GetItemsFromData(itemData, out varStore);

				foreach (UserCodeRecordItem userCodeItem in items.OfType<UserCodeRecordItem>())
				{
					userCodeItem.AutoGenMethod = true;
					userCodeItem.UpdateClassName(CurrentRecordTable);
				}

				var repoClipData = dataObject.GetData(typeof(RepoClipboardObject).FullName) as RepoClipboardObject;

				if (repoClipData != null)
				{
					// When the clipboard also carries repository data, it is marked as dropped and
					// preprocessed. Repository items are copied along only when preprocessing
					// reports a dual drag.
					repoClipData.IsDropped = true;

					bool isDualDrag;
					PreProcessDropForRepoClipboardObject(repoClipData, out isDualDrag);
					if (isDualDrag) CopyRepoItems(repoClipData, items);
				}
				foreach (var recordItem in items)
				{
					var displayName = default(string);
					var userCodeRecordItem = recordItem as UserCodeRecordItem;
					// displayName stays null for every item that isn't user code; for user code it
					// tells whether the method is external.
					if (userCodeRecordItem != null)
						displayName = "IsExternal: " + userCodeRecordItem.MethodInfo.IsExternalTestMethod;

					Client.Track(AddRecordItem.Event(AddRecordItem.Trigger.Paste
						, recordItem.GetType().Name
						, displayName));
				}
				// varStore is null when the clipboard XML had no variables section.
				InsertItemsAt(items, insertIndex, varStore);
			}
		}

		private void PasteSelectedItemsFromClipboard()
		{
			try
			{
				// A null data object means there is nothing to paste. Any exception from reading
				// or inserting is shown in an error box and not rethrown.
				var dataObject = ClipboardUtil.TryClipboardGetDataObject();
				if (dataObject != null)
				{
					InsertItemsFromClipboardData(dataObject);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Failed to paste selected items from clipboard. " + ExceptionHelper.GetExceptionFullMessage(ex),
					"Paste from Clipboard failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private List<RecordItem> GetItemsFromData(string itemData, out VariableStore varStore)
		{
			// Returns an empty list and a null store when the XML has no "items" child or that
			// child has no children. Variables are parsed only when items are present.
			List<RecordItem> items = new List<RecordItem>();
			varStore = null;

			// Get a list of records from the clipboard
			XmlDoc xdoc = XmlDoc.CreateFromString(itemData, false);
			if (xdoc.HasChild("items"))
			{
				XmlNode child = xdoc.Child("items");
				if (child.Children != null)
				{
					if (xdoc.HasChild("variables"))
					{
						// Parse variables from clipboardData (if any)
						bool success;
						// Variables are parsed against a temporary empty table named "temp", not
						// against CurrentRecordTable.
						var varTableDataProvider = new RecordTable("temp", new List<RecordItem>());
						varStore = new VariableStore(varTableDataProvider, 
							xdoc.Child("variables"), out success);
					}

					foreach (XmlNode node in child.Children)
					{
						// create record item instance from xml node
						RecordItem item = CurrentRecordTable.GetRecordItemFromXmlNode(node);
						// Each node is turned into an item by the current table, so pasted items
						// are created for CurrentRecordTable.
						items.Add(item);
					}
				}
			}
			return items;
		}

		private void CopySelectedItemsToClipboard(bool remove)
		{
			// Does nothing when no rows are selected.
			if (lvItems.SelectedItems.Count == 0) return;
			try
			{
				IList<RecordItem> recordItems;
				// The clipboard is written before anything is removed. If writing throws, the
				// catch runs and a cut leaves the selection in place.
				ClipboardUtil.TryClipboardSetDataObject(GetDataObjectForSelectedItems(out recordItems));
				if (remove)
				{
					RemoveRecorderItems(recordItems);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					"Failed to copy selected items to clipboard. " +
						ExceptionHelper.GetExceptionFullMessage(ex),
					"Copy to Clipboard Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void recordFromHereMenuItem_Click(object sender, EventArgs e)
		{
			// Resumes recording at the first selected index, so a row must be selected or
			// SelectedIndices[0] throws.
			recordingResumed = true;
			OnStartRecording(lvItems.SelectedIndices[0], false);
		}

		private void showPropertiesMenuItem_Click(object sender, EventArgs e)
		{
			// In standalone mode this switches to the properties tab. Checking the toggle button
			// then raises its CheckedChanged handler to show the panel; if the button is already
			// checked, no event fires.
			if (hostMode == HostMode.StandAlone && tabProps.TabPages.Contains(tabPageProperties))
			{
				tabProps.SelectedTab = tabPageProperties;
			}
			if (!showPropertiesToolButton.Checked)
				showPropertiesToolButton.Checked = true;
		}

		private void showPropertiesToolButton_CheckedChanged(object sender, EventArgs e)
		{
			var isChecked = showPropertiesToolButton.Checked;
			// The second panel follows the checked state, and the choice is saved to user settings
			// on every toggle.
			splitContainer.Panel2Collapsed = !isChecked;
			Configuration.Current.Recorder.ScreenshotPanelVisible = isChecked;
			Configuration.Current.TrySaveToUserSettings();
			if (!splitContainer.Panel2Collapsed)
			{
				if (tabProps.TabPages.Contains(tabPageProperties))
					tabProps.SelectedTab = tabPageProperties;
				// The detail grid is refreshed only when the panel is shown.
				UpdateDetailGridInternal();
			}
		}

		private void searchTimeoutMenuItem_Click(object sender, EventArgs e)
		{
			// Does nothing without a repository editor.
			if (repositoryEditor != null)
			{
				repositoryEditor.ShowPropertiesMenuItem.PerformClick();
				repositoryEditor.IsDetailGridVisible = true;
				// Lets pending window messages run so the newly shown grid is ready before the
				// "Search Timeout" entry is selected.
				Application.DoEvents();
				repositoryEditor.SelectedDetailGridEntry("Search Timeout");
			}
		}

		// handle enter key to focus list view
		private void replaySpeedToolTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				lvItems.Focus();
		}

		private void genCSharpMenuItem_Click(object sender, EventArgs e)
		{
			// Sets the language and saves the recording file, in that order, before the
			// generate-code dialog opens. The VB handler below follows the same sequence.
			SetCodeLanguage(CodeGenLanguage.CSharp);
			SaveRecordingFile(false, true, true);
			ShowGenerateCodeDialog(CodeGenLanguage.CSharp);
		}

		private void genVBMenuItem_Click(object sender, EventArgs e)
		{
			SetCodeLanguage(CodeGenLanguage.VBNet);
			SaveRecordingFile(false, true, true);
			ShowGenerateCodeDialog(CodeGenLanguage.VBNet);
		}

		private void genCodeToolSplitButton_DropDownOpening(object sender, EventArgs e)
		{
			// Refreshes the code-generation menu entries each time the drop-down opens.
			UpdateCodeGenMenuItems();
		}

		private void MainRecorderToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Returns focus to the recorder control after any toolbar click.
			base.Focus();
		}

		private void mergeToUserCodeMenuItem_Click(object sender, EventArgs e)
		{
			MergeToUserCodeMethod(false);
		}

		private void mergeToUserCodeWithReturnMenuItem_Click(object sender, EventArgs e)
		{
			MergeToUserCodeMethod(true);
		}

		/// <summary>
		/// Merges all selected actions into one new user code item named MergedUserCodeMethod. At
		/// least one row must be selected. If any selected action is disabled, the user is asked
		/// first, because merging enables it; answering No leaves the table unchanged.
		/// </summary>
		private void MergeToUserCodeMethod(bool withReturnVal)
		{
			// create new usercode record item
			UserCodeRecordItem newUserCodeItem = CreateNewUserCodeItem("MergedUserCodeMethod", withReturnVal);
			var selectedItems = lvItems.SelectedItems;
			// The insertion index is the first selected row, and rows above it are never removed,
			// so it stays valid. Example: rows 2, 3 and 5 selected; all three are removed and the
			// merged item is inserted at 2.
			int insertIndex = selectedItems[0].Index;

			bool hasDisabledItems = false;
			var items = new List<RecordItem>();
			foreach (ListViewItem selItem in selectedItems)
			{
				RecordItem item = (RecordItem)selItem.Tag;
				items.Add(item);
				if (!hasDisabledItems && !item.Enabled)
					hasDisabledItems = true;
			}

			if (!hasDisabledItems || MessageBox.Show(this, "Merging actions to user code will enable all disabled actions. Do you want to continue?", "Selection has disabled items", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// initialize code cache of all items to be merged 
				// this has to be done since RecordItems will be removed from the RecordTable and then
				// we will not be able to retrieve CompileUnitCode any longer
				RecordTable.InitCodeCache(items);

				// merge new internal items (deep close) into user code item
				MergeToUserCodeMenuItem(newUserCodeItem, items);

				// remove selected items in the record table
				foreach (RecordItem item in items)
					RemoveRecordItem(item, false);

				// insert new item at selected index
				InsertItemAt(newUserCodeItem, insertIndex, true);
				// The merged item becomes the current selection.
				currentlySelectedRecordItem = newUserCodeItem;
			}
		}

		private void convertToUserCodeMenuItem_Click(object sender, EventArgs e)
		{
			ConvertToUserCodeMethod(false);
		}

		private void convertToUserCodeWithReturnMenuItem_Click(object sender, EventArgs e)
		{
			ConvertToUserCodeMethod(true);
		}

		/// <summary>
		/// Turns each selected action into its own user code method, keeping its Enabled state and
		/// Comment. Method names that exist before any change are captured first, so the new names
		/// can be chosen to avoid them.
		/// </summary>
		private void ConvertToUserCodeMethod(bool withReturn)
		{
			// get existing method names before making modifications
			var methodNames = GetExistingNonExternalMethodNames();

			int count = 0;

			// Gather all recorditems
			// Needs to be done before modifying the items (see CreateMethodNameFromRecordItem below)
			var recordItems = new List<RecordItem>();
			foreach (ListViewItem lvItem in lvItems.SelectedItems)
			{
				var recordItem = lvItem.Tag as RecordItem;
				if (recordItem != null)
				{
					recordItems.Add(recordItem);
				}
			}
			// initialize code cache of all items to be converted 
			// this has to be done since RecordItems will be removed from the RecordTable and then
			// we will not be able to retrieve CompileUnitCode any longer
			RecordTable.InitCodeCache(recordItems);
			
			// Convert
			foreach (ListViewItem lvItem in lvItems.SelectedItems)
			{
				var recordItem = lvItem.Tag as RecordItem;
				// Rows whose Tag isn't a RecordItem were not gathered above and are skipped here.
				if (!recordItems.Contains(recordItem))
				{
					continue;
				}
				var methodName = CreateMethodNameFromRecordItem(recordItem);
				UserCodeRecordItem newUserCodeItem = CreateNewUserCodeItem(methodName, methodNames, withReturn);
				newUserCodeItem.Enabled = recordItem.Enabled;
				newUserCodeItem.AddInternalRecordItem(recordItem);
				// move comment to new item
				newUserCodeItem.Comment = recordItem.Comment;
				
				// True only for the last selected row. Example: with three rows selected, count is
				// 0, 1, then 2, which equals 3 - 1 on the third row, so only the final insertion
				// passes true.
				var lastItem = count++ == lvItems.SelectedItems.Count - 1;

				RemoveRecordItem(recordItem, false);
				// The new item is inserted at the row's current list index, taking the place of
				// the removed action.
				InsertItemAt(newUserCodeItem, lvItem.Index, lastItem);
				currentlySelectedRecordItem = newUserCodeItem;
			}
		}

		/// <summary>
		/// Builds a base method name from the action. Element actions use DisplayName, then the
		/// action for mouse and logging items, then "_" and the repository entry name when the item
		/// binds to one. Example: DisplayName "Button", action Click, entry "OK" gives
		/// "Button_Click_OK". Delay actions get a "Do" prefix. Any other item is prefixed with its
		/// owner's Name and "_".
		/// </summary>
		private string CreateMethodNameFromRecordItem(RecordItem recordItem)
		{
			string methodName = null;
			if (recordItem is ElementRecordItem)
			{
				string suffix = null;
				RepositoryEntry entry = ((ElementRecordItem)recordItem).BindToRepository(CurrentRepository);
				suffix = entry != null ? "_" + entry.Name.Trim() : string.Empty;
				if (recordItem is MouseRecordItem)
				{
					MouseRecordItem item = (MouseRecordItem)recordItem;
					methodName = item.DisplayName + "_" + item.Action.ToString() + suffix;
				}
				else if (recordItem is LoggingRecordItem)
				{
					LoggingRecordItem item = (LoggingRecordItem)recordItem;
					methodName = recordItem.DisplayName + "_" + item.Action.ToString() + suffix;
				}
				else
				{
					methodName = recordItem.DisplayName + suffix;
				}
			}
			else if (recordItem is ExplicitDelayRecordItem)
			{
				methodName = "Do" + recordItem.DisplayName;
			}
			else
			{
				methodName = recordItem.Owner.Name + "_" + recordItem.DisplayName;
			}
			return methodName;
		}

		private void toolStripButtonUndo_Click(object sender, EventArgs e)
		{
			// Runs only when there is something to undo and moves focus to the control first. The
			// restored table is set inside the stack's disable context, which the using block
			// disposes afterwards.
			if (undoStack.CanUndo)
			{
				Focus();

				using (undoStack.CreateDisableContext())
				{
					object redoState;
					// When the stack returns no redo state, a clone of the current table is passed
					// instead.
					var recordTable = undoStack.Undo(RestoreFromState, out redoState);

					// always include cached info to undo/redo only the modifications
					OnSetRecordTable(recordTable, true, new UndoRedoEventArgs(redoState ?? CurrentRecordTable.Clone()));
				}
			}
		}

		/// <summary>
		/// Callback for the undo stack that rebuilds a table from a saved memento, relative to the
		/// current table.
		/// </summary>
		private RecordTable RestoreFromState(RecordTable.Memento state)
		{
			return RecordTable.CreateFromMemento(state, CurrentRecordTable);
		}

		private void toolStripButtonRedo_Click(object sender, EventArgs e)
		{
			// Mirrors undo: it runs only when a redo is possible and falls back to a clone of the
			// current table when no undo state is returned.
			if (undoStack.CanRedo)
			{
				Focus();

				using (undoStack.CreateDisableContext())
				{
					object undoState;
					var recordTable = undoStack.Redo(RestoreFromState, out undoState);

					// always include cached info to undo/redo only the modifications
					OnSetRecordTable(recordTable, true, new UndoRedoEventArgs(undoState ?? CurrentRecordTable.Clone()));
				}
			}
		}

		private void toolStripMenuItemEditImage_Click(object sender, EventArgs e)
		{
			// open dialog for EDIT IMAGE
			OpenImageSelectionEditor(ImageSelectionEditorMode.EditImage, (contextMenu.Tag as ListViewItem).Tag as ElementRecordItem);
		}

		private void toolStripMenuItemEditLocation_Click(object sender, EventArgs e)
		{
			OpenImageSelectionEditor(ImageSelectionEditorMode.EditLocation, (contextMenu.Tag as ListViewItem).Tag as ElementRecordItem);
		}

		private void mergeSelectedItemsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Merging runs only when CanMergeKeyboardItems allows it for the current selection.
			if (!CanMergeKeyboardItems())
				return;
			MergeSelectedItems();
		}

		private void enableToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetEnabledForSelectedItems(true);
		}

		private void disableToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetEnabledForSelectedItems(false);
		}

		private void SetContinueOnFailForSelectedItems(bool enabled)
		{
			// Continue-on-fail is stored in the Optional property. Like
			// SetEnabledForSelectedItems, this does nothing with no selection or a read-only
			// table, and it refreshes the list after changing the items.
			if (lvItems.SelectedItems.Count <= 0) return;
			if (IsReadOnly) return;

			foreach (ListViewItem item in lvItems.SelectedItems)
				((RecordItem)item.Tag).Optional = enabled;

			UpdateListFromRecordTable(true);
		}

		private void SetEnabledForSelectedItems(bool enabled)
		{
			if (lvItems.SelectedItems.Count <= 0) return;
			if (IsReadOnly) return;

			foreach (ListViewItem item in lvItems.SelectedItems)
				((RecordItem)item.Tag).Enabled = enabled;

			UpdateListFromRecordTable(true);
		}

		private void toolStripMenuItemMakeVariable_Click(object sender, EventArgs e)
		{
			// Binds the selected element action to the repository and opens that entry for editing
			// in the spy. Nothing happens for non-element actions or actions without a matching
			// entry.
			var recordItem = this.CurrentlySelectedRecordItem as ElementRecordItem;

			if (recordItem != null)
			{
				var repoEntry = recordItem.BindToRepository(this.RepositoryEditor.Repository);

				if (repoEntry != null)
				{
					// switch repository tab, focus info tab etc.
					this.RepositoryEditor.BeginEditInSpy(repoEntry);
				}
			}
		}

		private void toolStripMenuHighlightRepositoryElement_Click(object sender, EventArgs e)
		{
			var recordItem = this.CurrentlySelectedRecordItem as ElementRecordItem;

			if (recordItem == null)
				return;

			var repoEntry = recordItem.BindToRepository(this.RepositoryEditor.Repository , false);

			if (repoEntry == null)
				return;

			// Runs only when the selected element action binds to an entry. The highlight is done
			// on the editor's selected element, not on repoEntry itself.
			this.RepositoryEditor.HighlightSelectedElement();
		}

		private void toolStripMenuItemEnableContinue_Click(object sender, EventArgs e)
		{
			SetContinueOnFailForSelectedItems(true);
		}

		private void toolStripMenuItemDisableContinue_Click(object sender, EventArgs e)
		{
			SetContinueOnFailForSelectedItems(false);
		}

		private void toolStripMenuItemAddMouseItem_Click(object sender, EventArgs e)
		{
			// Inserts a default left click at the element's center with no target, timed from the
			// recorder configuration.
			InsertItem(new MouseRecordItem(Configuration.Current.Recorder.MouseActionTime, MouseButtons.Left, Configuration.Current.Recorder.MouseMoveTime, new Point(), Ranorex.Location.Center, null, MouseAction.Click, string.Empty, CurrentRecordTable, null, System.Drawing.Rectangle.Empty), true);
		}

		private void toolStripMenuItemAddMouseWheelItem_Click(object sender, EventArgs e)
		{
			// Inserts one vertical wheel step of the system scroll delta, timed like a mouse
			// action.
			InsertItem(new MouseWheelRecordItem(Configuration.Current.Recorder.MouseActionTime, SystemInformation.MouseWheelScrollDelta, Orientation.Vertical, string.Empty, CurrentRecordTable), true);
		}

		private void toolStripMenuItemAddValItem_Click(object sender, EventArgs e)
		{
			// Placeholder validation that checks attribute "Text" equals "yourtext", with no
			// target yet.
			InsertItem(new ValidationRecordItem(Duration.Zero, null, ValidationAction.AttributeEqual, "Text", "yourtext", CurrentRecordTable), true);
		}

		private void toolStripMenuItemAddKeyShortcutItem_Click(object sender, EventArgs e)
		{
			// Inserts a single press of X with SetModifiers turned on, timed from the keyboard
			// action setting.
			var item = new KeyboardRecordItem(Configuration.Current.Recorder.KeyActionTime, Keys.X, KeyAction.Single, 0, CurrentRecordTable, null)
			{
				SetModifiers = true
			};
			InsertItem(item, true);
		}

		private void toolStripMenuItemAddKeySeqItem_Click(object sender, EventArgs e)
		{
			InsertItem(new KeyboardSequenceRecordItem(Configuration.Current.Recorder.KeyActionTime, string.Empty, string.Empty, CurrentRecordTable, null), true);
		}

		private void toolStripMenuItemAddDelayItem_Click(object sender, EventArgs e)
		{
			// The new delay uses the mouse action time as its duration.
			InsertItem(new ExplicitDelayRecordItem(Configuration.Current.Recorder.MouseActionTime, String.Empty, CurrentRecordTable), true);
		}

		private void toolStripMenuItemAddUsercodeItem_Click(object sender, EventArgs e)
		{
			InsertNewUserCodeMethodItem(sender, false);
		}

		private void toolStripMenuItemAddUsercodeItemWithReturn_Click(object sender, EventArgs e)
		{
			InsertNewUserCodeMethodItem(sender, true);
		}

		private void InsertNewUserCodeMethodItem(object sender, bool withReturnVal)
		{
			// When the menu item's Tag wraps a known method, that method is inserted with
			// IsSelectedFromLibrary cleared, and withReturnVal is not used. Otherwise a blank
			// method is created, with or without a return value.
			var menuItem = (ToolStripMenuItem)sender;

			UserCodeMethodInfo.StandardValueWrapper svWrapper;
			if (menuItem.Tag is UserCodeMethodInfo.StandardValueWrapper)
			{
				svWrapper = (UserCodeMethodInfo.StandardValueWrapper)menuItem.Tag;
				svWrapper.WrappedInfo.IsSelectedFromLibrary = false;
				InsertNewUserCodeItem(svWrapper.WrappedInfo);
			}
			else
			{
				UserCodeRecordItem newUserCodeItem = CreateNewUserCodeItem(null, withReturnVal);
				InsertItem(newUserCodeItem, true);
			}
		}

		private void toolStripMenuItemDropUserCodeAdapter_Click(object sender, EventArgs e)
		{
			// This handler and the three that follow add a user code item whose argument type is
			// Adapter or RepoItemInfo, with or without a return value.
			AddNewUserCodeItemOfArgType<Adapter>(false);
		}

		private void toolStripMenuItemDropUserCodeWithReturnAdapter_Click(object sender, EventArgs e)
		{
			AddNewUserCodeItemOfArgType<Adapter>(true);
		}

		private void toolStripMenuItemDropUserCodeRepoItemInfo_Click(object sender, EventArgs e)
		{
			AddNewUserCodeItemOfArgType<RepoItemInfo>(false);
		}

		private void toolStripMenuItemDropUserCodeWithReturnRepoItemInfo_Click(object sender, EventArgs e)
		{
			AddNewUserCodeItemOfArgType<RepoItemInfo>(true);
		}

		private void toolStripMenuItemDropUserCodeRepoMethod_Click(object sender, EventArgs e)
		{
			CreateNewUserCodeMethodFromRepo(sender, false);
		}

		/// <summary>
		/// Handles a repository element dropped onto a user code method entry. The method comes
		/// from the parent menu item's Tag, and the target arguments come from this item's Tag. One
		/// user code item is created per dropped element, and each argument whose name and value
		/// type match a target is set to that element. Afterward, focus returns to the default
		/// editor when one exists.
		/// </summary>
		private void CreateNewUserCodeMethodFromRepo(object sender, bool withReturnVal)
		{
			var menuItem = (ToolStripMenuItem)sender;

			UserCodeMethodInfo methodInfo = ((UserCodeMethodInfo.StandardValueWrapper)menuItem.OwnerItem.Tag).WrappedInfo;

			IList<UserCodeMethodInfo.TypedArgument> targetArguments = (IList<UserCodeMethodInfo.TypedArgument>)menuItem.Tag;

			if (getDropElementInfos().Count > 0)
			{
				List<ElementInfo> eis = getDropElementInfos();
				// Elements are inserted one by one at the same dropTargetIndex, so reversing first
				// keeps their original order. Example: A, B, C reversed is C, B, A; C is inserted
				// at i, then B pushes it down, then A, giving A, B, C.
				eis.Reverse();
				foreach (ElementInfo elementInfo in eis)
				{
					HashSet<UserCodeMethodInfo.TypedArgument> targetArgHashSet = new HashSet<UserCodeMethodInfo.TypedArgument>(targetArguments);
					// The trigger is set before the item is created and is then used for the
					// telemetry event below.
					recentTelemetryAddRecordItemTrigger = AddRecordItem.Trigger.DropRepoUserCodeMethod;
					UserCodeRecordItem newUserCodeItem = CreateNewUserCodeItem(null, withReturnVal);
					newUserCodeItem.MethodInfo = methodInfo;
					foreach (Argument arg in ((IArguments)newUserCodeItem).Arguments)
					{
						// Matching builds a TypedArgument from each argument's name and value type
						// and looks it up in the target set.
						if (targetArgHashSet.Contains(new UserCodeMethodInfo.TypedArgument(arg.Name, arg.ValueType)))
							SetArgDropElementInfo(elementInfo, arg);
					}
					var displayName = "IsExternal: " + newUserCodeItem.MethodInfo.IsExternalTestMethod;
					// send telemetry
					Client.Track(AddRecordItem.Event(recentTelemetryAddRecordItemTrigger, newUserCodeItem.GetType().Name, displayName));
					// insert new usercode item at selected index
					InsertItemAt(newUserCodeItem, dropTargetIndex, false);
					UpdateListFromRecordTable(true);
				}
			}
			if (currentDefaultEditor != null)
				currentDefaultEditor.Focus();
		}
	}
}
