using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Plugin.Mobile.Controls;
using StringTools2 = Ranorex.Libs.StringTools2;

namespace Ranorex.Controls
{
	/// <summary>
	/// Display recorded items in a list.
	/// </summary>

	internal class RecordItemListView : Ranorex.Controls.ListViewNF
	{
		private const int AttrButtonWidth = 45;
#pragma warning disable 169
		private System.Windows.Forms.ColumnHeader colIdx;
		private System.Windows.Forms.ColumnHeader colAction;
		private System.Windows.Forms.ColumnHeader colCustom1;
		private System.Windows.Forms.ColumnHeader colCustom2;
		private System.Windows.Forms.ColumnHeader colCustom3;
		private System.Windows.Forms.ColumnHeader colCustom4;
		private System.Windows.Forms.ColumnHeader colCustom5;
		private System.Windows.Forms.ColumnHeader colItemName;
		private System.Windows.Forms.ColumnHeader colComment;
		private System.Drawing.Font boldFont;
#pragma warning restore 169

		private bool inUpdateListFromRecordTableCall;
		private readonly CoalescedWorker saveSettingsWorker = new CoalescedWorker(5000);
		private readonly List<int> savedSelectedIndices = new List<int>();
		private readonly int[] minColumnWidths = new int[] { 40, 80, 125, 50, 80, 80, 80, 80, 80 };
		private readonly Color VarColor = VarComboBox.VarColor;

		private bool suspendColumnSizeTracking = true;

		public RecordItemListView()
		{
			ConfigureListView();
			ConfigureColumns();
			DrawColumnHeader += lvItems_DrawColumnHeader;
			DrawItem += lvItems_DrawItem;
			DrawSubItem += lvItems_DrawSubItem;
			BeginningColumnWidthChanging += lvItems_BeginningColumnWidthChanging;
			OverrideColumnWidthChange += lvItems_OverrideColumnWidthChange;
			ColumnWidthChanged += lvItems_ColumnWidthChanged;
			ColumnWidthChanging += lvItems_ColumnWidthChanging;
		}

		/// <summary>
		/// Determines if the item may be edited by the user or not.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Enables column width tracking to apply column width changes to the config.
		/// </summary>
		public void EnableColumnWidthTracking()
		{
			suspendColumnSizeTracking = false;
		}

		/// <summary>
		/// Loads current recordtable and updates listviewitems as needed.
		/// </summary>
		public void UpdateFromRecordTable(RecordTable currentRecordTable, bool restoreSelectionAndScrollPosition)
		{
			try
			{
				inUpdateListFromRecordTableCall = true;
				if (currentRecordTable == null
					|| currentRecordTable.RecordedItems.Count < 1)
				{
					Items.Clear();
					Invalidate();
					return;
				}

				int actionItemIndex = 0;

				lock (currentRecordTable.ItemLock)
				{
					BeginUpdate();

					// create a bulk list of new items to add after item updates
					var itemsToAdd = new List<ListViewItem>();

					// step over all new items
					for (int i = 0; i < currentRecordTable.RecordedItems.Count; i++)
					{
						// try getting an item, or a null if at the end of the list
						var lvItem = SafeGetLvItem(i);
						if (lvItem == null)
						{
							// create a temporary item to add to after item updates
							lvItem = new ListViewItem();
							itemsToAdd.Add(lvItem); // store it to add after all item updates
						}
						else
						{
							// we must do this to prevent flickering
							lvItem.Selected = false;
						}
						RecordItem lri = currentRecordTable.RecordedItems[i];
						
						var itemIndex = (actionItemIndex + 1).ToString();
						lvItem.Text = lri.Optional ? "[" + itemIndex + "]" : itemIndex;
						lvItem.Tag = lri;
						lvItem.ImageKey = lri.GetType().Name;
						UpdateSingleItem(lvItem, lri);
						if (!(lri is SeparatorRecordItem))
						{
							actionItemIndex++;
						}
					}
					int newCount = currentRecordTable.RecordedItems.Count;

					int lviRemCount = Items.Count - newCount;
					for (int i = 0; i < lviRemCount; i++)
					{
						Items.RemoveAt(newCount);
					}

					// add any new items to the (possibly empty?) end of the list
					if (itemsToAdd.Count > 0)
					{
						Items.AddRange(itemsToAdd.ToArray());
					}

					if (restoreSelectionAndScrollPosition)
					{
						ListViewItem savedFocus = FocusedItem;
						var focusedItemIndex = savedFocus?.Index ?? -1;
						RestorePreviousSelection();

						if (SelectedItems.Count == 0)
						{
							// we must do it this way to force a refresh after the listview lost focus
							FocusedItem = null;
						}
						else if (SelectedItems.Count == 1)
						{
							FocusedItem = SelectedItems[0];
						}
						else if (focusedItemIndex >= 0 && focusedItemIndex < Items.Count)
						{
							FocusedItem = Items[focusedItemIndex];
						}

						// Only make the first item visible in case multiple items are selected
						// (e.g. user multi-selected items by holding Shift - which we want to keep without interferring)
						if (SelectedItems.Count == 1 && !IsReadOnly)
						{
							EnsureVisible(SelectedItems[0].Index);
						}

						UpdateColumnHeaders();
					}

					EndUpdate();
				}

				Invalidate();
			}
			finally
			{
				inUpdateListFromRecordTableCall = false;
			}
		}

		/// <summary>
		/// Clears possibly saved selection.
		/// </summary>
		/// <param name="immediateClear">If <c>true</c> it clears immediately the SelectedItems collection otherwise not.</param>
		public void ClearSavedSelection(bool immediateClear)
		{
			if (immediateClear)
			{
				SelectedItems.Clear();
			}
			savedSelectedIndices.Clear();
		}

		/// <summary>
		/// Returns currently saved selection indices.
		/// </summary>
		/// <returns>the list with the selected indices.</returns>
		public List<int> GetSavedSelection()
		{
			return savedSelectedIndices;
		}

		/// <summary>
		/// Adds an index to the saved selection.
		/// </summary>
		public void AddToSavedSelection(int itemIndex)
		{
			savedSelectedIndices.Add(itemIndex);
		}

		/// <summary>
		/// Updates the column headers.
		/// </summary>
		public void UpdateColumnHeaders()
		{
			var oldValue = suspendColumnSizeTracking;
			suspendColumnSizeTracking = true;
			var selItem = SelectedItems.Count == 1 ? (SelectedItems[0].Tag as RecordItem) : null;
			SetDefaultColumnHeaders(!(selItem is SeparatorRecordItem));

			// no item selected
			if (selItem == null)
			{
				SetColumnHeaders("", "", "", "", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// mouse record item
			if (selItem is MouseRecordItem)
			{
				SetColumnHeaders("", "Button", "Action spot", "Repository item", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// mouse wheel record item
			if (selItem is MouseWheelRecordItem)
			{
				SetColumnHeaders("Orientation", "Delta", "", "", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// keyboard record item
			if (selItem is KeyboardRecordItem)
			{
				SetColumnHeaders("Key code", "", "", "Repository item", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			if (selItem is KeyboardSequenceRecordItem)
			{
				SetColumnHeaders("Sequence", "", "", "Repository item", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			if (selItem is ValidationRecordItem valItm)
			{
				// attribute record item
				if (valItm.Action == ValidationAction.AttributeTest
				    || valItm.Action == ValidationAction.AttributeAbove
				    || valItm.Action == ValidationAction.AttributeBelow
				    || valItm.Action == ValidationAction.AttributeBetween
				    || valItm.Action == ValidationAction.AttributeCompareToVariable
				)
				{
					SetColumnHeaders("", "Match name", "Match value", "Repository item", "", "");
					suspendColumnSizeTracking = oldValue;
					return;
				}

				if (valItm.Action == ValidationAction.ScreenshotTest || valItm.Action == ValidationAction.ScreenshotStore)
				{
					SetColumnHeaders("", "Screenshot name", "", "Repository item", "", "");
					suspendColumnSizeTracking = oldValue;
					return;
				}
				
				// screenshot record item
				SetColumnHeaders("", "", "", "Repository item", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			if (selItem is LoggingRecordItem loggingRecordItem)
			{
				var containsElement = loggingRecordItem.Action != ReportAction.Default;
				SetColumnHeaders(
						string.Empty,
						"Message",
						"Level",
						containsElement ? "Repository item" : string.Empty,
						"",
						"");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// get value recorditem
			if (selItem is GetValueRecordItem ) 
			{
				SetColumnHeaders("Name", "Variable", "Capture regex", "Repository item", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// set value recorditem
			if (selItem is SetValueRecordItem)
			{
				SetColumnHeaders("Name", "Value", "", "Repository item", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// invoke action recorditem
			if (selItem is InvokeActionRecordItem) 
			{
				var iArgs = (IArguments)selItem;
				var iRv = (IReturnVariable)selItem;
				bool hasRetVal = iRv.ReturnType != typeof(void);
				SetColumnHeaders(
						"Action name",
						hasRetVal ? $"Return value ({iRv.ReturnType})" : GetArgColumnHeader(0, iArgs),
						hasRetVal ? GetArgColumnHeader(0, iArgs) : GetArgColumnHeader(1, iArgs),
						"Repository item", "", "");
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// Default
			if (selItem is IRecordItem)
			{
				ColumnHeaders headers = ((IRecordItem)selItem).GetColumnHeaders();
				SetColumnHeaders(headers.FreeColumn0, headers.FreeColumn1, headers.FreeColumn2, headers.FreeColumn3, headers.FreeColumn4, headers.FreeColumn5);

				int currentColumn = 1;
				int columnLimit = selItem is UserCodeRecordItem ? 5 : 3;

				// insert return value colum if necessary
				IReturnVariable itemRetVar = selItem as IReturnVariable;
				if (itemRetVar != null && itemRetVar.ReturnType != typeof(void))
				{
					headers.InsertColumnAtPosition(currentColumn, $"Return value ({itemRetVar.ReturnType})");
					currentColumn++;
				}

				// insert repo item colum if necessary
				ElementRecordItem itemElem = selItem as ElementRecordItem;
				if (itemElem != null && itemElem.IsRepoBindingVisibleInUI)
				{
					headers.InsertColumnAtPosition(columnLimit, "Repository item", false);
					columnLimit--;
				}

				// insert argument colums if necessary
				IArguments itemIArgs = selItem as IArguments;
				if (itemIArgs != null)
				{
					int argNumber = 0;
					for (int i = currentColumn; i <= columnLimit; i++ )
					{
						headers.InsertColumnAtPosition(i, GetArgColumnHeader(argNumber, itemIArgs));
						argNumber++;
					}
				}
				
				SetColumnHeaders(headers.FreeColumn0, headers.FreeColumn1, headers.FreeColumn2, headers.FreeColumn3, headers.FreeColumn4, headers.FreeColumn5);
				suspendColumnSizeTracking = oldValue;
				return;
			}

			// no special record item
			SetColumnHeaders("", "", "", "", "", "");
			
			suspendColumnSizeTracking = oldValue;
		}

		/// <summary>
		/// Retores the column widths from <see cref="Configuration.Current">Configuration</see>.
		/// </summary>
		public void RestoreColumnWidthsFromConfig()
		{
			var oldValue = suspendColumnSizeTracking;

			try
			{
				suspendColumnSizeTracking = true;
				BeginUpdate();
				colIdx.Width = Configuration.Current.Get<int>("recorder.ui.colIdx.width");
				colAction.Width = Configuration.Current.Get<int>("recorder.ui.colAction.width");
				colCustom1.Width = Configuration.Current.Get<int>("recorder.ui.colCustom1.width");
				colCustom2.Width = Configuration.Current.Get<int>("recorder.ui.colCustom2.width");
				colCustom3.Width = Configuration.Current.Get<int>("recorder.ui.colCustom3.width");
				colCustom4.Width = Configuration.Current.Get<int>("recorder.ui.colCustom4.width");
				colCustom5.Width = Configuration.Current.Get<int>("recorder.ui.colCustom5.width");
				colItemName.Width = Configuration.Current.Get<int>("recorder.ui.colItemName.width");
				colComment.Width = Configuration.Current.Get<int>("recorder.ui.colComment.width");
			}
			finally
			{
				EndUpdate();
				suspendColumnSizeTracking = oldValue;
			}
		}

		/// <summary>
		/// Updates all items.
		/// </summary>
		public void UpdateAllItems()
		{
			BeginUpdate();
			foreach (ListViewItem item in Items)
			{
				var ri = (RecordItem)item.Tag;
				UpdateSingleItem(item, ri);
			}
			EndUpdate();
		}

		/// <summary>
		/// Updates the single item represented by the given ListViewItem.
		/// </summary>
		public void UpdateSingleItem(ListViewItem item, RecordItem ri)
		{
			// save the text of the old listview item
			// by concept every item must not be empty - so it must get an textual value. For sure we have now some strings hanging around ;) , but we must do this because WinApi does not like to pass null to the ListViewItem.Text += property => will cause an ArgumentNullException
			var itemOldText = item.Text;

			var controlDisabledForeColor = WinFormsThemeManager.Get(ThemeColors.ControlForegroundDisabled).Color;

			item.UseItemStyleForSubItems = false;
			List<ListViewItem.ListViewSubItem> addedSubItems = new List<ListViewItem.ListViewSubItem>();
			var itemIsEnabled = ri.Enabled;

			// separator record item
			if (ri is SeparatorRecordItem)
			{
				FillSeparatorRecordItem(item, ri, addedSubItems);
				return;
			}

			// comment subitem
			var itemSub = new ListViewItem.ListViewSubItem(item, ri.DisplayName) { Tag = "displayname" };
			addedSubItems.Add(itemSub);
			
			// explicit delay record item
			if (ri is ExplicitDelayRecordItem)
			{
				var edri = ri as ExplicitDelayRecordItem;
				var timeText = Duration.Zero.ToString();

				var varName = edri.GetBoundVariableName("Duration");
				if (varName != null)
				{
					timeText = "$" + varName;
				}
				else
				{
					timeText = edri.Duration.ToString();
				}

				itemSub = new ListViewItem.ListViewSubItem(item, timeText)
				{
					Tag = "time"
				};
				if (varName != null)
				{
					itemSub.ForeColor = VarColor;
				}
				addedSubItems.Add(itemSub);
				// add two empty extra subitems because we have two extra column headers in this case
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
				// add 3 more empty extra subitems because we have 5 extra column headers in this case
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			}

			// mouse record item
			if (ri is MouseRecordItem)
			{
				FillMouseRecordItem(item, ri, addedSubItems);
			}
			// mouse wheel record item
			else if (ri is MouseWheelRecordItem)
			{
				FillMouseWheelRecordItem(item, ri, addedSubItems);
			}
			// keyboard record item
			else if (ri is KeyboardRecordItem)
			{
				FillKeyboardRecordItem(item, ri, addedSubItems);
			}
			// keyboard sequence record item
			else if (ri is KeyboardSequenceRecordItem)
			{
				FillKeySequenceRecordItem(item, ri, addedSubItems);
			}
			// validation record items
			else if (ri is ValidationRecordItem)
			{
				FillValidationRecordItem(item, ri, addedSubItems);
			}
			// invoke action record item
			else if (ri is InvokeActionRecordItem)
			{
				FillInvokeActionRecordItem(item, ri, addedSubItems);
			}
			// get value record item
			else if (ri is GetValueRecordItem)
			{
				FillGetValueRecordItem(item, ri, addedSubItems);
			}
			// set value record item
			else if (ri is SetValueRecordItem)
			{
				FillSetValueRecordItem(item, ri, addedSubItems);
			}
			// logging record item
			else if (ri is LoggingRecordItem)
			{
				FillLoggingRecordItem(item, ri, addedSubItems);
			}
			// default
			else if (ri is IRecordItem)
			{
				IRecordItem iRi = (IRecordItem)ri;
				RecordItemCells cells = iRi.FillRecordItem(item, VarColor);

				IReturnVariable itemRetVar = iRi as IReturnVariable;
				if (itemRetVar != null && itemRetVar.ReturnType != typeof(void))
				{
					var itemSubitem = RecordItemHelpers.CreateSubItem(item, "returnval", "", itemRetVar.ReturnValueTarget, ri, VarColor);
					cells.InsertCellAtPosition(1, itemSubitem);
				}

				ElementRecordItem itemElem = iRi as ElementRecordItem;
				if (itemElem != null && itemElem.IsRepoBindingVisibleInUI)
				{
					cells.InsertCellAtPosition(3, CreateRepoSubItem(item, itemElem), false);
				}

				for (int i = 0; i < cells.Count; i++)
				{
					addedSubItems.Add(RecordItemHelpers.CreateItemOrEmpty(item, cells.GetCellOrNullAtPosition(i)));
				}
			}

			// set comment
			itemSub = new ListViewItem.ListViewSubItem(item, StringTools2.FilterTabsAndNewlines(ri.Comment)) { Tag = "comment" };
			addedSubItems.Add(itemSub);

			// replace old subitems with the new ones
			item.SubItems.Clear();
			item.SubItems.AddRange(addedSubItems.ToArray());

			// disable subitems if Enabled is false
			if (!itemIsEnabled)
			{
				foreach (ListViewItem.ListViewSubItem subitem in item.SubItems)
				{
					subitem.ForeColor = controlDisabledForeColor;
				}
			}
			// Make additional columns from index 2 italic for optional items
			if (ri.Optional)
			{
				for (int j = 2; j < item.SubItems.Count; j++)
				{
					item.SubItems[j].Font = new Font(Font, FontStyle.Italic);
				}
			}

			// restore the old listview item text
			item.Text = itemOldText;
		}

		/// <summary>
		/// This method will be called if the item index is selected
		/// and save the indices of the selected items.
		/// </summary>
		/// <param name="e">Event parameters.</param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (!inUpdateListFromRecordTableCall)
			{
				savedSelectedIndices.Clear();
				foreach (int idx in SelectedIndices)
				{
					savedSelectedIndices.Add(idx);
				}
			}
			base.OnSelectedIndexChanged(e);
		}

		/// <summary>
		/// This method prevent the column width change events if <c>suspendColumnSizeTracking</c> is true.
		/// </summary>
		/// <param name="e">Event parameters.</param>
		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			if (!suspendColumnSizeTracking)
			{
				base.OnColumnWidthChanged(e);
			}
		}

		// initializer for record item separator entries
		private static void FillSeparatorRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			// separator text
			var sep = ri.Comment;
			if (string.IsNullOrEmpty(sep))
			{
				sep = "(No Text)";
			}
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, sep));
			itemSub.Tag = "separator";
		}

		// here we create the structure of our listview
		private void ConfigureColumns()
		{
			colIdx = new ColumnHeader();
			colAction = new ColumnHeader();
			colCustom1 = new ColumnHeader();
			colCustom2 = new ColumnHeader();
			colCustom3 = new ColumnHeader();
			colCustom4 = new ColumnHeader();
			colCustom5 = new ColumnHeader();
			colItemName = new ColumnHeader();
			colComment = new ColumnHeader();
			Columns.AddRange(new ColumnHeader[]
							{
								colIdx, colAction, colCustom1,
								colCustom2, colCustom3, colCustom4,
								colCustom5, colItemName, colComment
							});

			colIdx.Name = "colIdx"; colIdx.Text = "#"; colIdx.Width = 48;
			colAction.Name = "colAction"; colAction.Text = "Action"; colAction.Width = 120;
			colCustom1.Name = "colCustom1"; colCustom1.Text = ""; colCustom1.Width = 125;
			colCustom2.Name = "colCustom2"; colCustom2.Text = ""; colCustom2.Width = 90;
			colCustom3.Name = "colCustom3"; colCustom3.Text = ""; colCustom3.Width = 110;
			colCustom4.Name = "colCustom4"; colCustom4.Text = ""; colCustom4.Width = 110;
			colCustom5.Name = "colCustom5"; colCustom5.Text = ""; colCustom5.Width = 110;
			colItemName.Name = "colItemName"; colItemName.Text = "Item name"; colItemName.Width = 160;
			colComment.Name = "colComment"; colComment.Text = "Comment"; colComment.Width = 150;
		}

		// here we set all listview configuration changes

		private void ConfigureListView()
		{
			BorderStyle = BorderStyle.FixedSingle;
			DragLineVisible = false;
			FullRowSelect = true;
			HeaderStyle = ColumnHeaderStyle.Nonclickable;
			HideSelection = false;
			LabelWrap = false;
			OwnerDraw = true;
			ShowGroups = false;
			ShowItemToolTips = true;
			UseCompatibleStateImageBehavior = false;
			View = View.Details;
			Font = new Font("Segoe UI", 9.0f);
		}

		#region EventHandler

		private void lvItems_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			// Always draw default if we're not supposed to handle the draw
			// This will also handle drawing of the resizer gripper
			if (!WinFormsThemeManager.IsEnabled)
			{
				e.DrawDefault = true;
			}
		}

		private void lvItems_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			// special case: separator item
			if (e.Item.Tag is SeparatorRecordItem sri)
			{
				e.DrawDefault = false;

				if (boldFont == null)
				{
					boldFont = new Font(Font.FontFamily, 9.0f, FontStyle.Regular);
				}

				DrawSeparatorItem(e.Graphics, e.Item, sri);
			}
			// default draw
			else
			{
				var rowBackgroundColor = ItemRecorderUtil.GetRowBgColor(e.ItemIndex);

				// set the background color
				e.Item.BackColor = rowBackgroundColor;

				e.DrawDefault = true;
			}
		}

		private void DrawSeparatorItem(Graphics g, ListViewItem item, SeparatorRecordItem sri)
		{
			Point point = new Point(item.Bounds.X + 16, item.Bounds.Y + 2);
			Color textColor = WinFormsThemeManager.Text.Color;
			if (item.Selected) textColor = WinFormsThemeManager.HighlightText.Color;
			if (!sri.Enabled) textColor = WinFormsThemeManager.GrayText.Color;

			// fill entire bg
			g.FillRectangle(
				item.Selected
					? WinFormsThemeManager.Highlight.Brush
					: new SolidBrush(ItemRecorderUtil.GetRowBgColor(item.Index)), item.Bounds);

			// draw separator text
			SizeF textSize = g.MeasureString(sri.Comment, boldFont);
			g.DrawString(sri.Comment, boldFont,
						new SolidBrush(textColor), point);

			// draw lines left and right
			int y = item.Bounds.Y + (item.Bounds.Height / 2);
			Pen pen = new Pen(textColor);
			g.DrawLine(pen, 2, y, point.X - 2, y);
			g.DrawLine(pen, point.X + textSize.Width + 2, y, ClientSize.Width, y);
		}

		private void lvItems_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			bool useDefaultDrawStyle = true;
			bool isSeparatorItem = false;
			bool drawnHighlighted = false;
			System.Windows.Forms.ListViewItem lvItem = e.Item;

			// special case: separator item
			if (lvItem.Tag is SeparatorRecordItem)
			{
				isSeparatorItem = true;
			}
			else
			{
				// everything here if a real RecordItem
				if (e.ColumnIndex > 0
					&& lvItem.Selected
					&& SelectedItems.Count == 1
					&& !IsReadOnly
				)
				{
					useDefaultDrawStyle = true;
					drawnHighlighted = true;
				}

				
				var recordItem = lvItem.Tag as RecordItem;

				// place item icon left of the item text, if the item is bound to a
				// repository element with icon
				IBindToRepository bindToRepo = null;
				if (e.SubItem.Tag is string)
				{
					bindToRepo = ItemRecorderUtil.GetIBindToRepositoryFromTagName(
						lvItem, (string)e.SubItem.Tag);
				}

				if (bindToRepo != null)
				{
					var entry = bindToRepo.BindToRepository();
					var img = RepositoryEntry.GetIcon(entry);
					// draw image left of the text
					if (img != null)
					{
						useDefaultDrawStyle = false;
						var textRect = e.SubItem.Bounds;
						textRect.X = textRect.X + 20;
						textRect.Width = textRect.Width - 20;

						var stringFormat = new StringFormat
						{
							FormatFlags = StringFormatFlags.NoWrap
								| StringFormatFlags.LineLimit,
							LineAlignment = StringAlignment.Center,
							Trimming = StringTrimming.EllipsisCharacter
						};

						e.DrawBackground();

						var selected = lvItem.Selected;
						using (var bg = new SolidBrush(
							ItemRecorderUtil.GetRowBgColor(e.ItemIndex))
						)
						{
							if (selected && !drawnHighlighted)
							{
								// simulation of default windows selection color and brush
								e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
							}
							else
							{
								// use default row color darker event if a item is not selected, because we want to draw subitems
								e.Graphics.FillRectangle(
									bg,
									e.Bounds
								);
							}
						}

						e.Graphics.DrawString(e.SubItem.Text, e.SubItem.Font,
							selected && !drawnHighlighted
								? recordItem.Enabled && entry != null
									? WinFormsThemeManager.HighlightText.Brush
									: WinFormsThemeManager.Gray.Brush
								: recordItem.Enabled && entry != null
									? WinFormsThemeManager.Text.Brush
									: WinFormsThemeManager.GrayText.Brush,
							new RectangleF(textRect.X, textRect.Y, textRect.Width, textRect.Height),
							stringFormat);

						e.Graphics.DrawImage(img,
							textRect.X - 18,
							textRect.Y + (textRect.Height - 16) / 2,
							16,
							16);
					}
					else
					{
						useDefaultDrawStyle = true;
						e.SubItem.ForeColor = WinFormsThemeManager.GrayText.Color;
					}
				}
			}

			// if it's not a separator
			if (!isSeparatorItem && useDefaultDrawStyle && e.ColumnIndex > 0)
			{
				ListViewItem.ListViewSubItem subItem = e.SubItem;

				// flags for regular draw
				TextFormatFlags flags = TextFormatFlags.EndEllipsis |
										TextFormatFlags.SingleLine |
										TextFormatFlags.PreserveGraphicsClipping;

				// This is the fine-tuned padding that we are using 
				// to mirror default drawing as closely as possible - Changing this will
				// also result in having to account for word-wrapping
				Rectangle textRect = subItem.Bounds;

				// measure the string so we can offset it to be in the center of the rect
				var measuredSize = TextRenderer.MeasureText(
					subItem.Text,
						subItem.Font,
						textRect.Size,
						flags);

				// determine the rect that our string will be drawn into
				var drawRect = new Rectangle(
					textRect.X + 3,
					textRect.Y + ((textRect.Height - measuredSize.Height) / 2),
					textRect.Width - 6,
					textRect.Height);

				bool selected = lvItem.Selected;

				// draw the background of the subitem
				e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				using (var bgBrush = new SolidBrush(ItemRecorderUtil.GetRowBgColor(e.ItemIndex)))
				using (var customColorBrush = !selected ? new SolidBrush(lvItem.BackColor) : null)
				{
					e.Graphics.FillRectangle(
						customColorBrush != null
							? customColorBrush
							: drawnHighlighted ? (Brush)bgBrush : WinFormsThemeManager.Highlight.Brush,
						textRect);

					var itemProps = lvItem.Tag as IMaskPasswords;
					var subItemTag = (string)subItem.Tag;

					var replacedTextValue = itemProps != null && itemProps.ShouldMaskProperty(subItemTag)
						? StringTools2.MaskString(subItem.Text)
						: subItem.Text;

					// draw the text of the subitem
					TextRenderer.DrawText(
						e.Graphics,
						replacedTextValue,
						subItem.Font,
						drawRect,
						selected && !drawnHighlighted
							? WinFormsThemeManager.HighlightText.Color
							: subItem.ForeColor,
						flags
						);
				}
			}

			// always use custom drawing for subitems
			// to enable this it must be false for the first column
			e.DrawDefault = e.ColumnIndex == 0 && !isSeparatorItem;
		}

		/// <summary>
		/// Returns the specified item in our listview or returns null
		/// if the index is out of bounds. This is just in case of a bug
		/// so that the application does not crash.
		/// </summary>
		private ListViewItem SafeGetLvItem(int index)
		{
			var itemList = Items;
			if (index < 0 || index >= itemList.Count)
			{
				return null;
			}

			return itemList[index];
		}

		/// <summary>
		/// Try it select the given indices.
		/// </summary>
		private void RestorePreviousSelection()
		{
			// step over all indices we want to select
			var allSelIndices = savedSelectedIndices.ToArray();
			try
			{
				BeginUpdate();
				foreach (var selIdx in allSelIndices)
				{
					// make sure to select only when we have more than one item
					// in the list and the index is not -1 (no item selected)
					if (Items.Count > selIdx && selIdx != -1)
					{
						// select the item
						Items[selIdx].Selected = true;
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		private string GetArgColumnHeader(int argIndex, IArguments iArgs)
		{
			if (iArgs == null)
			{
				throw new ArgumentNullException(nameof(iArgs));
			}

			var argColName = string.Empty;
			var maxArgCount = iArgs is UserCodeRecordItem ? 5 : 2;

			if (argIndex < iArgs.ArgumentCount && argIndex < maxArgCount)
			{
				var arg = iArgs.Arguments[argIndex];
				argColName = $"{arg.Name} ({arg.ValueType.Name})";
			}

			return argColName;
		}

		private void SetColumnHeaders(
			string c3, string c4, string c5,
			string c6, string c7, string c8)
		{
			try
			{
				Columns[2].Text = c3; Columns[3].Text = c4;
				Columns[4].Text = c5; Columns[5].Text = c6;
				Columns[6].Text = c7; Columns[7].Text = c8;
			}
			catch (Exception) { /* do nothing */ }
		}

		private void SetDefaultColumnHeaders(bool showDefault)
		{
			try
			{
				if (showDefault)
				{
					Columns[0].Text = "#"; Columns[1].Text = "Action";
				}
				else
				{
					Columns[0].Text = string.Empty;
					Columns[1].Text = string.Empty;
				}
			}
			catch (Exception) { /* do nothing */ }
		}

		private void lvItems_OverrideColumnWidthChange(object sender, EventArgs e)
		{
			for (var i = 0; i < minColumnWidths.Length; i++)
			{
				try
				{
					// Maintain minimum column widths
					if (Columns[i].Width < minColumnWidths[i])
					{
						Columns[i].Width = minColumnWidths[i];
					}
				}
				catch (Exception ex)
				{
					logger.Warn("unexpected error in lvItems_OverrideColumnWidthChange: " + ex);
				}
			}
		}

		private void lvItems_BeginningColumnWidthChanging(object sender, EventArgs e)
		{
			SelectedItems.Clear();
		}

		private void lvItems_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
		{
			Invalidate();

			// Don't allow width changes below minimum width
			// NewWidth of -1 is skipped
			if (e.NewWidth != -1 && (e.NewWidth < minColumnWidths[e.ColumnIndex]))
			{
				e.NewWidth = minColumnWidths[e.ColumnIndex];
				e.Cancel = true;
				return;
			}
			
		}

		// listview column width change event
		private void lvItems_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			if (suspendColumnSizeTracking) 
			{
				return;
			}

			// store the width data into the config
			Configuration.Current["recorder.ui.colIdx.width"] = colIdx.Width;
			Configuration.Current["recorder.ui.colAction.width"] = colAction.Width;
			Configuration.Current["recorder.ui.colCustom1.width"] = colCustom1.Width;
			Configuration.Current["recorder.ui.colCustom2.width"] = colCustom2.Width;
			Configuration.Current["recorder.ui.colCustom3.width"] = colCustom3.Width;
			Configuration.Current["recorder.ui.colCustom4.width"] = colCustom4.Width;
			Configuration.Current["recorder.ui.colCustom5.width"] = colCustom5.Width;
			Configuration.Current["recorder.ui.colItemName.width"] = colItemName.Width;
			Configuration.Current["recorder.ui.colComment.width"] = colComment.Width;

			saveSettingsWorker.Do(new MethodInvoker(() => Configuration.Current.TrySaveToUserSettings()));
		}

		#endregion

		#region RecordItem type specific fillers

		// initializer for record item mouse entries
		private void FillMouseRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			MouseRecordItem itemRec = ri as MouseRecordItem;
			// button
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.Action.ToString()));
			itemSub.Tag = "action";
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.Action == MouseAction.Drag ? string.Empty : itemRec.Button.ToString()));
			itemSub.Tag = "button";
			// action spot
			if (itemRec.Info != null)
			{
				string scShotName = itemRec.ImageBasedLocation.ScreenshotName;
				if (scShotName == null)
				{
					CaseInsensitiveString varName = ri.GetBoundVariableName("ElementLocation");
					if (varName == null)
					{
						addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "Relative"));
					}
					else
					{
						addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
						itemSub.ForeColor = VarColor;
					}
				}
				else
				{
					addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "Image (" + scShotName + ")"));
				}
			}
			else
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "Absolute"));
			}
			itemSub.Tag = "location";
			// repository entry
			addedSubItems.Add(CreateRepoSubItem(item, itemRec));
			// add an empty extra subitem because we have an extra column header in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for record item mouse wheel entries
		private void FillMouseWheelRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			MouseWheelRecordItem itemRec = ri as MouseWheelRecordItem;
			// orientation
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, ValueConverter.ToFriendlyString(itemRec.Orientation)));
			itemSub.Tag = "orientation";
			CaseInsensitiveString varName = ri.GetBoundVariableName("Delta");
			if (varName == null)
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, ValueConverter.ToFriendlyString(itemRec.Delta)));
			}
			else
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
				itemSub.ForeColor = VarColor;
			}
			itemSub.Tag = "delta";
			// add 4 empty extra subitems because we have four extra column headers in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for record item keyboard entries
		private void FillKeyboardRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			KeyboardRecordItem itemRec = ri as KeyboardRecordItem;
			// action
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.Action.ToString()));
			itemSub.Tag = "action";
			// keys
			CaseInsensitiveString varName = ri.GetBoundVariableName("KeyData");
			if (varName == null)
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.GetKeyString()));
			}
			else
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
				itemSub.ForeColor = VarColor;
			}
			itemSub.Tag = "keycode";
			// add an empty extra subitem because we have an extra column header in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			// repository entry
			addedSubItems.Add(CreateRepoSubItem(item, itemRec));
			// add two empty extra subitems because we have two extra column headers in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for record item key sequence entries
		private void FillKeySequenceRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			KeyboardSequenceRecordItem itemRec = ri as KeyboardSequenceRecordItem;
			// key codes
			CaseInsensitiveString varName = ri.GetBoundVariableName("KeySequence");
			if (varName == null)
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.KeySequence));
			}
			else
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
				itemSub.ForeColor = VarColor;
			}
			itemSub.Tag = "KeySequence";
			// add an empty subitem
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			// add an empty subitem
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			// repository entry
			addedSubItems.Add(CreateRepoSubItem(item, itemRec));
			// add two empty subitems
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for record item validation entries
		private void FillValidationRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			ValidationRecordItem itemRec = ri as ValidationRecordItem;
			// validation action
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.Action.ToString()));
			itemSub.Tag = "action";
			// check all required attributes are filled
			if (itemRec.Action == ValidationAction.AttributeTest 
				|| itemRec.Action == ValidationAction.AttributeAbove 
				|| itemRec.Action == ValidationAction.AttributeBelow
				|| itemRec.Action == ValidationAction.AttributeBetween 
			    || itemRec.Action == ValidationAction.AttributeCompareToVariable)
			{
				// match value and match type
				CaseInsensitiveString varName = ri.GetBoundVariableName("MatchName");
				if (varName == null)
				{
					addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.MatchName));
				}
				else
				{
					addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
					itemSub.ForeColor = VarColor;
				}
				itemSub.Tag = "matchname";
				varName = ri.GetBoundVariableName("MatchValue");
				if (varName == null)
				{
					addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.MatchValue ?? ValidationRecordItem.NullValueString));

					if (itemRec.MatchValue == null)
					{
						itemSub.ForeColor = VarComboBox.NullValueColor;
					}
				}
				else
				{
					addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
					itemSub.ForeColor = VarColor;
				}
				itemSub.Tag = "matchvalue";
			}
			else if (itemRec.Action == ValidationAction.ScreenshotTest 
				|| itemRec.Action == ValidationAction.ScreenshotStore)
			{
				// screenshot name
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.ImageBasedLocation.ScreenshotName));
				itemSub.Tag = "screenshotname";
				// add an empty extra subitem because we have an extra column header in this case
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			}
			else
			{
				// screenshot name
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
				// add an empty extra subitems because we have two extra column headers in this case
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			}

			// repository entry
			addedSubItems.Add(CreateRepoSubItem(item, itemRec));

			// add two empty extra subitems because we have two extra column headers in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for record item invoke action entries
		private void FillInvokeActionRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			// add action name
			InvokeActionRecordItem itemRec = ri as InvokeActionRecordItem;
			var subitemActionName = new ListViewItem.ListViewSubItem(item, RecordItemHelpers.GetIArgumentsItemText(itemRec.ActionName, itemRec));
			addedSubItems.Add(subitemActionName);
			subitemActionName.Tag = "actionname";

			// add return variable
			IReturnVariable iRv = ri as IReturnVariable;
			int freeColumns = 2;
			if (iRv.ReturnType != typeof(void))
			{
				addedSubItems.Add(RecordItemHelpers.CreateSubItem(item, "returnval", "", iRv.ReturnValueTarget, ri, VarColor));
				freeColumns--;
			}

			// add argument subitems
			addedSubItems.AddRange(RecordItemHelpers.CreateArgumentSubItems(
				item, itemRec, VarColor, freeColumns));

			// add repo binding
			addedSubItems.Add(CreateRepoSubItem(item,itemRec));

			// add empty subitems
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for record item get value entries
		private void FillGetValueRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			GetValueRecordItem itemRec = ri as GetValueRecordItem;
			// add attribute name
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.AttributeName));
			itemSub.Tag = "attrname";
			// add variable name
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, ItemRecorderUtil.VarNameConverter.ToString(itemRec.VariableName, itemRec)));
			itemSub.ForeColor = VarColor;
			itemSub.Tag = "varname";
			// add capture regex
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.CaptureRegex ?? string.Empty));
			itemSub.Tag = "captureregex";
			// add repo binding
			addedSubItems.Add(CreateRepoSubItem(item,itemRec));
			// add an empty extra subitem because we have an extra column header in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			// add an empty extra subitem because we have an extra column header in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for record item set value entries
		private void FillSetValueRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			SetValueRecordItem itemRec = ri as SetValueRecordItem;
			// add attribute name
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.AttributeName));
			itemSub.Tag = "attrname";

			// add variable name or item value
			var varName = ri.GetBoundVariableName("AttributeValue");
			if (varName == null)
			{
				var value = itemRec.AttributeValue ?? ValidationRecordItem.NullValueString;
				var subItem = new ListViewItem.ListViewSubItem(item, value);

				addedSubItems.Add(itemSub = subItem);

				if (itemRec.AttributeValue == null)
				{
					itemSub.ForeColor = VarComboBox.NullValueColor;
				}
			}
			else
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
				itemSub.ForeColor = VarColor;
			}

			itemSub.Tag = "AttributeValue";

			// add repo binding
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(CreateRepoSubItem(item,itemRec));

			// add an empty extra subitems because we have two extra column headers in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// initializer for logging record item
		private void FillLoggingRecordItem(ListViewItem item, RecordItem ri, List<ListViewItem.ListViewSubItem> addedSubItems)
		{
			ListViewItem.ListViewSubItem itemSub;
			var itemRec = ri as LoggingRecordItem;

			// add action name
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, itemRec.Action.ToString()));
			itemSub.Tag = "action";

			// add message name or item value
			CaseInsensitiveString varName = ri.GetBoundVariableName("Message");
			if (varName == null)
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(
					item, string.IsNullOrEmpty(itemRec.Message) ? "(No message)" : itemRec.Message));
			}
			else
			{
				addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(item, "$" + varName));
				itemSub.ForeColor = VarColor;
			}
			itemSub.Tag = "message";

			// add Level of the LogingRecordItem
			addedSubItems.Add(itemSub = new ListViewItem.ListViewSubItem(
				item,
				itemRec.ReportLevel.ToString()));
			itemSub.Tag = "level";

			item.ImageKey = ri.GetType().Name + itemRec.Action.ToString();

			// add repo binding if necessary
			if (itemRec.Action != ReportAction.Default)
			{
				addedSubItems.Add(CreateRepoSubItem(item, itemRec));
			}
			else
			{
				addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			}

			// add two empty extra subitems because we have two extra column headers in this case
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
			addedSubItems.Add(RecordItemHelpers.CreateEmptySubItem(item));
		}

		// helper to create the repository entry subitem
		private ListViewItem.ListViewSubItem CreateRepoSubItem(ListViewItem item, ElementRecordItem eri)
		{
			return new ListViewItem.ListViewSubItem(item, ItemRecorderUtil.CreateRepoItemNameLabel(eri))
			{
				Tag = "repoitemname"
			};
		}

		#endregion
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
	}
}
