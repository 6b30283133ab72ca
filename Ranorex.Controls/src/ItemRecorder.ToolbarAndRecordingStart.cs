using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;

using Aga.Controls.Tree;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.License;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Core.Resolver;
using Ranorex.Controls.Recorder;
using Ranorex.Libs;
using Ranorex.Core.WinApi;
using Ranorex.Core.Utils;

using static Ranorex.Core.Configuration;
using Ranorex.Core.Utils.Threading;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Presenter;
using Ranorex.Controls.Views.NewRecording;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;
using Ranorex.Libs.IO;
using Ranorex.Mvvm;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Threading;
using Ranorex.Core.Utils.Domain;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;

// Special comment due to possible merge issue
#pragma warning disable 1691
#nullable enable
namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	using ContextMenu = System.Windows.Forms.ContextMenu;
	/// <summary>
	/// The item recorder widget.
	/// </summary>
	/// <remarks>
	/// It's purpose is to control the entire workflow for recording and managing recording tables.<br/>
	/// It provides the Start/Stop Recording button, show up the report, play/replay button as well as
	/// the recording grid and the item details grid.<br/>
	/// The recording controls are dynamically disabled when the recording is running. This is done to
	/// prevent the user from performing any ui actions, affecting the recording, during the course of recording.
	/// </remarks>
	public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
	{
		#region Event Handling
		private void OnStatusTextChanged(string text, RecorderStatus status)
		{
			currentStatusText = text;
			currentStatus     = status;
			if (StatusTextChanged != null)
				StatusTextChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Methods

		void SetPlayButtonState(bool? isValid = null)
		{
			imageButtonPlay.Enabled = isLoaded &&
									  CurrentRecordedItems.Count > 0 &&
									  HasEnabledItems() &&
									  RecordReplayEnabled &&
									  ((isValid.HasValue && isValid.Value) || errorPlaceHolders.Count == 0) &&
									  (RepositoryEditor is not null &&
									  (RepositoryEditor.IsRepoLoaded ||
									  RepositoryEditor.Repository.IsInternal));
		}
		#endregion

		#region Load Recording/Open Template

		private void loadToolButton_Click(object sender, EventArgs e)
		{
			EndEditItem();
			if (!CheckDirtyAndShowSaveDialog())
				return;

			OpenFileDialog openFileDialog = new OpenFileDialog
			{
				Filter = string.Format("Ranorex Recording (*.{0})|*.{0}", FileExtensions.RecordingExtension),
				RestoreDirectory = true,
				InitialDirectory = Directory.Exists(lastOpenFileDirectory) ? lastOpenFileDirectory :  RecordTable.GetRecordingsDirectory()
			};
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				LoadRecordingFromFile(openFileDialog.FileName, true, true);
				lastOpenFileDirectory = Path.GetDirectoryName(openFileDialog.FileName);
			}
		}
		#endregion

		#region Save Recording

		private void saveToolButton_Click(object sender, EventArgs e)
		{
			SaveRecordingFile(false, true, true);
		}

		private void saveAsToolButton_Click(object sender, EventArgs e)
		{
			SaveRecordingFile(true, true, true);
		}
		#endregion

		#region Show-/HideDetailGrid

		void UpdateDetailGridInternal()
		{
			var detailGrid = ItemDetailGrid;
			if (detailGrid == null)
				return;

			List<RecordItem> selectedItems = GetSelectedItems();
			if (selectedItems.Count > 0)
			{
				detailGrid.SelectedObjects = selectedItems.ToArray();
			}
			else
			{
				if (recordTable != null)
					detailGrid.SelectedObjects = new object[] { recordTable.VisibleProperties };
				else
					detailGrid.SelectedObjects = new object[0];
			}

			detailGrid.Visible = true;
			detailGrid.BringToFront();
			SetImageBoxText(selectedItems);

			OnSelectedObjectsChanged();
		}

		private void OnSelectedObjectsChanged()
		{
			var handler = SelectedObjectsChanged;
			handler?.Invoke();
		}
		#endregion

		private void newToolButton_Click(object sender, EventArgs e)
		{
			EndEditItem();
			if (!CheckDirtyAndShowSaveDialog())
				return;

			CreateBlankRecording(true);
		}

		/// <summary>
		/// Creates a blank recording and populate the table editor.
		/// </summary>
		/// <param name="forceClear"></param>
		private void CreateBlankRecording(bool forceClear)
		{
			if (recordTable != null)
				ResetAndStopAll();

			if (recordTable == null || forceClear)
			{
				CurrentRecordTable = new RecordTable("New_Recording", new List<RecordItem>());
				isLoaded = false;
				OnRecordingLoaded();
				if (!BaseServices.Ide.IsStudioMode)
				{
					repositoryEditor?.ViewModel?.OnRepositoryChanged(true);
				}
			}

			lvItems.ClearSavedSelection(true);
			UpdateListFromRecordTable();
		}

		private void turboToolButton_CheckedChanged(object sender, EventArgs e)
		{
			if (turboToolButton.Checked)
			{
				CurrentRecordTable.ReplayEnableTurboMode = true;
			}
			else
			{
				CurrentRecordTable.ReplayEnableTurboMode = false;
			}

			OnRecordingChanged(true);
		}

		/// <summary>
		/// Adds an argument of specified type to the last selected index user code item,
		/// or creates and adds a new user code method with an argument of specified type,
		/// if there is no user code item selected.
		/// The list is updated and the user code item is put into edit mode for the name cell.
		/// </summary>
		/// <remarks>
		/// The repository item in e.Data will be added to the argument.
		/// </remarks>
		/// <typeparam name="T">Type of the argument to add.</typeparam>
		/// <param name="withReturnVal">True, a return value argument should be added, false, if not.</param>
		private void AddNewUserCodeItemOfArgType<T>(bool withReturnVal)
		{
			if (getDropElementInfos.Invoke().Count > 0)
			{
				//Create a new user code item with an argument in it
				List<ElementInfo> elementInfos = getDropElementInfos.Invoke();
				elementInfos.Reverse();
				foreach (var dropElementInfo in elementInfos)
				{
					recentTelemetryAddRecordItemTrigger = Core.RxTelemetry.Events.AddRecordItem.Trigger.UserCodeContextMenuBehavior;
					var newItem = CreateNewUserCodeItem("UserCodeMethod", withReturnVal);
					InsertItemAt(newItem, dropTargetIndex, false);
					IArguments argumentsOwner = newItem;
					var arg = argumentsOwner.Arguments.CreateArgument(typeof(T));
					argumentsOwner.Arguments.Add(arg);
					SetArgDropElementInfo(dropElementInfo, arg);


					UpdateListFromRecordTable();
					if (currentDefaultEditor != null)
						currentDefaultEditor.Focus();

					TryBeginInvoke(() =>
					{
						var additionalInfo = $"IsExternal: {newItem.MethodInfo.IsExternalTestMethod}";
						Client.Track(
							Core.RxTelemetry.Events.AddRecordItem.Event(
								Core.RxTelemetry.Events.AddRecordItem.Trigger.UserCodeContextMenuBehavior, newItem.GetType().Name, additionalInfo));
					});
				}
			}
		}

		private void SetArgDropElementInfo(ElementInfo dropElementInfo, Argument arg)
		{
			arg.Info = dropElementInfo;
			if (arg.IsRepoItemMissing)
				repositoryEditor.PerformDrop(dropElementInfo, true, false);
		}

		/// <summary>
		/// Creates a new user code item with a unique name suggestion provided with
		/// parameter name.
		/// </summary>
		/// <param name="name">Base name of the user code method.</param>
		/// <param name="withReturnVal">True, if a return value is added, false, otherwise.</param>
		/// <returns>The user code item.</returns>
		private UserCodeRecordItem CreateNewUserCodeItem(string name, bool withReturnVal)
		{
			return CreateNewUserCodeItem(name, null, withReturnVal);
		}

		/// <summary>
		/// Creates a new user code method with a unique name suggestion provided in
		/// parameter name. If a name suggestion is not unique for the offered list,
		/// a number is added at the end of the suggested name.
		/// </summary>
		/// <param name="name">Name of the method to be created.</param>
		/// <param name="existingNames">Offered list of allowed unique names. If no list is provided,
		/// the existing methods in the record table are checked for name availability.</param>
		/// <param name="withReturnVal">True, if a return value is added, false, otherwise.</param>
		/// <returns>The user code item.</returns>
		private UserCodeRecordItem CreateNewUserCodeItem(
			string name, List<CaseInsensitiveString>? existingNames, bool withReturnVal)
		{
			string newName = CreateUniqueUserCodeMethodName(name, existingNames);

			UserCodeRecordItem userCode =
				new UserCodeRecordItem(Duration.FromMilliseconds(0), newName, string.Empty, withReturnVal,
					CurrentRecordTable);
			if (!string.IsNullOrEmpty(newName) && existingNames is {} && !existingNames.Contains(newName))
				existingNames.Add(newName);

			return userCode;
		}

		/// <summary>
		/// Creates a new unique user code method name.
		/// </summary>
		/// <param name="name">Base name for the method.</param>
		/// <returns>Unique name of the user code method.</returns>
		private string CreateUniqueUserCodeMethodName(string name)
		{
			return CreateUniqueUserCodeMethodName(name, null);
		}

		/// <summary>
		/// Creates a new unique user code method name from an offered name and existing names
		/// in the offered list.
		/// </summary>
		/// <param name="name">Name of the method to create.</param>
		/// <param name="existingNames">List to check for method name availability. If this list
		/// is not provided, the existing methods in the record table are checked for name availability.</param>
		/// <returns>Unique user code method name.</returns>
		private string CreateUniqueUserCodeMethodName(string name, List<CaseInsensitiveString>? existingNames)
		{
			if (string.IsNullOrEmpty(name))
				return string.Empty;

			name = StringTools2.FixName(name, false, "");
			string newName = name;

			existingNames ??= GetExistingNonExternalMethodNames();

			int i = 1;
			while (existingNames.Contains(newName))
			{
				newName = name + i.ToString();
				i++;
			}

			return newName;
		}

		/// <summary>
		/// Gets a list of all user code methods in the record table.
		/// </summary>
		/// <returns>List of all existing user code methods.</returns>
		private List<CaseInsensitiveString> GetExistingNonExternalMethodNames()
		{
			var list = new List<CaseInsensitiveString>();

			foreach (var wrapper in UserCodeRecordItem.GetMethodStandardValues(CurrentRecordTable, false, false))
			{
				if (!list.Contains(wrapper.WrappedInfo.Name) &&
					!wrapper.WrappedInfo.IsExternalTestMethod)
				{
					list.Add(wrapper.WrappedInfo.Name);
				}
			}
			return list;
		}

		private void moveItemUpToolButton_Click(object sender, EventArgs e)
		{
			MoveSelectedItemsUp();
		}

		private void moveItemDownToolButton_Click(object sender, EventArgs e)
		{
			MoveSelectedItemsDown();
		}

		private void deleteItemToolButton_Click(object sender, EventArgs e)
		{
			RemoveSelectedItems();
		}

		private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetContextMenuAppearance();
		}

		/// <summary>
		/// Set the context menu items dependent on the used selection in the list view.
		/// </summary>
		private void SetContextMenuAppearance()
		{
			System.Windows.Forms.ListView.SelectedListViewItemCollection selectedItems = lvItems.SelectedItems;

			ListViewItem? lvi = (selectedItems.Count == 1 ? selectedItems[0] : null);
			contextMenu.Tag = lvi;

			bool isElement = (lvi != null && lvi.Tag is ElementRecordItem);
			bool isSeparator = (lvi != null && lvi.Tag is SeparatorRecordItem);
			bool emptySelection = (selectedItems.Count == 0);

			if (isElement)
			{
				ElementRecordItem currentItem = lvi.Tag as ElementRecordItem;
				isElement = currentItem is not null && currentItem.BindToRepository() is not null;
			}

			//Query multi-selection capabilities, is only enabled when all items can be converted into a user code statement:
			bool canBeConverted = (hostMode == HostMode.StudioWithProject) && !emptySelection;
			bool canBeMerged = (selectedItems.Count > 1) && (hostMode == HostMode.StudioWithProject) && !isSeparator ;

			//Add user code methods to project, if a user code item is selected
			bool viewMethodCode = (lvi != null) && (hostMode == HostMode.StudioWithProject) &&
				IsCurrentlySelectedRecordItemValid;
			bool findReferences = viewMethodCode && (lvi.Tag as UserCodeRecordItem != null);

			//Fix Image in table stuff
			bool fixImage = (hostMode == HostMode.StudioWithProject && !emptySelection) && !string.IsNullOrEmpty(CurrentRepository.FileName);

			//Edit Image in recording stuff
			bool editImage = (lvi != null) && (lvi.Tag as ValidationRecordItem) != null &&
				(((lvi.Tag as ValidationRecordItem).Action == ValidationAction.ImageExists) ||
				((lvi.Tag as ValidationRecordItem).Action == ValidationAction.ImageNotExists));

			bool editLocation = (lvi != null) && ((lvi.Tag as MouseRecordItem != null) || (lvi.Tag as TouchRecordItem != null));

			bool canMergeKeyboardItems = CanMergeKeyboardItems();

			bool toolStripMenuItemDelete_visible = !emptySelection;
			bool bodyEnable = false;
			bool bodyDisable = false;
			bool bodyCanHaveBeenDisabled = false;
			bool bodyCanHaveBeenEnabled = false;

			bool makeVariable = isElement && (lvi.Tag as ElementRecordItem)?.GetBoundRepositoryEntry() != null;

			//To gray out entries that are not selectable:
			if (!IsReadOnly)
			{
				foreach (ListViewItem item in selectedItems)
				{
					RecordItem? rd = item?.Tag as RecordItem;
					if (rd is not null)
					{
						canBeConverted = canBeConverted && rd.IsUserCodeConvertable;
						canBeMerged = canBeMerged && rd.IsUserCodeMergeable;

						if (canBeConverted || canBeMerged)
						{
							bool hasErrors = rd.Validate().HasErrors;
							canBeConverted = canBeConverted && !hasErrors;
							canBeMerged = canBeMerged && !hasErrors;
						}

						if (rd.Enabled)
						{
							bodyCanHaveBeenDisabled = true;
						}
						else
						{
							bodyCanHaveBeenEnabled = true;
						}

						if (rd.Optional)
							bodyDisable = true;
						else
							bodyEnable = true;
					}
					else
					{
						canBeConverted = false;
					}
				}
			}

			// first section
			moveToNewRecordingToolStripMenuItem.Visible = !IsReadOnly && fixImage;
			searchTimeoutMenuItem.Visible = !IsReadOnly && isElement;
			// second section after added additional entries
			convertToUserCodeMenuItem.Visible = !IsReadOnly && canBeConverted;
			convertToUserCodeWithReturnMenuItem.Visible = !IsReadOnly && canBeConverted;
			mergeToUserCodeMenuItem.Visible = !IsReadOnly && canBeMerged;
			mergeToUserCodeWithReturnMenuItem.Visible = !IsReadOnly && canBeMerged;
			viewCodeMenuItem.Visible = viewMethodCode;
			findTestModuleReferencesMenuItem.Visible = findReferences;
			// third+fourth section after added additional entries
			toolStripMenuItemEditImage.Visible = !IsReadOnly && editImage;
			toolStripMenuItemEditLocation.Visible = !IsReadOnly && editLocation;
			mergeSelectedItemsToolStripMenuItem.Visible = !IsReadOnly && canMergeKeyboardItems;
			toolStripMenuItemMakeVariable.Visible = !IsReadOnly && makeVariable;
			toolStripMenuHighlightRepositoryElement.Visible = !IsReadOnly && makeVariable;
			// fifth section after added additional entries
			toolStripMenuItemDelete.Visible = !IsReadOnly && toolStripMenuItemDelete_visible;
			enableToolStripMenuItem.Visible = !IsReadOnly && bodyCanHaveBeenEnabled;
			disableToolStripMenuItem.Visible = !IsReadOnly && bodyCanHaveBeenDisabled;
			UpdateEnableDisableShortcuts();
			// last section
			contextMenuSeparator3.Visible =
				(!IsReadOnly &&
					!emptySelection &&
					((isElement || canBeConverted || !isSeparator) ||
					viewMethodCode ||
					canBeMerged ||
					fixImage ||
					editImage ||
					editLocation ||
					canMergeKeyboardItems));

			//Clipboard stuff
			string? data = !IsReadOnly
							   ? ClipboardUtil.TryClipboardGetData(RecordItemClipboardType) as string
							   : null;

			toolStripMenuItemPaste.Enabled = !IsReadOnly && !string.IsNullOrEmpty(data);
			toolStripMenuItemCopy.Visible = toolStripMenuItemDelete_visible;
			toolStripMenuItemCut.Visible = !IsReadOnly && toolStripMenuItemDelete_visible;

			//Replay options
			replayToHereMenuItem.Visible = lvi != null && selectedItems[0].Index > 0;
			replayFromHereMenuItem.Visible = lvi != null;
			replayThisItemMenuItem.Visible = !emptySelection;
			//it is just 3 items with dividers, we can leave it visible
			contextMenuSeparator1.Visible = !emptySelection;

			//'Record from here' option
			recordFromHereMenuItem.Visible = !IsReadOnly && lvi != null;

			//'Continue on error' option
			contextMenuSeparator2.Visible = !IsReadOnly && lvi != null;
			contextMenuSeparator4.Visible = !emptySelection;
			showPropertiesMenuItem.Visible = !emptySelection;
			toolStripMenuItemEnableContinue.Visible = !IsReadOnly && bodyEnable && !isSeparator;
			toolStripMenuItemDisableContinue.Visible = !IsReadOnly && bodyDisable && !isSeparator;

			//Disable all replay options if record/replay is disabled
			recordFromHereMenuItem.Enabled = lvi != null && !IsReadOnly && RecordReplayEnabled;
			replayThisItemMenuItem.Enabled = !emptySelection && bodyCanHaveBeenDisabled && RecordReplayEnabled;
			var items = lvItems.Items;
			replayToHereMenuItem.Enabled = lvi != null
										   && RecordReplayEnabled
										   && HasEnabledItems(items,
													   0,
													   lvi.Index - 1);
			replayFromHereMenuItem.Enabled = lvi != null
											 && RecordReplayEnabled
											 && HasEnabledItems(items,
														 lvi.Index,
														 items.Count - 1);

		}

		private void UpdateEnableDisableShortcuts()
		{
			bool hasEnabledItems = HasEnabledSelectedItems();
			bool hasDisabledItems = HasDisabledSelectedItems();
			if (hasDisabledItems & hasEnabledItems || hasEnabledItems)
			{
				// order important, explained here: https://stackoverflow.com/a/17493306
				enableToolStripMenuItem.ShortcutKeys = Keys.None;
				disableToolStripMenuItem.ShortcutKeys = Keys.None;
				disableToolStripMenuItem.ShortcutKeys = enableDisableShortcut;
			}
			else if (hasDisabledItems)
			{
				// order important, explained here: https://stackoverflow.com/a/17493306
				disableToolStripMenuItem.ShortcutKeys = Keys.None;
				enableToolStripMenuItem.ShortcutKeys = Keys.None;
				enableToolStripMenuItem.ShortcutKeys = enableDisableShortcut;
			}
		}

		/// <summary>
		/// Returns true, if there exist some enabled items.
		/// </summary>
		/// <returns></returns>
		private bool HasEnabledItems()
		{
			var items = lvItems.Items;
			return HasEnabledItems(items, 0, items.Count - 1);
		}

		private bool HasEnabledSelectedItems() =>
			lvItems.SelectedItems.Cast<ListViewItem>()
				   .Select(i => i.Tag)
				   .OfType<RecordItem>()
				   .Where(i => i is not null && i.Enabled == true)
				   .Count() > 0;

		private bool HasDisabledSelectedItems() =>
			lvItems.SelectedItems.Cast<ListViewItem>()
				   .Select(i => i.Tag)
				   .OfType<RecordItem>()
				   .Where(i => i is not null && i.Enabled == false)
				   .Count() > 0;


		private void replayThisItemMenuItem_Click(object sender, EventArgs e)
		{
			if (lvItems.SelectedIndices.Count > 0)
			{
				Client.Track(Core.RxTelemetry.Events.RunTest.Event(Core.RxTelemetry.Events.RunTest.Type.Play, ideService.RunWithDebugger, Core.RxTelemetry.Events.RunTest.Trigger.ContextMenu));
				HideListViewItemEditorsInternal();
				SetupAndRunReplay(lvItems.GetSavedSelection(), true, null);
			}
		}

		private void replayFromHereMenuItem_Click(object sender, EventArgs e)
		{
			if (lvItems.SelectedIndices.Count > 0)
			{
				Client.Track(Core.RxTelemetry.Events.RunTest.Event(Core.RxTelemetry.Events.RunTest.Type.Play, ideService.RunWithDebugger, Core.RxTelemetry.Events.RunTest.Trigger.ContextMenuFromHere));
				HideListViewItemEditorsInternal();
				SetupAndRunReplay(lvItems.SelectedIndices[0], recordTable.RecordedItems.Count, true, null);
			}
		}

		#region Start/StopRecording

		private void imageButtonRecord_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				OnRecordButtonClicked();
			}
		}

		private void OnRecordButtonClicked()
		{
			bool IsMobileRecording()
			{
				return RemotePluginService.Instance.IsOnMobileRemote || recordTable.RecordingMode == Core.Recorder.RecordTable.RecorderMode.Mobile;
			}

			bool IsWebDriverEndpoint()
			{
				return !RemotePluginService.Instance.IsOnLocalHost && !RemotePluginService.Instance.IsOnMobileRemote;
			}

			isMobileRecording = false;

			if (!imageButtonRecord.Enabled)
				return;

			CloseReplayReportForms();

			int selectedIndex;
			if (IsMobileRecording())
			{
				#region 2) Ranorex Agent
#pragma warning disable CA1416 // Validate platform compatibility
				recordingResumed = false;
				NewRecordingForm form = new NewRecordingForm(CurrentRecordTable.Name, new NewRecordingPresenter()) { StartPosition = FormStartPosition.CenterParent };
				{
					//This is actually not PopUpMode but startup mode, the form will pop up, but press record is needed for recording to start
					if (form.ShowDialog(this) != DialogResult.OK)
					{
						//Cancelled
						RuntimeEndpoint? activeRemote = RemotePluginService.Instance.ActiveRemote.Value;
						if (activeRemote is not null)
						{
							RemotePluginService.Instance.Reconnect(activeRemote.Info);
						}
						return;
					}

					if (form.State.ChoosenTechnology == Ranorex.Controls.Models.Technology.None || !ConfigureRecording(form.State))
						return;

					//This is very important if the session page gets cached
					ThreadOps.TracedSleep(200);
					Application.DoEvents();
				}
#pragma warning restore CA1416 // Validate platform compatibility
				#endregion
			}
			else
			{
				if (IsWebDriverEndpoint() && PromptNonRecordableHost() != DialogResult.OK)
				{
					return;
				}
				#region 1) WebDriver Endpoint
				recordingResumed = true;
				#endregion
			}
			selectedIndex = CurrentRecordedItems.Count - 1;
			OnStartRecording(selectedIndex, isMobileRecording);
		}

		private DialogResult PromptNonRecordableHost()
		{
			NewRecordingForm form = new NewRecordingForm(
				CurrentRecordTable.Name,
				new ResumeRemoteRecordingPresenter())
			{
				StartPosition = FormStartPosition.CenterParent
			};

			return form.ShowDialog(this);
		}

		private bool ConfigureRecording(Models.DialogState dialogState)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				bool retVal = true;
				switch (dialogState.ChoosenTechnology)
				{
					case Models.Technology.Desktop:
						retVal = ConfigureDesktopRecording(dialogState);
						break;
					case Models.Technology.Web:
						retVal = ConfigureWebRecording(dialogState);
						break;
					case Models.Technology.MobileNative:
					case Models.Technology.MobileWeb:
						retVal = ConfigureMobileRecording(dialogState);
						break;
					case Models.Technology.Global:
						break;
					default:
						throw new Exception("No valid technology selected.");
				}
				return retVal;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ExceptionHelper.GetExceptionFullMessage(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			finally
			{
				Cursor = Cursors.Arrow;
			}
		}


		private bool ConfigureMobileRecording(Models.DialogState dialogState)
		{
			isMobileRecording = true;

			bool externalSocket = false;
			var endpoint = RemoteServiceLocator.Service.GetRemoteEndpointFromInfo(dialogState.ChoosenDevice);
			try
			{
				if (dialogState.ChoosenApp.PlatformName == "ranorex.RxServiceApp")
				{
					endpoint.StartApplication(dialogState.ChoosenApp, dialogState.ResetInitialState, dialogState.ChoosenUrl);
				}
				else
				{
					endpoint.StartApplication(dialogState.ChoosenApp, dialogState.ResetInitialState);
				}

				endpoint.EnableEventSynchronization(true);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "Cannot launch app", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			var error = GetErrorThatShouldGetDisplayed(endpoint.CheckCompatibility());
			if (error is not null)
			{
				if (error.ErrorType == CompatibilityCheckError.ErrorTypes.ClientHasHigherVersion)
				{
					ControlsUtil.ShowVersionIncompatibilityError(this, error);
					return false;
				}
				if (error.ErrorType == CompatibilityCheckError.ErrorTypes.AgentHasHigherVersion)
				{
					ControlsUtil.ShowVersionIncompatibilityError(this, error);
				}
			}

			var runRecordItem = CreateRunMobileAppRecordItem(dialogState, externalSocket, endpoint);
			if (dialogState.ChoosenApp.PlatformName == "ranorex.RxServiceApp")
			{
				runRecordItem = CreateRunMobileAppRecordItem(dialogState, externalSocket, endpoint, dialogState.ChoosenUrl);
			}
			CurrentRecordTable.RecordedItems.Add(runRecordItem);

			if (dialogState.ChoosenApp.PlatformName != "ranorex.RxServiceApp"
				&& dialogState.ChoosenTechnology == Models.Technology.MobileWeb)
			{
				#region BrowseTo
				//automatically adding browse to
				var connectTimeout = RemoteServiceLocator.Service.ConnectTimeout;
				var searchTimeout = Ranorex.Core.Configuration.Current.Repository.ItemTimeout;

				var rxPath = new RxPath(endpoint.RemoteInfo.Platform.MobilePlatform == RemotePlatform.Ios
											? $"/mobileapp[@title='{AppNames.RxBrowser}']" + "//text[@accessibilityid='Url' or @accessibilitylabel='Url']"
											: $"/mobileapp[@title='{AppNames.RxBrowser}']" + "//dom");
				var propertyName = endpoint.RemoteInfo.Platform.MobilePlatform == RemotePlatform.Ios
					? "Text"
					: "PageUrl";

				AsyncTask.Create()
					.Do(() =>
					{
						var element = ElementEngine.Instance.RootElement.FindSingle(rxPath, searchTimeout);
						element?.SetAttributeValue(propertyName, dialogState.ChoosenUrl);
					})
					.Start();

				var entry = CurrentRepository.GetEntriesByResolvedPath(rxPath).FirstOrDefault();
				if (entry is null)
				{
					var rootFolder = CurrentRepository.RootFolder;
					var appFolder = RepositoryAppFolder.Create(CurrentRepository, rootFolder, "Browser", "mobileapp",
						new RxPath($"/mobileapp[@title='{AppNames.RxBrowser}']"), null, Duration.FromTimeSpan(connectTimeout), false);

					rootFolder.AddChild(appFolder);

					entry = RepositoryAppFolder.Create(CurrentRepository, appFolder, "Url", "webdocument", rxPath,
						null, Duration.FromTimeSpan(connectTimeout), false);
					appFolder.AddChild(entry);
				}

				ElementInfo elementInfo = new ElementInfo(null, rxPath, null, "", entry.Id);

				var browseToRecordItem = new SetValueRecordItem(Duration.FromTimeSpan(connectTimeout), elementInfo,
					propertyName, dialogState.ChoosenUrl, "Browse to site.", CurrentRecordTable);
				CurrentRecordTable.RecordedItems.Add(browseToRecordItem);
				#endregion
			}

			new EndpointRecorderConnector(Recorder, endpoint, true);
			CurrentRecordTable.RecordingMode = Core.Recorder.RecordTable.RecorderMode.Mobile;
			return true;
		}
		#endregion
	}
}
#pragma warning restore 1691
