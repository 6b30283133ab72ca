/*
 * Builds the child elements of a WinForms ListView in Details mode, choosing what to add by the
 * kind of flavor element the rule runs on. A ListView source gets one item element per item and,
 * when its element has the Table role, one column element per column. A row item gets one subitem
 * cell per column. A column gets its header cell followed by one subitem cell per item. Column
 * elements and row cells are added in the order of the list the ListView returns for column
 * indices, while each element keeps the column's own index.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Plugin.WinForms;
using Ranorex.Plugin.WinForms.ControlTypes;
using Win32ListViewColumnFlavorElement = Ranorex.Plugin.Win32ListViewColumnFlavorElement;
using static Ranorex.Plugin.WinForms.RemotelyInvokedMethods;

using ListView = Ranorex.Plugin.WinForms.RemotelyInvokedMethods.ListView;

namespace Ranorex.Plugin
{
	/// <summary>Rule for WinForms ListView details mode.</summary>
	public class WinFormsListViewDetailsRule : LineageGlueRule
	{
		/// <summary>Construct WinFormsListViewDetailsRule.</summary>
		public WinFormsListViewDetailsRule()
			: base("winforms_listview_details",
                "Creates elements for .NET Windows Forms ListView controls in Details mode.",
                WinFormsFlavor.name, WinFormsFlavor.name, Action.Create)
		{
		}

		/// <summary>Executes the glue rule. Decides when to add new elements. </summary>
		/// <param name="state">Glue rule execution state.</param>
		public override void Execute(GlueRuleExecutionState state)
		{
			WinFormsFlavorElement listView = state.SourceFlavorElement as WinFormsFlavorElement;
			if(listView != null && WinFormsFlavorElement.IsAssignableFrom(typeof(System.Windows.Forms.ListView), listView.ControlType))
			{
				int count = listView.SafeInvokeRemotely<int>(ListView.ListViewGetItemsCount, null);
				for(int i = 0; i < count; i++)
				{
					state.AddElement(new WinFormsListViewItemFlavorElement(listView, i));
				}

				if(state.SourceElement.Role == Role.Table)
				{
                    // A null list from the remote call becomes an empty array, so no columns are
                    // added. If the list comes back as {2, 0, 1}, the element for column 2 is
                    // added first.
                    var columnIndices = listView.SafeInvokeRemotely<IList<int>>(ListView.ListViewGetColumnIndicesSortedByDisplayIndex, null) ?? new int[0];
                    for(int i = 0; i < columnIndices.Count; i++)
					{
						state.AddElement(new WinFormsListViewColumnFlavorElement(listView, columnIndices[i]));
					}
				}
			}

			WinFormsListViewItemFlavorElement item = state.SourceFlavorElement as WinFormsListViewItemFlavorElement;
			// Only items whose element has the Row role, which an item takes under a Table parent,
			// get cell children; items with the ListItem role get none.
			if(item != null && state.SourceElement.Role == Role.Row)
			{
				listView = item.ListView;
				int itemIndex = item.ItemIndex;
                foreach(int columnIndex in listView.SafeInvokeRemotely<IList<int>>(ListView.ListViewGetColumnIndicesSortedByDisplayIndex, null) ?? new int[0])
				{
					state.AddElement(new WinFormsListViewSubItemFlavorElement(listView, itemIndex, columnIndex));
				}
			}

			WinFormsListViewColumnFlavorElement column = state.SourceFlavorElement as WinFormsListViewColumnFlavorElement;
			if(column != null)
			{
				listView = column.ListView;
				int columnIndex = column.Index;
				// The header cell is added before the cells of this column, so it comes first
				// among the column's children.
				state.AddElement(new WinFormsListViewColumnHeaderCellFlavorElement(listView, columnIndex));

                int count = listView.SafeInvokeRemotely<int>(ListView.ListViewGetItemsCount, null);
				for(int i = 0; i < count; i++)
				{
					state.AddElement(new WinFormsListViewSubItemFlavorElement(listView, i, columnIndex));
				}
			}
		}
	}
}
