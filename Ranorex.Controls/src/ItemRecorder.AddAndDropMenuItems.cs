/*
 * Handlers for the recorder's add-action menus, drop menus and toolbar buttons. Each add handler
 * builds one new action item with fixed starting values for the record table and inserts it. Each
 * drop handler takes the element infos from getDropElementInfos and builds one action item per
 * info. It then binds each item to the current repository, inserts it at dropTargetIndex and
 * selects the new range. The fields getDropElementInfos, dropTargetIndex and dropDownLocked are
 * shared by the drop menu's click, closing, closed and timer handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core.Recorder;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Data;
using System.Drawing;
using Ranorex.Core.Utils;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Remoting.Controls;
using static Ranorex.Core.RxTelemetry;
using RxTrackedEvents = Ranorex.Core.RxTelemetry.Events;
using Ranorex.Core.Utils.IO;
using Ranorex.Controls.Infrastructure;

namespace Ranorex.Controls;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using ContextMenu = System.Windows.Forms.ContextMenu;

/// <summary>
/// ItemRecorder user control
/// </summary>
public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
{
    #region Mouse and key action messages
    /// <summary>
    /// The cleanup is posted with BeginInvoke, so it runs after the Closed event has returned
    /// rather than inside it.
    /// </summary>
    private void contextMenuStripDropRepoIArgumentsSelect_Close(object sender, ToolStripDropDownClosedEventArgs e)
        => BeginInvoke((MethodInvoker)(() => OnContextMenuStripDropRepoIArgumentsSelectClosed()));

    private void OnContextMenuStripDropRepoIArgumentsSelectClosed()
    {
        // The menu's Tag holds the ElementInfo that the bind handlers read, and each item's Tag
        // holds an Argument or IArguments. These are cleared and the single-argument click handler
        // is detached before the items are removed, so the removed items keep no references to
        // them.
        contextMenuStripDropRepoIArgumentsSelect.Tag = null;
        foreach(var tsmi in contextMenuStripDropRepoIArgumentsSelect.Items.OfType<ToolStripMenuItem>())
        {
            tsmi.Image = null;
            tsmi.Tag = null;
            tsmi.Click -= toolStripMenuItemBindArgumentToRepoItem_Click;
        }
        contextMenuStripDropRepoIArgumentsSelect.Items.Clear();
    }

    private void toolStripMenuItemBindAllArgumentsToRepoItem_Click(object sender, EventArgs e)
    {
        // Only arguments whose value type is a repository entry receive the element info; the
        // others keep their current info. The list is then rebuilt from the record table.
        var elementInfo = (ElementInfo)contextMenuStripDropRepoIArgumentsSelect.Tag;
        foreach(var argumentToBind in ((IArguments)((ToolStripMenuItem)sender).Tag).Arguments)
        {
            if(argumentToBind.IsValueTypeOfRepoEntry)
            {
                argumentToBind.Info = elementInfo;
            }
        }
        UpdateListFromRecordTable(true);
    }
    /// <summary>
    /// Binds the one Argument in the clicked item's Tag to the ElementInfo on the menu's Tag, then
    /// rebuilds the list from the record table.
    /// </summary>
    private void toolStripMenuItemBindArgumentToRepoItem_Click(object sender, EventArgs e)
    {
        ((Argument)((ToolStripMenuItem)sender).Tag).Info = (ElementInfo)contextMenuStripDropRepoIArgumentsSelect.Tag;
        UpdateListFromRecordTable(true);
    }

    /// <summary>
    /// Each add handler from here on inserts one new item through InsertItem(item, true), with
    /// fixed starting values and no element info. The three logging handlers differ only in their
    /// ReportAction: Log, ActionScreenshot or Snapshot.
    /// </summary>
    private void toolStripMenuItemAddLogItem_Click(object sender, EventArgs e) => InsertItem(new LoggingRecordItem(ReportAction.Log, ReportLevel.Info, string.Empty, String.Empty, String.Empty, CurrentRecordTable, null), true);

    private void toolStripMenuItemAddReportScreenshot_Click(object sender, EventArgs e) => InsertItem(new LoggingRecordItem(ReportAction.ActionScreenshot, ReportLevel.Info, string.Empty, String.Empty, String.Empty, CurrentRecordTable, null), true);

    private void toolStripMenuItemAddReportSnapshot_Click(object sender, EventArgs e) => InsertItem(new LoggingRecordItem(ReportAction.Snapshot, ReportLevel.Info, string.Empty, String.Empty, String.Empty, CurrentRecordTable, null), true);

    /// <summary>
    /// Created with a fixed address and browser name and its boolean options preset.
    /// </summary>
    private void toolStripMenuItemAddOpenWebItem_Click(object sender, EventArgs e) => InsertItem(new OpenWebsiteRecordItem(Duration.Zero, "http://www.demo-site.example", "IE", string.Empty, false, false, false, false, false, false, false, true, String.Empty, CurrentRecordTable), true);

    private void toolStripMenuItemAddRunAppItem_Click(object sender, EventArgs e) => InsertItem(new RunApplicationRecordItem(Duration.Zero, "yourapp", string.Empty, string.Empty, false, string.Empty, CurrentRecordTable), true);

    private void toolStripMenuItemAddInvokeItem_Click(object sender, EventArgs e) => InsertItem(new InvokeActionRecordItem(Duration.Zero, null, null, String.Empty, CurrentRecordTable), true);

    private void toolStripMenuItemAddGetValueItem_Click(object sender, EventArgs e) => InsertItem(new GetValueRecordItem(Duration.Zero, null, String.Empty, String.Empty, null, String.Empty, CurrentRecordTable), true);

    private void toolStripMenuItemAddSetValueItem_Click(object sender, EventArgs e) => InsertItem(new SetValueRecordItem(Duration.Zero, null, String.Empty, String.Empty, String.Empty, CurrentRecordTable), true);

    /// <summary>
    /// Waits for existence with a 5000 ms timeout and no element yet.
    /// </summary>
    private void toolStripMenuItemAddWaitForItem_Click(object sender, EventArgs e) => InsertItem(new WaitForRecordItem(Duration.Zero, Duration.FromMilliseconds(5000), WaitForRecordItem.WaitForAction.Exists, null, "", CurrentRecordTable), true);

    private void toolStripMenuItemAddCloseApp_Click(object sender, EventArgs e) => InsertItem(new CloseApplicationRecordItem(Duration.Zero, null, CloseApplicationRecordItem.AppCloseMethod.ByCloseMessage, "", CurrentRecordTable), true);

    /// <summary>
    /// The separator's header text starts as a fixed string.
    /// </summary>
    private void toolStripMenuItemAddSepItem_Click(object sender, EventArgs e) => InsertItem(new SeparatorRecordItem("Header text", CurrentRecordTable), true);


    private void imageButtonSettings_MouseClick(object sender, MouseEventArgs e)
    {
        // Only left clicks open the configuration dialog.
        if(e.Button != System.Windows.Forms.MouseButtons.Left)
        {
            return;
        }
        // Namespace editing is on only when showNewOpenSave is set and the host mode is not
        // StudioWithProject; for example, showNewOpenSave true in HostMode.StudioWithProject gives
        // false.
        var configurationDialog = new ConfigurationDialog
        {
            NameSpaceEditingEnabled = showNewOpenSave && hostMode != HostMode.StudioWithProject,
            Config = Configuration.Current,
            ShowRecorderConfig = true,
            CurrentRecordTable = CurrentRecordTable,
            ShowRepoConfig = true,
            CurrentRepository = CurrentRepository
        };
        // The list is rebuilt after any result except Cancel, and never while the control is
        // read-only.
        if(configurationDialog.ShowDialog(this) != DialogResult.Cancel && !IsReadOnly)
        {
            UpdateListFromRecordTable(true);
        }
    }

    private void imageButtonVars_MouseClick(object sender, MouseEventArgs e)
    {
        if(e.Button != System.Windows.Forms.MouseButtons.Left)
        {
            return;
        }
        // Only left clicks open the variable store editor, which is called here with null.
        OpenVariableStoreEditorForm(null);
    }

    #region Item insertion messages
    /// <summary>
    /// Wraps one item in a one-element list, so single and batch drops share one path.
    /// </summary>
    private void BindAndInsertDroppedItem(ElementRecordItem eri) => BindAndInsertDroppedItems([eri]);

    /// <summary>
    /// For each item, looks up its element in the current repository. With no match, it tracks a
    /// new-repository-item drop and hands the info to the repository editor's PerformDrop;
    /// otherwise it copies the found entry's Id into the item's info. Every item is inserted at
    /// dropTargetIndex, and InsertItemAt's last argument is true only for the final item, so three
    /// items give false, false, true.
    /// </summary>
    private void BindAndInsertDroppedItems(IList<ElementRecordItem> eris)
    {
        for(var count = 0; count < eris.Count; count++)
        {
            var eri = eris[count];
            // first we need to find the element in repository and set the ID accordingly
            var entry = eri.BindToRepository(CurrentRepository);
            if(entry == null)
            {
                RxTelemetry.Client.Track(RxTrackedEvents.AddRecordItem.Event(RxTrackedEvents.AddRecordItem.Trigger.DragDropNewRepositoryItem, eri.GetType().Name));
                repositoryEditor.PerformDrop(eri.Info, true, true);
            }
            else
            {
                RxTelemetry.Client.Track(RxTrackedEvents.AddRecordItem.Event(RxTrackedEvents.AddRecordItem.Trigger.DragDrop, eri.GetType().Name));
                eri.Info.Id = entry.Id;
            }
            InsertItemAt(eri, dropTargetIndex, count == eris.Count - 1);
            // After the loop this holds the last inserted item.
            currentlySelectedRecordItem = eri;
        }
        // The infos are reset and the lock is released before Close, because the Closing handler
        // cancels the close while dropDownLocked is true. Handlers that call
        // BindAndInsertDroppedItem once per item hit this reset after each item. They loop over
        // their own dropInfos reference, so the reset does not end their loop early.
        getDropElementInfos = emptyGetDropElementInfos();
        dropDownLocked = false;
        contextMenuStripDropSelect.Close();
    }

    private void toolStripMenuItemDropMouse_Click(object sender, EventArgs e)
    {
        // With no infos there is nothing to insert. Every drop handler below starts with this
        // check and then reverses the info list before building its items.
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        // calculate the middle of the element
        var rect = dropInfos[0].Element != null ? dropInfos[0].Element.ScreenRectangle : Rectangle.Empty;
        var location = rect.Location;
        location.Offset(rect.Width / 2, rect.Height / 2);
        var eris = new List<ElementRecordItem>();
        foreach(var v in dropInfos)
        {
            var mri = new MouseRecordItem(Duration.Copy(Configuration.Current.Recorder.MouseActionTime),
                                          MouseButtons.Left, Configuration.Current.Recorder.MouseMoveTime,
                                          location,
                                          Ranorex.Location.Center,
                                          v, MouseAction.Click, String.Empty,
                                          CurrentRecordTable, null, System.Drawing.Rectangle.Empty);
            eris.Add(mri);
        }
        // Unlike the other drop handlers, this one inserts all items in a single batch call, so
        // only the last item gets the final flag.
        BindAndInsertDroppedItems(eris);
        SelectDroppedItems(dropInfos);
    }

    private void SelectDroppedItems(List<ElementInfo> dropElementInfos)
    {
        // Selects a contiguous range starting at the drop index, one entry per info:
        // dropTargetIndex 3 with two infos selects 3 and 4.
        int[] indexes = Enumerable.Range(dropTargetIndex, dropElementInfos.Count).ToArray();
        SelectRecordingItems(indexes);
    }

    private void toolStripMenuItemDropTouchEvent_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Each touch item starts as a Down event at the centre of the element. It is flagged
            // remote only when the element exists and reports IsRemote.
            var tri = new TouchRecordItem(new Ranorex.Core.Recorder.Touch.TouchEvent(Ranorex.Core.Recorder.Touch.TouchEvent.TouchTypes.Down, 0, Ranorex.Location.Center),
                                          Configuration.Current.Recorder.MouseActionTime, info,
                                          String.Empty, false, string.Empty, recordTable, new Rectangle(),
                                          info.Element?.IsRemote == true, false);
            BindAndInsertDroppedItem(tri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropSwipe_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Builds a default swipe item for the record table, then sets this info on it.
            var sri = Ranorex.Core.Recorder.Touch.SwipeRecordItem.CreateDefault(recordTable);
            sri.Info = info;
            BindAndInsertDroppedItem(sri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropKey_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Each keyboard item presses Ctrl+A on its element, using the configured key action
            // time for its timing values.
            var kri =
                    new Core.Recorder.KeyboardRecordItem(Configuration.Current.
                                                 Recorder.KeyActionTime, Keys.Control | Keys.A, KeyAction.Press,
                                                 Configuration.Current.Recorder.KeyActionTime,
                                                 0, String.Empty, CurrentRecordTable, true, info);
            BindAndInsertDroppedItem(kri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropKs_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Each sequence item types a fixed text into its element.
            var ksri =
                    new KeyboardSequenceRecordItem(Configuration.Current.Recorder.KeyActionTime, "yourtext",
                                                 string.Empty, CurrentRecordTable, info);
            BindAndInsertDroppedItem(ksri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropMkp_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Each remote keyboard item sends {BACK} to its element.
            var kri = new RemoteKeyboardRecordItem("{BACK}", Configuration.Current.Recorder.KeyActionTime, info, string.Empty, null, String.Empty, recordTable, default(Rectangle));
            BindAndInsertDroppedItem(kri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropVal_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Each validation item starts as AttributeEqual with fixed attribute and value
            // strings.
            var vri =
                    new ValidationRecordItem(Duration.Zero, info,
                                             ValidationAction.AttributeEqual, "(Choose)", "yourValue", CurrentRecordTable);
            BindAndInsertDroppedItems([vri]);
        }
        SelectDroppedItems(dropInfos);
    }

    /// <summary>
    /// Returns the info of the first element item in the current record table whose Id matches and
    /// whose Element is set; returns null when no item matches.
    /// </summary>
    private ElementInfo? GetElementInfoForItemId(Guid id)
    {
        foreach(var ri in CurrentRecordTable.RecordedItems)
        {
            if(ri is ElementRecordItem eri)
            {
                var info = eri.Info;
                if(info != null && info.Id == id && info.Element != null)
                {
                    return info;
                }
            }
        }
        return null;
    }

    private void toolStripMenuItemDropInvokeSubitem_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // The clicked subitem's Tag holds the ActionInfo to invoke.
            var action = (ActionInfo)((ToolStripItem)sender).Tag;
            var iari = new InvokeActionRecordItem(Duration.Zero, info, action, "", CurrentRecordTable);
            BindAndInsertDroppedItem(iari);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropGetSubitem_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // The clicked subitem's Tag holds the name of the attribute to read.
            var attribute = (string)((ToolStripItem)sender).Tag;
            var gri = new GetValueRecordItem(Duration.Zero, info, attribute, string.Empty, null, "", CurrentRecordTable);
            BindAndInsertDroppedItem(gri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropSetSubitem_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Called here for its out element. The value starts as a fixed string. It is replaced
            // by the element's current value of the tagged attribute, converted to text, when the
            // element, the attribute name and that value are all present.
            CurrentRecordTable.GetDefaultAttributeName(info, true, out var element);
            var attribute = (string)((ToolStripItem)sender).Tag;
            var value = "yourValue";
            if(element != null && !string.IsNullOrEmpty(attribute))
            {
                var valueOfAttribute = element.GetAttributeValue(attribute);
                if(valueOfAttribute != null)
                {
                    value = ValueConverter.ToString(valueOfAttribute);
                }
            }
            var sri = new SetValueRecordItem(Duration.Zero, info, attribute, value, string.Empty, CurrentRecordTable);
            BindAndInsertDroppedItem(sri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropCloseApp_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Closes by close message.
            var cari = new CloseApplicationRecordItem(Duration.Zero, info, CloseApplicationRecordItem.AppCloseMethod.ByCloseMessage, "", CurrentRecordTable);
            BindAndInsertDroppedItem(cari);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropWfc_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Waits for existence with a 5000 ms timeout.
            var wfri = new WaitForRecordItem(Duration.Zero, Duration.FromMilliseconds(5000), WaitForRecordItem.WaitForAction.Exists, info, "", CurrentRecordTable);
            BindAndInsertDroppedItem(wfri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropReportScreenshot_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Each info gets an action screenshot logging item at Info level.
            var ri = new LoggingRecordItem(ReportAction.ActionScreenshot, ReportLevel.Info, string.Empty, String.Empty, String.Empty, CurrentRecordTable, info);
            BindAndInsertDroppedItem(ri);
        }
        SelectDroppedItems(dropInfos);
    }

    private void toolStripMenuItemDropReportSnapshot_Click(object sender, EventArgs e)
    {
        if(getDropElementInfos().Count < 1)
        {
            return;
        }
        var dropInfos = getDropElementInfos(); dropInfos.Reverse();
        foreach(var info in dropInfos)
        {
            // Each info gets a snapshot logging item at Info level.
            var ri = new LoggingRecordItem(ReportAction.Snapshot, ReportLevel.Info, string.Empty, String.Empty, String.Empty, CurrentRecordTable, info);
            BindAndInsertDroppedItem(ri);
        }
        SelectDroppedItems(dropInfos);
    }

    #endregion

    private void contextMenuStripDropSelect_Closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        // While dropDownLocked is set, the drop menu refuses to close; tmr_Tick and
        // BindAndInsertDroppedItems both clear the flag.
        if(dropDownLocked)
        {
            e.Cancel = true;
        }
    }

    /// <summary>
    /// The reset is posted with BeginInvoke, so the infos are cleared after the Closed event
    /// returns rather than during it.
    /// </summary>
    private void contextMenuStripDropSelect_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        => BeginInvoke((MethodInvoker)(() => getDropElementInfos = emptyGetDropElementInfos()));

    private void tmr_Tick(object sender, EventArgs e)
    {
        // One-shot: on its first tick the handler detaches itself, stops its timer and unlocks the
        // drop menu.
        var timer = (Timer)sender;
        timer.Tick -= tmr_Tick;
        timer.Enabled = false;
        dropDownLocked = false;
    }

    private Element? FindElement(string searchPath)
    {
        // Searches from the element engine's root element and returns the first match, or null
        // when nothing is found.
        var path = new RxPath(searchPath);
        var found = ElementEngine.Instance.RootElement.Find(path);
        if(found.Count > 0)
        {
            return found[0];
        }
        return null;
    }
    #endregion

    #region Mobile action messages

    private void toolStripMenuItemAddTouchEvent_Click(object sender, EventArgs e)
    {
        // Create TouchEvents
        var touchEvent = new Ranorex.Core.Recorder.Touch.TouchEvent(Ranorex.Core.Recorder.Touch.TouchEvent.TouchTypes.Down, 0, Ranorex.Location.Center);
        // A touch Down at the centre with no element info yet.
        var tri = new TouchRecordItem(touchEvent, Configuration.Current.Recorder.MouseActionTime, null, String.Empty,
                                      false, string.Empty, recordTable, default(Rectangle), false, false);
        InsertItem(tri, true);
    }

    private void toolStripButtonMobileDevices_Click(object sender, EventArgs e)
    {
        // With the WebDriver feature flag on, the plugin pad is shown instead of the device
        // manager.
        if(Ranorex.Libs.FeatureFlags.WebDriver)
        {
            OnShowPluginPad(sender, e);
            return;
        }
        DialogResult result = RemoteServiceLocator.Service.CreateControl<IRemoteConfigurationControl>().ShowDeviceManager(this);
        // Only a result other than Cancel or Abort refreshes the remote service.
        if(result != DialogResult.Cancel && result != DialogResult.Abort)
        {
            // on configuration change -> refresh provider and query for apps again
            RemoteServiceLocator.Service.Refresh();
        }
    }

    private void runMobileAppToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Starts with empty strings and the item type's default duration.
        var item = new RunMobileAppRecordItem(String.Empty, string.Empty, true, RunMobileAppRecordItem.DefaultDuration, string.Empty, null, recordTable, string.Empty);
        InsertItem(item, true);
    }

    private void keyPressToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var item = new RemoteKeyboardRecordItem("{BACK}", Configuration.Current.Recorder.KeyActionTime, null, string.Empty, null, String.Empty, recordTable, default(Rectangle));
        InsertItem(item, true);
    }

    private void toolStripMenuItemDeployAPK_Click(object sender, EventArgs e)
    {
        // Starts with empty paths and the item type's default timeout and duration.
        var item = new DeployApkRecordItem(String.Empty, String.Empty, true, DeployApkRecordItem.DefaultTimeout, DeployApkRecordItem.DefaultDuration, String.Empty, recordTable);
        InsertItem(item, true);
    }

    private void toolStripMenuItemSwipeGesture_Click(object sender, EventArgs e)
    {
        var item = Ranorex.Core.Recorder.Touch.SwipeRecordItem.CreateDefault(recordTable);
        InsertItem(item, true);
    }

    private void replayToHereMenuItem_Click(object sender, EventArgs e)
    {
        // Needs a selection. The run is tracked as a context-menu replay, open item editors are
        // hidden, and replay runs from index 0 to the first selected index.
        if(lvItems.SelectedIndices.Count > 0)
        {
            RxTelemetry.Client.Track(RxTrackedEvents.RunTest.Event(RxTrackedEvents.RunTest.Type.Replay, ideService.RunWithDebugger, RxTrackedEvents.RunTest.Trigger.ContextMenu));
            HideListViewItemEditorsInternal();
            SetupAndRunReplay(0, lvItems.SelectedIndices[0], true);
        }
    }

    private void deployIOSAppToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var item = new DeployIosAppRecordItem(String.Empty, string.Empty, String.Empty, DeployIosAppRecordItem.DefaultDuration, String.Empty, recordTable);
        InsertItem(item, true);
    }

    private void toolStripMenuItemDeviceOrientation_Click(object sender, EventArgs e)
    {
        // Starts as landscape right.
        var item = new DeviceOrientationRecordItem(DeviceOrientation.LandscapeRight, DeviceOrientationRecordItem.DefaultDuration, null, String.Empty, String.Empty, recordTable, default(Rectangle), true);
        InsertItem(item, true);
    }
    #endregion

    private void toolStripMenuItemAddNewAction_DropDownOpening(object sender, EventArgs e)
    {
        // Records the toolbar as the trigger for later add-item telemetry, then rebuilds the
        // dropdown's action items.
        recentTelemetryAddRecordItemTrigger = RxTrackedEvents.AddRecordItem.Trigger.Toolbar;
        UpdateActionDropdownItems();
    }

    private void contextMenuStripNew_Opening(object sender, EventArgs e)
    {
        // Records the context menu as the trigger for later add-item telemetry, then rebuilds the
        // action items.
        recentTelemetryAddRecordItemTrigger = RxTrackedEvents.AddRecordItem.Trigger.ContextMenu;
        UpdateActionDropdownItems();
    }
}
