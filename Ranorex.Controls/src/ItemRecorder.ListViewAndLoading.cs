using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Repository;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Libs;
using Ranorex.Plugin.RawText;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	/// <summary>
	/// ItemRecorder.
	/// </summary>
	public partial class ItemRecorder : UserControl, IEntriesSelectable, Ranorex.Core.IReadOnlyCapable, Ranorex.Controls.Infrastructure.IHasPropertyContent
	{
		#region ListView Event Handler

		/// <summary>
		/// Handles the DragOver event of the lvItem control.
		/// </summary>
		private void lvItems_DragOver(object sender, DragEventArgs e)
		{
			if (IsReadOnly)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var p = lvItems.PointToClient(new System.Drawing.Point(e.X, e.Y));
			var destinationItem = lvItems.GetItemAt(p.X, p.Y);

			var allowLine = true;
			if (e.Data.GetDataPresent(typeof(RepoClipboardObject).FullName) && !e.Data.GetDataPresent(RecordItemClipboardType))
			{
				RepoClipboardObject repoClipboardObject = (RepoClipboardObject)e.Data.GetData(typeof(RepoClipboardObject).FullName);

				bool itemSelected = repoClipboardObject.SelectedDragEntryIdList.Count >= 1;
				bool singleItemSelected = repoClipboardObject.SelectedDragEntryIdList.Count == 1;

				e.Effect = itemSelected ? DragDropEffects.Move : DragDropEffects.None;

				if (destinationItem != null)
				{
					ListViewItem.ListViewSubItem subItem = destinationItem.GetSubItemAt(p.X, p.Y);

					if (subItem != null && subItem.Tag != null)
					{
						string subTag = subItem.Tag.ToString();
						if (subTag == "repoitemname")
						{
							e.Effect = singleItemSelected ? DragDropEffects.Link : DragDropEffects.None;
						}
						else if (destinationItem.Tag is IArguments && (subTag == "methodname" || subTag == "actionname" || subTag.StartsWith("iargs")))	// Drag n Drop on argument values only if action arguments are shown
						{
							foreach (Argument arg in ((IArguments)destinationItem.Tag).Arguments)
							{
								if (arg.IsValueTypeOfRepoEntry)
								{
									e.Effect = singleItemSelected ? DragDropEffects.Link : DragDropEffects.None;
									break;
								}
							}
						}
					}
				}
				else
				{
					// if we are in rows that have no entry we can drop it but do not link it to an entry
					if (lvItems.ClientRectangle.Contains(p) && itemSelected)
					{
						e.Effect = DragDropEffects.Move;
					}
				}

				allowLine = e.Effect == DragDropEffects.Move;
			}

			lvItems.DragLineVisible = allowLine && lvItems.Items.Count > 0;
		}

		private Ranorex.Core.Repository.RepositoryEntry GetRepoEntryFromClipboardObject(System.Guid itemId, RepoClipboardObject clipboardObject, out bool inCurrentRepository)
		{
			inCurrentRepository = true;
			Ranorex.Core.Repository.RepositoryEntry entry = CurrentRepository[itemId];
			if (entry == null)
			{
				inCurrentRepository = false;
				entry = clipboardObject.Repository[clipboardObject.CopiedEntryIdMap[itemId]];
			}

			return entry;
		}

		/// <summary>
		/// Handles the KeyDown event of the lvItems control.
		/// </summary>
		private void lvItems_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				if (!IsReadOnly)
				{
					RemoveSelectedItems();
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				EndEditItem(false);
			}
		}

		/// <summary>
		/// Updates the designer whenever the item selection changed.
		/// </summary>
		private void lvItems_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSelectionChanged();
			if (SelectedEntriesChanged != null)
			{
				SelectedEntriesChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Updates the UI components after the selection changed in the recording list
		/// </summary>
		private void UpdateSelectionChanged()
		{
			if (lvItems == null || recordTable == null || Disposing)
				return;

			//update record item toolbar buttons
			moveItemDownToolButton.Enabled = IsMoveDownAllowed;
			moveItemUpToolButton.Enabled = IsMoveUpAllowed;
			deleteItemToolButton.Enabled = !IsReadOnly && lvItems.SelectedItems.Count > 0;
			bool hasSelection = lvItems.SelectedItems.Count != 0;
			toolStripButtonCopy.Enabled = hasSelection;
			toolStripButtonCut.Enabled = !IsReadOnly & hasSelection;

			//layout the selected row info text at the bottom
			LayoutInfoLabel();

			//update selection in repository
			if (lvItems.SelectedItems.Count > 0
				&& repositoryEditor != null && CurrentRepository != null && lvItems.Focused)
			{
				UpdateSelectedRepositoryItems();
			}

			// show image of selected record item
			ElementRecordItem selectedRecordItem =
				(lvItems.SelectedItems.Count == 1) ? lvItems.SelectedItems[0].Tag as ElementRecordItem : null;
			if (selectedRecordItem != null)
			{
				helperScreenshotNavigator.DeleteImageEnabled = !IsReadOnly;
				helperScreenshotNavigator.Image = selectedRecordItem.HelperScreenshot?.Image; // this accesses the repo entry image (might be slow!)
				helperScreenshotNavigator.ImageName = selectedRecordItem.DisplayName;
			}
			else
			{
				helperScreenshotNavigator.Image = null;
			}

			//handle value editors
			bool singleEditableRow = !IsReadOnly && lvItems.SelectedItems.Count == 1;
			if (singleEditableRow)
				ShowListViewItemEditors(lvItems.SelectedItems[0]);
			else
				HideListViewItemEditors();

			//update enable/disable shortcuts
			UpdateEnableDisableShortcuts();

			//update details views
			UpdateDetailGridInternal();

			lvItems.UpdateColumnHeaders();

			var selectedItems = GetSelectedItems();
			SetImageBoxText(selectedItems);
			OnSelectedItemsChanged(selectedItems);

			toolStripButtonPaste.Enabled = !IsReadOnly;
		}

		/// <summary>
		/// Selects all repository items that are used by the current selected record items.
		/// An action can have a multiple linked repo lists.
		/// </summary>
		private void UpdateSelectedRepositoryItems()
		{
			repositoryEditor.SelectRepositoryItem(null, false);
			foreach (ListViewItem it in lvItems.SelectedItems)
			{
				var repoItems = new HashSet<Core.Repository.RepositoryEntry>();
				string screenshotName = null;
				if (it.Tag is ElementRecordItem selectedRecordItem)
				{
					var entry = selectedRecordItem.Info;
					if (entry != null)
					{
						var repo_item = CurrentRepository[entry.Id];

						if (repo_item != null)
						{
							repoItems.Add(repo_item);
							screenshotName = selectedRecordItem.ImageBasedLocation.ScreenshotName;
						}
					}
				}
				else if (it.Tag is IArguments)
				{
					((IArguments)it.Tag).Arguments.Where(arg => arg != null)
						.ForAll(arg =>
						{
							var entry = arg.Info;
							if (entry != null)
							{
								var repo_item = CurrentRepository[entry.Id];

								if (repo_item != null)
								{
									repoItems.Add(repo_item);
								}
							}
						});
				}

				// leave for statement afterwards, otherweise only last element is selected
				repoItems.ForAll(
					repoItem => repositoryEditor.SelectRepositoryItem(repoItem, screenshotName, appendSelection: true));
			}
		}

		/// <summary>
		/// Resets and clears the validation events, because the ListView was scrolled.
		/// </summary>
		private void lvItems_ListScrolled(object sender, EventArgs e)
		{
			// reset validation
			ResetValidation();
			ClearValidation();
			UpdateEditControlLocations();
		}

		/// <summary>
		/// Updates the editor control locations.
		/// </summary>
		private void UpdateEditControlLocations()
		{
			if (GetSelectedItem() != null)
			{
				lvItems.SuspendLayout();
				foreach (EditorControlInfo info in editorControls)
				{
					try
					{
						info.Ctrl.Visible = info.SubItem.Bounds.Top > 10 && info.SubItem.Bounds.Top < lvItems.Height;
						Rectangle r = info.SubItem.Bounds;
						if (info.Ctrl is LabelExt || info.Ctrl is NonclickableLabel)
						{
							r.Inflate(0, -1);
							r.X += 1;
						}
						if (info.Ctrl is ComboBox || info.Ctrl is TextBox)
						{
							r.X += 1;
							r.Width--;
						}

						info.Ctrl.Bounds = r;
					}
					catch
					{
					}
				}
				lvItems.ResumeLayout();
			}
		}

		/// <summary>
		/// Handles mouse up event.
		/// </summary>
		private void lvItems_MouseUp(object sender, MouseEventArgs e)
		{
			// drag n drop in progress
			if (getDropElementInfos().Count > 0)
				return;

			var it = lvItems.GetItemAt(e.X, e.Y);
			if (it != null)
			{
				currentlySelectedRecordItem = it.Tag as RecordItem;
			}
			else
			{
				currentlySelectedRecordItem = null;
				UpdateSelectionChanged();
			}

			// we only care about left clicks
			if (e.Button != MouseButtons.Left)
				return;

			// if this is the second click on the already selected record item, forget the last clicked item
			if (it != null && lvItems.SelectedItems.Count > 0 && lvItems.SelectedItems[0] == it && lastClickedItem == it)
			{
				lastClickedItem = null;
			}
			else
			{
				lastClickedItem = it;
			}
		}

		/// <summary>
		/// Handles DoubleClick event on the lvItems listview.
		/// </summary>
		private void lvItems_DoubleClick(object sender, EventArgs e)
		{
			if (CurrentlySelectedRecordItem is UserCodeRecordItem)
			{
				OnViewCode();
			}
		}

		/// <summary>
		/// Called whe the viewing the currently selected code item is requested by a user interaction.
		/// </summary>
		private void OnViewCode()
		{
			// if a code handler is registered, trigger view event
			EventHandler handler = ViewCode;
			if (handler != null)
			{
				if (IsCurrentlySelectedRecordItemValid || ((hostMode == HostMode.StandAlone) && this.CurrentRecordTable.IsValid))
					handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the current item validation because the ListView was scrolled.
		/// </summary>
		private void ResetValidation()
		{
			validateTimer.Stop();
			validateTimer.Start();
		}

		/// <summary>
		/// Returns the item that is currently under the mouse. Null if none.
		/// </summary>
		/// <returns></returns>
		private ListViewItem GetItemUnderMouse()
		{
			var pos = lvItems.PointToClient(Mouse.Position);
			return lvItems.GetItemAt(pos.X, pos.Y);
		}

		/// <summary>
		/// Returns the <see cref="ListViewItem"/> for a corresponding record item in the <see cref="ListView"/>.
		/// Returns <b>null</b> if item could not be found.
		/// </summary>
		/// <param name="recordItem"></param>
		/// <returns></returns>
		private ListViewItem GetItemFromRecordItem(RecordItem recordItem)
		{
			foreach (ListViewItem listItem in lvItems.Items)
			{
				if (listItem.Tag is RecordItem && listItem.Tag == recordItem)
				{
					return listItem;
				}
			}
			return null;
		}
		#endregion

		#region Move Items Up/Down

		private void MoveSelectedItemsUp()
		{
			if (!IsMoveUpAllowed)
				return;
			var selectedItems = GetSelectedItemsCopy(false);
			MoveItems(selectedItems, -1);
		}

		private void MoveSelectedItemsDown()
		{
			if (!IsMoveDownAllowed)
				return;
			var selectedItems = GetSelectedItemsCopy(true);
			MoveItems(selectedItems, 1);
		}

		/// <summary>
		/// Swaps the selected items list-view items and record items by an offset.
		/// This is the implementation for moving (swapping) items one step up or down.
		/// </summary>
		/// <param name="selectedItems">The selected items.</param>
		/// <param name="moveOffset">The move offset.</param>
		private void MoveItems(List<ListViewItem> selectedItems, int moveOffset)
		{
			//First delete all selected positions because we can not select two items at same time
			lvItems.ClearSavedSelection(false);
			foreach (ListViewItem item in selectedItems)
			{
				ListViewItem itemToSwapWith = lvItems.Items[item.Index + moveOffset];
				lvItems.AddToSavedSelection(item.Index + moveOffset);
				MoveRecordItem(item, itemToSwapWith);
			}

			// refresh view
			UpdateListFromRecordTable(true);
		}
		/// <summary>
		/// Gets a copy of the selected items. If reverseList ist true, the items are added to the beginning of the new list.
		/// </summary>
		/// <param name="reverseList">if set to <c>true</c> [reverse list].</param>
		/// <returns></returns>
		private List<ListViewItem> GetSelectedItemsCopy(bool reverseList)
		{
			List<ListViewItem> newList = new List<ListViewItem>();
			if (reverseList)
			{
				foreach (ListViewItem item in lvItems.SelectedItems)
				{
					newList.Insert(0, item);
				}
			}
			else
			{
				foreach (ListViewItem item in lvItems.SelectedItems)
				{
					newList.Add(item);
				}
			}
			return newList;
		}
		#endregion

		#region Selection Changed

		/// <summary>
		/// Called when the selected items changed.
		/// </summary>
		private void OnSelectedItemsChanged(List<RecordItem> items)
		{
			if (this.SelectedItemsChanged != null)
			{
				SelectedItemsChanged(this, new RecordItemEventArgs(items));
			}
		}
		#endregion

		#region Cut/Copy/Paste Menu Items Click Event Handler
		/// <summary>
		/// Handles the Click event of the toolStripMenuItemCopy control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripMenuItemCopy_Click(System.Object sender, System.EventArgs e)
		{
			CopySelectedItemsToClipboard(false);
		}

		/// <summary>
		/// Handles the Click event of the toolStripMenuItemCut control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripMenuItemCut_Click(System.Object sender, System.EventArgs e)
		{
			CopySelectedItemsToClipboard(true);
		}

		/// <summary>
		/// Handles the Click event of the toolStripMenuItemPaste control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripMenuItemPaste_Click(object sender, EventArgs e)
		{
			PasteSelectedItemsFromClipboard();
		}

		/// <summary>
		/// Handles the Click event of the toolStripButtonCut control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripButtonCut_Click(object sender, EventArgs e)
		{
			CopySelectedItemsToClipboard(true);
		}

		/// <summary>
		/// Handles the Click event of the toolStripButtonCopy control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripButtonCopy_Click(object sender, EventArgs e)
		{
			CopySelectedItemsToClipboard(false);
		}

		/// <summary>
		/// Handles the Click event of the toolStripButtonPaste control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripButtonPaste_Click(object sender, EventArgs e)
		{
			PasteSelectedItemsFromClipboard();
		}

		#endregion

		#region Remove And Merge Items Event Handler
		/// <summary>
		/// Handles the Click event of the toolStripMenuItemDelete control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripMenuItemDelete_Click(System.Object sender, System.EventArgs e)
		{
			RemoveSelectedItems();
		}

		/// <summary>
		/// Removes the selected items.
		/// </summary>
		private void RemoveSelectedItems()
		{
			RemoveSelectedItems(true);
		}

		/// <summary>
		/// Removes the selected items.
		/// </summary>
		private void RemoveSelectedItems(bool update)
		{
			int indexToSelectAfterDelete = FirstAvailableNotSelectedIndex();
			// First delete all selected items
			foreach (ListViewItem listItem in lvItems.SelectedItems)
			{
				RemoveRecordItem(listItem.Tag as RecordItem, false);
			}

			lvItems.ClearSavedSelection(false);
			if (indexToSelectAfterDelete >= 0)
			{
				lvItems.AddToSavedSelection(Math.Min(indexToSelectAfterDelete, CurrentRecordedItems.Count - 1));
			}

			if (update)
			{
				this.UpdateListFromRecordTable(true);
			}

			this.UpdateSelectionChanged();
		}

		/// <summary>
		/// This method returns the first not selected item in a positive direction from current selection (e.g. for cut or merge).
		/// </summary>
		/// <returns></returns>
		private int FirstAvailableNotSelectedIndex()
		{
			if (lvItems.SelectedIndices.Count < 1)
				return -1;

			int firstIndex = lvItems.SelectedIndices[0];
			if (firstIndex < CurrentRecordedItems.Count)
			{
				return firstIndex;
			}
			return -1;
		}

		/// <summary>
		/// Merges the selected items.
		/// </summary>
		private void MergeSelectedItems()
		{
			Duration duration = Duration.Zero;
			string keySequence = string.Empty;
			string comment = string.Empty;
			string lineBreak = "\r\n";
			var keyEvents = new List<KeyValuePair<Ranorex.KeyEventArgs, bool>>();
			ElementInfo entry = null;
			foreach (ListViewItem listItem in lvItems.SelectedItems)
			{
				ElementRecordItem item = (ElementRecordItem)listItem.Tag;
				var keyboardAction = item as KeyboardRecordItem;
				var keyboardSequenceAction = item as KeyboardSequenceRecordItem;
				if (keyboardSequenceAction != null)
				{
					keySequence += ProcessKeyEventMerge(keyEvents);
					keySequence += keyboardSequenceAction.KeySequence;
				}
				else if (keyboardAction != null)
				{
					keyEvents.AddRange(keyboardAction.ToKeyEvents());
				}
				else
				{
					object tmp = listItem.Tag;
					logger.Warn(() => $"Cannot merge record item with tag {tmp}");
					continue;
				}

				if (entry == null)
				{
					entry = item.Info;
				}
				duration += item.Duration;

				if (!string.IsNullOrEmpty(item.Comment))
				{
					comment = comment + lineBreak + item.Comment;
				}
			}
			keySequence += ProcessKeyEventMerge(keyEvents);

			if (!string.IsNullOrEmpty(comment))
			{
				comment = comment.Substring(lineBreak.Length);
			}

			try
			{
				KeyboardSequenceRecordItem newItem = new KeyboardSequenceRecordItem(duration, keySequence, comment, CurrentRecordTable, entry);
				int index = lvItems.SelectedIndices[0];

				this.RemoveSelectedItems(false);
				InsertItemAt(newItem, index, true);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Unable to merge selected items.\r\n" + ExceptionHelper.GetExceptionFullMessage(ex), "Ranorex Recorder", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Determines whether keyboard items can be merged. Only keyboard items that have no bindings and that have the same repository entry are merged.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can merge keyboard items; otherwise, <c>false</c>.
		/// </returns>
		private bool CanMergeKeyboardItems()
		{
			bool combinableActions = lvItems.SelectedItems.Count > 1;
			int previousIndex = -1;
			bool firstItem = true;
			Guid entryIdOfFirstItem = Guid.Empty;

			foreach (ListViewItem item in lvItems.SelectedItems)
			{
				object recordItemTmp = item.Tag;
				KeyboardRecordItem keyboardRecordItem = recordItemTmp as KeyboardRecordItem;
				KeyboardSequenceRecordItem keyboardSequenceRecordItem = recordItemTmp as KeyboardSequenceRecordItem;

				// check "has bindings"
				combinableActions &= (keyboardRecordItem != null && !keyboardRecordItem.HasBindings()
					|| keyboardSequenceRecordItem != null && !keyboardSequenceRecordItem.HasBindings());

				// all selected items must be in one contenous block
				combinableActions &= previousIndex == -1 // first item?
					|| item.Index - 1 == previousIndex; // two adjacent items?

				// check uniform entry
				var elementRecordItem = recordItemTmp as ElementRecordItem;
				var boundEntry = elementRecordItem?.BindToRepository();
				var entryId = boundEntry?.Id ?? Guid.Empty;
				if (firstItem)
				{
					entryIdOfFirstItem = entryId;
				}
				else
				{
					combinableActions &= entryId == entryIdOfFirstItem;
				}
				previousIndex = item.Index;
				firstItem = false;
			}
			return combinableActions;
		}
		#endregion

		#region CreateRecordItemImageList


		private void CreateRecordItemImageList()
		{
			System.Windows.Forms.ImageList imgList = new System.Windows.Forms.ImageList
			{
				ColorDepth = ColorDepth.Depth32Bit,
				ImageSize = new Size(16, 20),
			};

			imgList.Images.Add(typeof(MouseRecordItem).Name, Images.Action_MouseAction16x20);
			imgList.Images.Add(typeof(MouseWheelRecordItem).Name, Images.Action_MouseWheelAction16x20);
			imgList.Images.Add(typeof(KeyboardRecordItem).Name, Images.Action_Keyboard16x20);
			imgList.Images.Add(typeof(KeyboardSequenceRecordItem).Name, Images.Action_Keysequence16x20);
			imgList.Images.Add(typeof(Core.Remoting.RecordItems.RemoteKeyboardRecordItem).Name,
				Images.Action_MobileKeypress16x20);
			imgList.Images.Add(typeof(ValidationRecordItem).Name, Images.Action_Validation16x20);
			imgList.Images.Add(typeof(ExplicitDelayRecordItem).Name, Images.Action_Delay16x20);
			imgList.Images.Add(typeof(UserCodeRecordItem).Name, Images.Action_UserCode16x20);
			imgList.Images.Add(typeof(LoggingRecordItem).Name + ReportAction.CustomLogEntry.ToString(),
				Images.Action_Report16x20);
			imgList.Images.Add(typeof(LoggingRecordItem).Name + ReportAction.Screenshot.ToString(),
				Images.Action_Screenshot16x20);
			imgList.Images.Add(typeof(LoggingRecordItem).Name + ReportAction.CreateElementSnapshot.ToString(),
				Images.Action_Snapshot16x20);
			imgList.Images.Add(typeof(RunApplicationRecordItem).Name, Images.Action_OpenApplication16x20);
			imgList.Images.Add(typeof(CloseApplicationRecordItem).Name, Images.Action_CloseApplication16x20);
			imgList.Images.Add(typeof(InvokeActionRecordItem).Name, Images.Action_InvokeAction16x20);
			imgList.Images.Add(typeof(OpenWebsiteRecordItem).Name, Images.Action_OpenBrowser16x20);
			imgList.Images.Add(typeof(GetValueRecordItem).Name, Images.Action_GetValue16x20);
			imgList.Images.Add(typeof(SetValueRecordItem).Name, Images.Action_SetValue16x20);
			imgList.Images.Add(typeof(WaitForRecordItem).Name, Images.Action_WaitFor16x20);
			imgList.Images.Add(typeof(Core.Recorder.TouchRecordItem).Name, Images.Action_TouchAction16x20);
			imgList.Images.Add(
				typeof(Ranorex.Core.Remoting.RecordItems.RunMobileAppRecordItem).Name,
				Images.Action_RunMobileApp16x20);
			imgList.Images.Add(
				typeof(Ranorex.Core.Remoting.RecordItems.RemoteKeyboardRecordItem).Name,
				Images.Action_Keysequence16x20);
			imgList.Images.Add(
				typeof(Ranorex.Core.Remoting.RecordItems.DeployApkRecordItem).Name,
				Images.Action_DeployAndroid16x20);
			imgList.Images.Add(
				typeof(Ranorex.Core.Remoting.RecordItems.DeployIosAppRecordItem).Name,
				Images.Action_DeployIOS16x20);
			imgList.Images.Add(typeof(Ranorex.Core.Recorder.Touch.SwipeRecordItem).Name, Images.Action_SwipeAction16x20);
			imgList.Images.Add(typeof(Ranorex.Core.Recorder.DeviceOrientationRecordItem).Name,
				Images.Action_ChangeOrientationAction16x20);

			lvItems.SmallImageList = imgList;
		}

		#endregion

		#region Save/Load

		public static System.Windows.Forms.DialogResult ShowAskSaveChangesBox()
		{
			return MessageBox.Show(Ranorex.Controls.Properties.Resources.ItemRecorderLoadSaveUnsavedChangesDialog,
				Ranorex.Controls.Properties.Resources.ItemRecorderLoadSaveRanorexRecorderLabel,
				System.Windows.Forms.MessageBoxButtons.YesNoCancel,
				System.Windows.Forms.MessageBoxIcon.Question);
		}

		public bool LoadRecordingFromFile(string fileName, bool loadRepository, bool catchErrors)
		{
			return LoadRecordingFromFile(fileName, null, loadRepository, catchErrors);
		}

		public bool LoadRecordingFromFile(string fileName, Stream stream, bool loadRepository, bool catchErrors)
		{
			bool returnValue = false;

			try
			{
				bool repoLoaded = false;

				//temporariy disable record table change state handling
				using (this.undoStack.CreateDisableContext())
				{
					// do not allow changes during readin process, e.g. changes in repo selection
					// in OnRepositoryLoaded()
					isLoaded = false;

					//switch to readonly mode because we do not want to alter the recording item list.
					this.IsReadOnly = true;

					//Create recordtable from file
					CurrentRecordTable = RecordTable.CreateFromFile(fileName, stream);

					//after loading a new recording, load repository if the recording has got a linked repository
					this.RepositoryEditor.RecordTableRepoFileName = CurrentRecordTable.Repository.FileName;
					if (CurrentRecordTable.IsRepositoryEmbedded)
					{
						//Load embedded repository
						returnValue = this.RepositoryEditor.LoadEmbeddedRepository(CurrentRecordTable.Repository);
						repoLoaded = true;

						CurrentRecordTable.CaptureChangeState();
					}
					else if (loadRepository)
					{
						//Load repo from file
						returnValue = this.RepositoryEditor.LoadRepositoryFromFile(CurrentRecordTable.Repository.FileName, catchErrors);
						repoLoaded = true;

						CurrentRecordTable.CaptureChangeState();
					}
					else
					{
						returnValue = true;
					}

					SetupFileWatch(fileName);
					this.RepositoryEditor.SetBaseRepoFilePath(
						System.IO.Path.GetDirectoryName(CurrentRecordTable.FileName), false);
				}

				//update repo undo state _after_ disable context to set undoStack._dirtyTable flag
				if (repoLoaded)
					this.RepositoryEditor.UndoStack.UpdateState(CurrentRecordTable.Repository);
			}
			catch (Exception ex)
			{
				string message;
				string messageBoxTitle;

				if (ex is System.IO.FileNotFoundException)
				{
					message = "Unable to load the recording.\r\n" + ExceptionHelper.GetExceptionFullMessage(ex);
					messageBoxTitle = "Ranorex Recorder";
				}
				else
				{
					message = $"An error occurred while loading recording file '{fileName}'. \r\n{ExceptionHelper.GetExceptionFullMessage(ex)}";
					messageBoxTitle = "Loading Recording Failed";
				}

				if (catchErrors)
				{
					MessageBox.Show(message, messageBoxTitle,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					returnValue = false;
				}
				else
					throw new Ranorex.RanorexException(message, ex);
			}

			if (!returnValue) return false;

			// be shure to delete annotated repo images from last blob
			if (CurrentRecordTable.IsRepositoryEmbedded && stream == null)
			{
				RepositoryEditor.Repository.ImageStoreFileName = Path.Combine(Path.GetDirectoryName(fileName),
					Path.GetFileNameWithoutExtension(fileName) + "." +
					Ranorex.Libs.Domain.FileExtensions.ImageBlobExtension);
				try
				{
					RepositoryEditor.Repository.RemoveUnusedImages();
				}
				catch (Exception ex)
				{
					logger.Warn(() => $"embedded rec img cleanup failed: {ex}");
				}
			}

			return true;
		}


		/// <summary>
		/// Converts the record table to an Xml string.
		/// </summary>
		/// <returns></returns>
		public string RecordingToXmlString()
		{
			return CurrentRecordTable.ToXmlString();
		}

		public bool SaveRecordingFile(bool forceSaveAs, bool saveRepository, bool catchErrors)
		{
			return SaveRecordingFile(forceSaveAs, null, saveRepository, catchErrors);
		}

		public bool SaveRecordingFile(bool forceSaveAs, Stream stream, bool saveRepository, bool catchErrors)
		{
			if (CurrentRecordTable == null) return false;

			recordTableFileWatcher.EnableRaisingEvents = false;

			bool retVal = false;

			bool savedRepository = false;
			if (saveRepository || forceSaveAs)
			{
				if (!string.IsNullOrEmpty(CurrentRepository.FileName))
				{
					savedRepository = RepositoryEditor.SaveRepositoryFile(false, catchErrors);
				}
				else
				{
					savedRepository = true;
				}
			}


			try
			{
				bool saved = CurrentRecordTable.SaveToFile(stream, forceSaveAs);

				retVal = saved && (saveRepository ? savedRepository : true);

				if (saved)
					this.undoStack.UpdateState(recordTable);
				OnRecordingChanged(false);

				SetupFileWatch(CurrentRecordTable.FileName);
				RepositoryEditor.SetBaseRepoFilePath((Path.GetDirectoryName(CurrentRecordTable.FileName)), false);
			}
			catch (Exception ex)
			{
				if (catchErrors)
				{
					if (ex is System.IO.FileNotFoundException)
					{
						MessageBox.Show("Unable to save the recording.\r\n" + ExceptionHelper.GetExceptionFullMessage(ex),
							"Ranorex Recorder",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show("An error occurred while saving recording file '" + CurrentRecordTable.FileName + "'. " + ExceptionHelper.GetExceptionFullMessage(ex), "Saving Recording Failed",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
					throw;
			}

			return retVal;
		}

		public bool CheckDirtyAndShowSaveDialog()
		{
			if (IsDirty)
			{
				DialogResult ret = ShowAskSaveChangesBox();
				if (ret == DialogResult.Yes)
				{
					if (!SaveRecordingFile(false, true, true)) return false;
				}
				else if (ret == DialogResult.Cancel)
				{
					return false;
				}
			}
			return true;
		}

		private static void ShowCodeGenErrorBox(Exception ex)
		{
			MessageBox.Show("Failed to generate repository or recording code.\r\n" +
				"Error Message: " + ExceptionHelper.GetExceptionFullMessage(ex),
							"Code Generation Failed",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private static DialogResult ShowAskReloadChangesBox()
		{
			return MessageBox.Show("The recording file has been changed outside of the Recorder." +
				"\r\n\r\nDo you want to reload the file.", "Ranorex Recorder",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
		#endregion

		#region Repository Event Handler
		/// <summary>
		/// A new repository was loaded in repoEditor.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void RepositoryEditor_RepositoryLoaded(object sender, System.EventArgs e)
		{
			OnRecordingLoaded();

			if (!CurrentRecordTable.IsRepositoryEmbedded && CurrentRepository != this.RepositoryEditor.Repository)
			{
				using (new IgnoreRepositoryChangedContext(this))
				{
					CurrentRepository = this.RepositoryEditor.Repository;
				}
			}
		}
		#endregion

	}
}
