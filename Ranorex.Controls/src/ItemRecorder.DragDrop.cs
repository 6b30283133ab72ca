/*
 * Handles drag and drop for the recorder's item list and the drop menu that follows it. Dragging
 * rows packs the selected list items into a data object. The drag-enter handler picks Copy, Move
 * or None from the formats present. Dropped rows are moved to the target position. Dropped element
 * infos open a menu whose invoke, get, set and user-code entries are built from what all the
 * dropped elements have in common. Repository clipboard copies go through two ID remaps: old entry
 * ID to copied entry ID, then copied entry ID to the ID of the item written into the repository.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Repository;
using Ranorex.Controls.Utils;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs.Xml;
using Mouse = Ranorex.Mouse;
using NLog;

namespace Ranorex.Controls
{
	/// <summary>
	/// This control shows an <see cref="Ranorex.Core.Recorder.RecordTable"/>
	/// through a graphical interface of items and offers possibilities
	/// to manage elements and actions.
	/// </summary>
	public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, Ranorex.Controls.Infrastructure.IHasPropertyContent
	{
		#region Drag & Drop

		/// <summary>
		/// Gathers the ElementInfo of each ElementRecordItem and rewrites its Id in place through
		/// CopiedEntryIdMap, then hands the list to the overload for the second remap. Items that
		/// are not ElementRecordItems, or that have a null Info, are skipped. An ID missing from
		/// the map is logged, and the info is still added with its old ID.
		/// </summary>
		private void CopyRepoItems(RepoClipboardObject repoClipboardObject, IList<RecordItem> items)
		{
			var infos = new List<ElementInfo>();
			foreach (var item in items)
			{
				var recordItem = item as ElementRecordItem;

				if (recordItem == null)
					continue;

				var info = recordItem.Info;

				if (info == null)
					continue;

				Guid copiedId;
				if (repoClipboardObject.CopiedEntryIdMap.TryGetValue(info.Id, out copiedId))
				{
					info.Id = copiedId;
				}
				else
				{
					logger.Warn(() => $"Item with ID '{info.Id}' not found in copied entry id map.");
				}

				infos.Add(info);
			}

			CopyRepoItems(repoClipboardObject, infos);
		}

		/// <summary>
		/// Writes the clipboard object into the repository and gets back a map from entry ID to new
		/// item ID. Each info whose Id is in that map is repointed in place. Infos with unknown IDs
		/// keep their ID and only log a warning.
		/// </summary>
		private void CopyRepoItems(RepoClipboardObject repoClipboardObject, IList<ElementInfo> infos)
		{
			var copiedRepoItemMap =
				RepositoryEditor.CopyRepoClipboardObjectTo(repoClipboardObject);

			foreach (var info in infos)
			{
				Guid copiedId;
				if (copiedRepoItemMap.TryGetValue(info.Id, out copiedId))
				{
					info.Id = copiedId;
					continue;
				}

				var x = info.Id;
				logger.Warn(() => $"Item with ID '{x}' not found in copied repository item map.");
			}
		}

		private void DoDropForElementInfos(int targetIndex,
			List<ElementInfo> infos,
			Action onBeforeAddElementAction = null)
		{
			// A null or empty list returns before any state is set or the menu is shown.
			if (infos == null || infos.Count < 1)
				return; // nothing to do

			dropTargetIndex = targetIndex; // index to insert
			// The infos are handed out through a getter, so the optional callback runs only when
			// the getter is first called, not when the menu opens.
			getDropElementInfos = () =>
			{
				// lazy evaluation
				if (onBeforeAddElementAction != null)
				{
					onBeforeAddElementAction();
					// Clearing the captured callback makes it run at most once, however often the
					// getter is called.
					onBeforeAddElementAction = null;
				}
				return infos;
			};

			// show popup menu
			dropDownLocked = true;
			// The menu entries depend on the dropped infos, so they are rebuilt before the menu is
			// shown at the cursor.
			PrepareSelectSubitems(infos);
			contextMenuStripDropSelect.Show(Mouse.Position);
			
			// A WinForms timer with a 300 ms interval is started here and calls tmr_Tick. It is
			// not stored in a field, so the handler gets it only as the sender.
			System.Windows.Forms.Timer tmr = new System.Windows.Forms.Timer();
			tmr.Interval = 300;
			tmr.Tick += tmr_Tick;
			tmr.Enabled = true;
		}

		/// <summary>
		/// Is true if at least one info is not remote. An empty list gives false.
		/// </summary>
		bool ContainsLocalElement(List<ElementInfo> infos)
		{
			return infos.Exists(x => !IsRemoteElement(x));
		}

		/// <summary>
		/// Is true if at least one info is remote. An empty list gives false, so both checks are
		/// false for no infos.
		/// </summary>
		bool ContainsRemoteElement(List<ElementInfo> infos)
		{
			return infos.Exists(x => IsRemoteElement(x));
		}

		/// <summary>
		/// Checks if the given element is a remote element,
		/// i.e. if it has a mobile capability.
		/// </summary>
		/// <returns><c>true</c>, if it is a remote element, <c>false</c> otherwise.</returns>
		/// <param name="info">The Element informations for some element</param>
		bool IsRemoteElement(ElementInfo info)
		{
			Element element = null;
			var capabilities = recordTable.GetCapabilities(info, true, out element);

			foreach (var capability in capabilities)
			{
				// Capability names are compared without regard to case. Either of the two mobile
				// names is enough to count as remote.
				if (capability.Name.Equals("mobileuielement", StringComparison.InvariantCultureIgnoreCase) ||
					capability.Name.Equals("mobileapp", StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the Invoke, Get and Set submenus from the actions and attributes shared by
		/// every dropped info. It then sets the local/remote visibility of the top-level entries
		/// and the user-code entries. The four submenus are cleared first so that earlier drops
		/// leave no entries behind.
		/// </summary>
		private void PrepareSelectSubitems(List<ElementInfo> infos)
		{
			List<ToolStripItem> invokeItems = new List<ToolStripItem>();
			List<ToolStripItem> dynamicInvokeItems = new List<ToolStripItem>();
			List<ToolStripItem> getItems = new List<ToolStripItem>();
			List<ToolStripItem> dynamicGetItems = new List<ToolStripItem>();
			List<ToolStripItem> setItems = new List<ToolStripItem>();
			List<ToolStripItem> dynamicSetItems = new List<ToolStripItem>();

			toolStripMenuItemDropInvoke.DropDownItems.Clear();
			toolStripMenuItemDropGet.DropDownItems.Clear();
			toolStripMenuItemDropSet.DropDownItems.Clear();
			toolStripMenuItemDropUserCode.DropDownItems.Clear();

			string lastCapa = null;
			// Aggregate folds the per-info collections with an intersection by name text, so only
			// actions present on all infos remain. Aggregate without a seed throws on an empty
			// sequence.
			foreach (var action in
				CurrentRecordTable.GetFilteredActionsFromInfos(infos, false).Aggregate(
					(akk, next) => akk.Intersect<ActionInfo>(next, (x, y) => x.Name.ToString().Equals(y.Name.ToString()))))
			{
				// Puts a separator between groups of capabilities. For the sequence Button,
				// Button, Text, one separator goes before Text. No separator follows a Dynamic
				// entry.
				if (lastCapa != null && lastCapa != "Dynamic" && lastCapa != action.CapabilityName)
					invokeItems.Add(new ToolStripSeparator());

				ToolStripMenuItem item = new ToolStripMenuItem(action.ToString());
				// Invoke entries carry the ActionInfo itself in Tag, while get and set entries
				// carry only the attribute name.
				item.Tag = action;
				item.Click += toolStripMenuItemDropInvokeSubitem_Click;

				// Dynamic entries are held apart and later grouped under their own submenu.
				if (action.CapabilityName != "Dynamic")
					invokeItems.Add(item);
				else
					dynamicInvokeItems.Add(item);
				lastCapa = action.CapabilityName;
			}

			lastCapa = null;
			// Set attributes use the first flag as true, and the get loop below uses false. The
			// same intersection by name applies to both.
			foreach (var attribute in
				CurrentRecordTable.GetAttributesFromInfos(infos, true, false).Aggregate(
					(akk, next) => akk.Intersect<AttributeInfo>(next, (x, y) => x.Name.ToString().Equals(y.Name.ToString()))))
			{
				if (lastCapa != null && lastCapa != "Dynamic" && lastCapa != attribute.CapabilityName)
					setItems.Add(new ToolStripSeparator());
				ToolStripMenuItem item = new ToolStripMenuItem(attribute.Name.ToString());
				item.Tag = attribute.Name.ToString();
				item.Click += toolStripMenuItemDropSetSubitem_Click;
				if (attribute.CapabilityName != "Dynamic")
					setItems.Add(item);
				else
					dynamicSetItems.Add(item);
				lastCapa = attribute.CapabilityName;
			}

			lastCapa = null;
			foreach (var attribute in
				CurrentRecordTable.GetAttributesFromInfos(infos, false, false).Aggregate(
					(akk, next) => akk.Intersect<AttributeInfo>(next, (x, y) => x.Name.ToString().Equals(y.Name.ToString()))))
			{
				if (lastCapa != null && lastCapa != "Dynamic" && lastCapa != attribute.CapabilityName)
					getItems.Add(new ToolStripSeparator());
				ToolStripMenuItem item = new ToolStripMenuItem(attribute.Name.ToString());
				item.Tag = attribute.Name.ToString();
				item.Click += toolStripMenuItemDropGetSubitem_Click;
				if (attribute.CapabilityName != "Dynamic")
					getItems.Add(item);
				else
					dynamicGetItems.Add(item);
				lastCapa = attribute.CapabilityName;
			}
			
			// A change of capability just before a Dynamic entry can leave a separator at the end
			// of a list. Only that one trailing separator is removed.
			if (getItems.Count > 0 && getItems[getItems.Count - 1] is ToolStripSeparator)
				getItems.RemoveAt(getItems.Count - 1);
			if (setItems.Count > 0 && setItems[setItems.Count - 1] is ToolStripSeparator)
				setItems.RemoveAt(setItems.Count - 1);
			if (invokeItems.Count > 0 && invokeItems[invokeItems.Count - 1] is ToolStripSeparator)
				invokeItems.RemoveAt(invokeItems.Count - 1);

			// When no attribute is shared, a single Custom entry keeps the Get and Set submenus
			// from being empty. Invoke has no such fallback.
			if (getItems.Count == 0)
			{
				ToolStripMenuItem customItem = new ToolStripMenuItem("Custom");
				customItem.Tag = "Custom";
				customItem.Click += toolStripMenuItemDropGetSubitem_Click;
				getItems.Add(customItem);
			}
			if (setItems.Count == 0)
			{
				ToolStripMenuItem customItem = new ToolStripMenuItem("Custom");
				customItem.Tag = "Custom";
				customItem.Click += toolStripMenuItemDropSetSubitem_Click;
				setItems.Add(customItem);
			}
			// Dynamic entries are appended last, inside a submenu named Dynamic.
			if (dynamicGetItems.Count > 0)
			{
				var dynamicGetSubmenu = new ToolStripMenuItem("Dynamic");
				dynamicGetSubmenu.DropDownItems.AddRange(dynamicGetItems.ToArray());
				getItems.Add(dynamicGetSubmenu);
			}
			if (dynamicSetItems.Count > 0)
			{
				var dynamicSetSubmenu = new ToolStripMenuItem("Dynamic");
				dynamicSetSubmenu.DropDownItems.AddRange(dynamicSetItems.ToArray());
				setItems.Add(dynamicSetSubmenu);
			}
			if (dynamicInvokeItems.Count > 0)
			{
				var dynamicInvokeSubmenu = new ToolStripMenuItem("Dynamic");
				dynamicInvokeSubmenu.DropDownItems.AddRange(dynamicInvokeItems.ToArray());
				invokeItems.Add(dynamicInvokeSubmenu);
			}
			toolStripMenuItemDropInvoke.DropDownItems.AddRange(invokeItems.ToArray());

			toolStripMenuItemDropGet.DropDownItems.AddRange(getItems.ToArray());

			toolStripMenuItemDropSet.DropDownItems.AddRange(setItems.ToArray());

			// Top-level entries tagged local are hidden if any remote element was dropped, and
			// entries tagged remote are hidden if any local one was. With a mixed drop both kinds
			// are hidden, and untagged entries stay visible.
			var visibleTargets = new HashSet<string>();
			bool containsRemoteElement = ContainsRemoteElement(infos);
			bool containsLocalElement = ContainsLocalElement(infos);

			if (containsRemoteElement)
				visibleTargets.Add("local");
			if (containsLocalElement)
				visibleTargets.Add("remote");

			foreach (var menuItem in contextMenuStripDropSelect.Items)
			{
				if (((ToolStripItem)menuItem).Tag == null)
				{
					((ToolStripItem)menuItem).Visible = true;
					continue;
				}

				((ToolStripItem)menuItem).Visible = !visibleTargets.Contains((string)((ToolStripItem)menuItem).Tag);
			}

			// This separator is hidden only for a mixed local and remote drop.
			toolStripSeparator14.Visible = !(containsLocalElement && containsRemoteElement);
			// User-code entries are shown only in this host mode, and they are built from the
			// first dropped info alone.
			var drawUserCodeItems = this.HostMode == HostMode.StudioWithProject;
			toolStripMenuItemDropUserCode.Visible =
				toolStripSeparatorDropAboveUserCode.Visible = drawUserCodeItems;

			if (drawUserCodeItems)
				PrepareUserCodeSelectSubitems(infos.First());

			// handle mobile specific method
			toolStripMenuItemDropSetDeviceOrientation.Visible = lastCapa == "MobileApp";
	}

        /// <param name="info">Can be null</param>
        private void PrepareUserCodeSelectSubitems(ElementInfo info)
		{
			// Fills the user-code submenu that PrepareSelectSubitems cleared. Select-from-library
			// comes first, tagged with the info, then four fixed entries, then existing methods
			// filtered for the info. The drop-down keeps its width but is capped at 600 pixels
			// high.
			var selectFromLibraryItem = new ToolStripMenuItem(
				Resources.SelectFromLibrary,
				Images.UserCode_Library16,
				toolStripMenuItemAddExistingUsercodeItem_Click)
			{ Tag = info };

			toolStripMenuItemDropUserCode.DropDownItems
				.AddRange(new ToolStripItem[]
				{
					selectFromLibraryItem,									
					toolStripMenuItemDropUserCodeRepoItemInfo,
					toolStripMenuItemDropUserCodeWithReturnRepoItemInfo,
					toolStripMenuItemDropUserCodeAdapter,
					toolStripMenuItemDropUserCodeWithReturnAdapter
				});

			var subItems = GetExistingMethodSubItems(info);
			toolStripMenuItemDropUserCode.DropDownItems.AddRange(subItems.ToArray());

			toolStripMenuItemDropUserCode.DropDown.MaximumSize = new Size(
				toolStripMenuItemDropUserCode.DropDown.MaximumSize.Width,
				600);

			WinFormsThemeManager.Apply(toolStripMenuItemDropUserCode.Owner);
		}
        
		/// <summary>
		/// Replaces the drop-down of the given item with library, new-method and
		/// new-method-with-return entries, then the existing methods without an element filter. It
		/// does nothing outside the project host mode. The width cap is taken from the user-code
		/// drop item, not from the target.
		/// </summary>
		void AddNewUserCodeSubItems(ToolStripMenuItem targetItem)
		{
			if (HostMode != HostMode.StudioWithProject)
				return;

			var items = new List<ToolStripItem>();
			var newMethodItem = new ToolStripMenuItem(
				Resources.NewUserCodeMethod,
				Images.UserCode_NewMethod16, toolStripMenuItemAddUsercodeItem_Click);

			var newMethodWithReturnItem = new ToolStripMenuItem(
				Resources.NewUserCodeMethodWithReturn,
				Images.UserCode_NewMethod16, toolStripMenuItemAddUsercodeItemWithReturn_Click);

			var selectFromLibraryItem = new ToolStripMenuItem(
				Resources.SelectFromLibrary,
				Images.UserCode_Library16, toolStripMenuItemAddExistingUsercodeItem_Click);

			items.Add(selectFromLibraryItem);
			items.Add(newMethodItem);
			items.Add(newMethodWithReturnItem);

			var subItems = GetExistingMethodSubItems();
			items.AddRange(subItems);

			targetItem.DropDownItems.Clear();
			targetItem.DropDownItems.AddRange(items.ToArray());

			targetItem.DropDown.MaximumSize = new Size(
				toolStripMenuItemDropUserCode.DropDown.MaximumSize.Width,
				600);

			WinFormsThemeManager.Apply(targetItem.Owner);
		}

        /// <param name="info">Can be null</param>
        private List<ToolStripItem> GetExistingMethodSubItems(ElementInfo info = null)
		{
			var currentUserCodeItems = new List<ToolStripItem>();
			var filterByElement = info != null;

			var methodInfoStandardValues =
				UserCodeRecordItem.GetMethodStandardValues(CurrentRecordTable, filterByElement, true);

			if (methodInfoStandardValues.Count == 0)
				return currentUserCodeItems;

			currentUserCodeItems.Add(new ToolStripSeparator());

			currentUserCodeItems.Add(
				new ToolStripMenuItem(filterByElement ? Resources.RelevantFilteredMethods : Resources.RecentlyUsedMethods)
				{ Enabled = false });
			
			foreach (var mi in methodInfoStandardValues)
			{
				var text = mi.ToString();
				var menuItem = new ToolStripMenuItem
				{
					Text = text.Length > 150 ? $"{text.Substring(0, 150)}..." : text,
					ToolTipText = text.Length > 150 ? text : null,
					Tag = mi
				};

				menuItem.Image = GetImage(mi.WrappedInfo);
				currentUserCodeItems.Add(menuItem);

				// With no element to bind, clicking a method entry adds the user-code item
				// directly.
				if (info == null)
				{
					menuItem.Click += toolStripMenuItemAddUsercodeItem_Click;
					continue;
				}

				// The binding icon comes from the repository entry if there is one, else from the
				// element's preferred capability, else the unknown-role icon.
				var imageToUse = Role.Unknown.Icon;
				var entry = CurrentRepository.GetEntryByInfo(info, false);
				if (entry != null)
				{
					imageToUse = RepositoryEntry.GetIcon(entry);
				}
				else if (info.Element != null)
				{
					imageToUse = info.Element.PreferredCapability.Icon;
				}

				var validArgs = new List<UserCodeMethodInfo.TypedArgument>();
				foreach (var arg in ((UserCodeMethodInfo.StandardValueWrapper)menuItem.Tag).WrappedInfo.Arguments)
				{
					// Each argument whose type is a repository-entry value type gets its own bind
					// entry. That entry is tagged with a one-element argument list, so it shares a
					// click handler with the bind-all entry.
					if (arg.IsValueTypeOfRepoEntry)
					{
						var item = new ToolStripMenuItem(
							$"Bind to {arg.Name} ({arg.Type.Name})"
						)
						{
							Image = imageToUse,
							Tag = new List<UserCodeMethodInfo.TypedArgument> { arg }
						};

						item.Click += toolStripMenuItemDropUserCodeRepoMethod_Click;
						validArgs.Add(arg);
						menuItem.DropDownItems.Add(item);
					}
				}

				// A bind-all entry appears only when two or more arguments can be bound. With two
				// such arguments the drop-down holds two bind entries, a separator and bind-all.
				if (validArgs.Count > 1)
				{
					menuItem.DropDownItems.Add(new ToolStripSeparator());

					var item = new ToolStripMenuItem("Bind to all arguments")
					{
						Tag = validArgs
					};

					item.Click += toolStripMenuItemDropUserCodeRepoMethod_Click;
					menuItem.DropDownItems.Add(item);
				}

				// A method with no bindable argument gets the add-user-code click. Otherwise the
				// method entry only opens its submenu.
				if (menuItem.DropDownItems.Count == 0)
					menuItem.Click += toolStripMenuItemAddUsercodeItem_Click;
			}

			return currentUserCodeItems;
		}

		/// <summary>
		/// Moves the dragged rows to the target row. The target is kept as its RecordItem and
		/// looked up again before each move, so every move uses the list item that currently shows
		/// that record.
		/// </summary>
		private void DoDropForListViewItems(DragEventArgs e, ListViewItem targetItem)
		{
			object[] items = e.Data.GetData("System.Windows.Forms.ListViewItem[]")
				as object[];
			if (items != null && items.Length > 0) // move to another position or index
			{
				List<RecordItem> movedItems = new List<RecordItem>();
				RecordItem oldTargetItem = targetItem != null ? targetItem.Tag as RecordItem : null;
				foreach (object olvItem in items)
				{
					RecordItem itm = (olvItem as ListViewItem).Tag as RecordItem;
					if (itm != null)
						movedItems.Add(itm);
				}
				// When the first dragged row lies above the target, the moves are done in reverse.
				// For example, rows 1 and 2 dropped on row 5 are moved as 2, then 1.
				if (targetItem != null &&
					(items[0] as ListViewItem).Index < targetItem.Index)
					movedItems.Reverse();
				foreach (RecordItem itma in movedItems)
				{
					targetItem = GetItemFromRecordItem(oldTargetItem);
					ListViewItem movedItem = GetItemFromRecordItem(itma);
					movedItem.Selected = false;
					MoveRecordItem(movedItem, targetItem, false);
				}
				// The moved records are selected again in one batched update, and the list is then
				// rebuilt from the record table.
				lvItems.SelectedItems.Clear();
				lvItems.BeginUpdate();
				foreach (RecordItem itmb in movedItems)
					GetItemFromRecordItem(itmb).Selected = true;
				lvItems.EndUpdate();
				UpdateListFromRecordTable(true);
			}
		}

		private void lvItems_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// The data object for the selection is extended with the raw ListViewItem array. The
			// drag-enter handler checks this format to tell an internal move apart.
			IDataObject data = GetDataObjectForSelectedItems();

			ListViewItem[] items = new ListViewItem[lvItems.SelectedItems.Count];
			lvItems.SelectedItems.CopyTo(items, 0);
			
			data.SetData("System.Windows.Forms.ListViewItem[]", items);

			lvItems.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
		}

		/// <summary>
		/// The effect starts as None and stays None while read-only. Element infos are copied.
		/// Record items from a different record table with a non-empty owner ID are copied. Rows
		/// from this list view are moved. A repository clipboard object is copied only if
		/// preprocessing yields at least one entry.
		/// </summary>
		private void lvItems_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			if (IsReadOnly)
				return;

			if (e.Data.GetDataPresent(typeof(ElementInfo).FullName))
			{
				e.Effect = DragDropEffects.Copy;
				return;
			}

			if (e.Data.GetDataPresent(RecordItemClipboardType))
			{
				var recordTableId = GetOwnerId(XmlDoc.CreateFromString(e.Data.GetData(RecordItemClipboardType) as string, false));
				if (recordTableId != Guid.Empty && this.CurrentRecordTable.Id != recordTableId)
				{
					e.Effect = DragDropEffects.Copy;
					return;
				}
				// record items from within the item recorder will be handled by other events (records are only moved)
			}

			// Record items from the same table fall through to here. Rows from another list view
			// leave the effect at None, and the repository check runs only when no row array is
			// present.
			if (e.Data.GetData("System.Windows.Forms.ListViewItem[]") is object[] olvItems
				&& olvItems.Length > 0)
			{
				if ((olvItems[0] as ListViewItem).ListView == lvItems) // move
					e.Effect = DragDropEffects.Move;
			}
			else if ((e.Data.GetData(typeof(RepoClipboardObject).FullName) is RepoClipboardObject repoClipboardObject))
			{
				var canCopy = PreProcessDropForRepoClipboardObject(repoClipboardObject, out _).Count >= 1;
                e.Effect = canCopy
                    ? DragDropEffects.Copy
                    : DragDropEffects.None;
            }
		}
		#endregion
	}
}
