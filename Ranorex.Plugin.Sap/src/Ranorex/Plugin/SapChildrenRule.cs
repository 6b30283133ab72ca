/*
 * Glue rule that builds the child elements of SAP GUI elements in the element tree. For a
 * SapFlavorElement, the wrapped component decides what is added: tree items and tree columns, APO
 * grid rows and columns, table control rows, columns and scroll bars, a grid title with rows,
 * columns and toolbar buttons, toolbar buttons, container scroll bars, and one flavor element per
 * component child. Table and grid row or column elements get their cells, and tree items get their
 * subnodes and column elements. Toolbar button bounds are read from the Win32 ToolbarWindow32
 * child window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Interop.SAPFEWSELib;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The SAP children glue rule.
	/// </summary>
	public class SapChildrenRule : LineageGlueRule
	{
		/// <summary>
		/// Creates a new instance of <see cref="SapChildrenRule"/>.
		/// </summary>
		public SapChildrenRule() : base("sap_children", "Creates the SAP GUI child elements.", "sap", "sap", LineageGlueRule.Action.Create)
		{
		}

		/// <inheritdoc />
		public override void Execute(GlueRuleExecutionState state)
		{
			// Several of the following checks can match the same element, and each adds its own
			// children.
			var sapFlavorElement = state.SourceFlavorElement as SapFlavorElement;
			if (sapFlavorElement != null)
			{
				if (state.SourceElement.Role == Role.Tree)
				{
					var tree = sapFlavorElement.SapComp as GuiTree;
					if (tree == null)
						return;

					// A tree with exactly one column passes that column's name to each item as its
					// hierarchy column. With two or more columns, each node also gets one column
					// element per name, so 3 columns and 5 nodes give 5 items and 15 column
					// elements.
					IEnumerable<string> columnNames = Enumerable.Empty<string>();
					var cols = tree.GetColumnNames();
					if (cols != null)
					{
						var col = cols as GuiCollection;
						columnNames = (col != null) ? Enumerable.OfType<string>(col) : null ?? Enumerable.Empty<string>();
					}

					string treeHierarchyColName = string.Empty;
					if (columnNames != null && columnNames.Count() == 1)
						treeHierarchyColName = columnNames.ElementAt(0);

					// GetNodesCol yields node keys as strings, and each key becomes an item whose
					// container is this tree element.
					var nodes = tree.GetNodesCol() as GuiCollection;
					if (nodes != null)
					{
						foreach (var node in Enumerable.OfType<string>(nodes))
						{
							var treeItem = new SapTreeItemFlavorElement(tree, node, sapFlavorElement, treeHierarchyColName);
							state.AddElement(treeItem);

							// Column elements take the item just created as their container, so
							// they sit below that node.
							if (columnNames != null && columnNames.Count() > 1)
							{
								foreach (var colName in Enumerable.OfType<string>(columnNames))
								{
									state.AddElement(new SapTreeColumnFlavorElement(tree, node, colName, treeItem));
								}
							}
						}
					}
				}

				// APO grid rows and columns carry only an index and are built on the grid
				// component itself.
				if (state.SourceElement.Role == Role.Table && sapFlavorElement.SapComp is GuiApoGrid)
				{
					var apoGrid = sapFlavorElement.SapComp as GuiApoGrid;
					AddApoGridRowsColumns(state, sapFlavorElement, apoGrid);
				}

				// Table controls add both scroll bars, but each one only if it has a range (see
				// CheckAndAddScrollBar).
				if (state.SourceElement.Role == Role.Table && sapFlavorElement.SapComp is GuiTableControl)
				{
					var table = sapFlavorElement.SapComp as GuiTableControl;
					AddTableRowsColumns(state, sapFlavorElement, table);

					CheckAndAddScrollBar(state, sapFlavorElement, table.HorizontalScrollbar, Role.ScrollBarStyle.Horizontal);
					CheckAndAddScrollBar(state, sapFlavorElement, table.VerticalScrollbar, Role.ScrollBarStyle.Vertical);
				}

				// A table-role shell is handled as a GuiGridView: first a title element, then rows
				// and columns, then toolbar buttons.
				if (state.SourceElement.Role == Role.Table && sapFlavorElement.SapComp is GuiShell)
				{
					var grid = sapFlavorElement.SapComp as GuiGridView;
					state.AddElement(new SapGridTitleFlavorElement(grid));
					AddGridRowsColumns(state, sapFlavorElement, grid);
					AddGridToolbarButtons(state, grid, sapFlavorElement.ContainerWindowFlavorElement.SapApp);
				}

				if (state.SourceElement.Role == Role.ToolBar && sapFlavorElement.SapComp is GuiShell)
				{
					var tb = sapFlavorElement.SapComp as GuiToolbarControl;
					if (tb != null)
					{
						AddToolbarButtons(state, tb, sapFlavorElement.ContainerWindowFlavorElement.SapApp);
					}
				}

				// Scroll containers and user areas add whichever of their scroll bars has a
				// non-empty range.
				var sc = sapFlavorElement.IC.Get<GuiScrollContainer>();
				if(sc != null)
				{
					CheckAndAddScrollBar(state, sapFlavorElement, sc.HorizontalScrollbar, Role.ScrollBarStyle.Horizontal);
					CheckAndAddScrollBar(state, sapFlavorElement, sc.VerticalScrollbar, Role.ScrollBarStyle.Vertical);
				}
				var ua = sapFlavorElement.IC.Get<GuiUserArea>();
				if(ua != null)
				{
					CheckAndAddScrollBar(state, sapFlavorElement, ua.HorizontalScrollbar, Role.ScrollBarStyle.Horizontal);
					CheckAndAddScrollBar(state, sapFlavorElement, ua.VerticalScrollbar, Role.ScrollBarStyle.Vertical);
				}

				// Table controls get no generic children here; their content comes from the row,
				// column and cell elements. Other containers get one flavor element per
				// GuiVComponent child, and any other child objects are ignored.
				if (!(sapFlavorElement.SapComp is GuiTableControl))
				{
					var container = sapFlavorElement.SapComp as GuiVContainer;
					if (container != null)
					{
						foreach (object child in container.Children)
						{
							var component = child as GuiVComponent;
							if (component != null)
								state.AddElement(GetFlavorElement(component, sapFlavorElement));
						}
					}
				}

			}

			// These run for every source element, and each acts only when the source is the
			// matching row or column type.
			AddTableCells(state);
			AddGridCells(state);

			// For a tree item, subnodes are added with the tree's container, not the item, as
			// their container.
			var sapTreeFlavorElement = state.SourceFlavorElement as SapTreeItemFlavorElement;
			if (sapTreeFlavorElement != null)
			{
				var nodes = sapTreeFlavorElement.SapTree.GetSubNodesCol(sapTreeFlavorElement.NodeKey) as GuiCollection;

				IEnumerable<string> columnNames = Enumerable.Empty<string>();
				var cols = sapTreeFlavorElement.SapTree.GetColumnNames();
				if (cols != null)
				{
					var col = cols as GuiCollection;
					columnNames = (col != null) ? Enumerable.OfType<string>(col) : null ?? Enumerable.Empty<string>();
				}

				string treeHierarchyColName = string.Empty;
				if (columnNames != null && columnNames.Count() == 1)
					treeHierarchyColName = columnNames.ElementAt(0);

				if (nodes != null)
				{
					foreach (string node in nodes)
					{
						state.AddElement(new SapTreeItemFlavorElement(sapTreeFlavorElement.SapTree, node, sapTreeFlavorElement.Container, treeHierarchyColName));
					}
				}

				// Column elements here use the item's own node key and the item as their
				// container.
				if (columnNames != null && columnNames.Count() > 1)
				{
					foreach (var colName in Enumerable.OfType<string>(columnNames))
					{
						state.AddElement(new SapTreeColumnFlavorElement(sapTreeFlavorElement.SapTree, sapTreeFlavorElement.NodeKey, colName, sapTreeFlavorElement));
					}
				}
			}
		}

		/// <summary>
		/// Chooses the flavor element class by component type; the checks run in this order and the
		/// first match wins, with SapFlavorElement for everything else.
		/// </summary>
		static FlavorElement GetFlavorElement(GuiVComponent guiVComponent, SapFlavorElement sapFlavorElement)
		{
			if (guiVComponent is GuiCTextField)
				return new SapCTextFieldFlavorElement(guiVComponent,sapFlavorElement);

            if (guiVComponent is GuiApoGrid)
                return new SapApoGridFlavorElement(guiVComponent,sapFlavorElement);
            
            if (guiVComponent is GuiTableControl)
                return new SapTableControlFlavorElement(guiVComponent,sapFlavorElement);

			var subType = (guiVComponent as GuiShell)?.SubType;
			if (!string.IsNullOrEmpty(subType))
			{
				string flavor = (guiVComponent as GuiShell).SubType;
			}

			return new SapFlavorElement(guiVComponent,sapFlavorElement);
		}

		/// <summary>
		/// A grid row gets one cell per column, with column ids taken from ColumnOrder so index i
		/// is the column at display position i.
		/// </summary>
		private static void AddGridCells(GlueRuleExecutionState state)
		{
			var gridRowFlavorElement = state.SourceFlavorElement as SapGridRowFlavorElement;
			if (gridRowFlavorElement != null)
			{
				var gridColsCount = gridRowFlavorElement.SapGrid.ColumnCount;
				var sapGridCol = gridRowFlavorElement.SapGrid.ColumnOrder as GuiCollection;
				for (int i = 0; i < gridColsCount; i++)
				{
					state.AddElement(new SapGridCellFlavorElement(gridRowFlavorElement.SapGrid, gridRowFlavorElement.RowIndex,
						i, (string)sapGridCol.Item(i), gridRowFlavorElement.Container));
				}
			}

			// A grid column gets a header cell with row index -1, then one cell per visible row;
			// VisibleRowCount 4 yields rows -1, 0, 1, 2 and 3.
			var gridColFlavorElement = state.SourceFlavorElement as SapGridColumnFlavorElement;
			if (gridColFlavorElement != null)
			{
				state.AddElement(new SapGridCellFlavorElement(gridColFlavorElement.SapGrid, -1, gridColFlavorElement.ColIndex,
						gridColFlavorElement.SapColId, gridColFlavorElement.Container));

				var rowCount = gridColFlavorElement.SapGrid.VisibleRowCount;

				for (int i = 0; i < rowCount; i++)
				{
					state.AddElement(new SapGridCellFlavorElement(gridColFlavorElement.SapGrid, i, gridColFlavorElement.ColIndex,
						gridColFlavorElement.SapColId, gridColFlavorElement.Container));
				}
			}
		}

		/// <summary>
		/// A table row gets one cell for each of the table's columns, sharing the row object and
		/// its index.
		/// </summary>
		private static void AddTableCells(GlueRuleExecutionState state)
		{
			var tableRowFlavorElement = state.SourceFlavorElement as SapTableRowFlavorElement;
			if (tableRowFlavorElement != null)
			{
				var cols = tableRowFlavorElement.SapTable.Columns;
				var colCount = cols.Length;
				for (int i = 0; i < colCount; i++)
				{
					state.AddElement(new SapTableCellFlavorElement(tableRowFlavorElement.SapTable, tableRowFlavorElement.SapRow,
					                                               tableRowFlavorElement.RowIndex, i, tableRowFlavorElement.Container));
				}
			}

			// A table column gets a header cell with a null row and index -1, then one cell per
			// visible row, taken by position from Rows.
			var tableColFlavorElement = state.SourceFlavorElement as SapTableColumnFlavorElement;
			if (tableColFlavorElement != null)
			{
				state.AddElement(new SapTableCellFlavorElement(tableColFlavorElement.SapTable, null, -1, 
				                                               tableColFlavorElement.ColIndex, tableColFlavorElement.Container));

				var rowCount = tableColFlavorElement.SapTable.VisibleRowCount;
				var rows = tableColFlavorElement.SapTable.Rows;
				for (int i = 0; i < rowCount; i++)
				{
					state.AddElement(new SapTableCellFlavorElement(tableColFlavorElement.SapTable, (GuiTableRow)rows.Item(i), 
					                                               i, tableColFlavorElement.ColIndex, tableColFlavorElement.Container));
				}
			}
		}

		/// <summary>
		/// Row indexes are positions among the visible rows, 0 to VisibleRowCount - 1, while
		/// columns cover every entry in Columns.
		/// </summary>
		private static void AddTableRowsColumns(GlueRuleExecutionState state, SapFlavorElement sfe, GuiTableControl table)
		{
			var rowCount = table.VisibleRowCount;
			for (int i = 0; i < rowCount; ++i)
			{
				var vrow = table.Rows.Item(i) as GuiTableRow;
				state.AddElement(new SapTableRowFlavorElement(table, vrow, i, sfe));
			}

			var colCount = table.Columns.Length;
			for (int i = 0; i < colCount; ++i)
			{
				var vcol = table.Columns.Item(i) as GuiTableColumn;
				state.AddElement(new SapTableColumnFlavorElement(table, vcol, i, sfe));
			}
		}

        private static void AddApoGridRowsColumns(GlueRuleExecutionState state, SapFlavorElement sfe, GuiApoGrid apoGrid)
        {
            var rowCount = apoGrid.VisibleRowCount;
            for(int i=0; i< rowCount; ++i)
            {
                state.AddElement(new SapApoGridRowFlavorElement(apoGrid as GuiVComponent, i, sfe));
            }
            var columnCount = apoGrid.VisibleColumnCount;
            for(int i=0; i<columnCount; ++i)
            {
                state.AddElement(new SapApoGridColumnFlavorElement(apoGrid as GuiVComponent, i, sfe));
            }
        }

		/// <summary>
		/// Unlike table controls, every one of RowCount rows gets an element, and column i is bound
		/// to the id at ColumnOrder position i.
		/// </summary>
		private static void AddGridRowsColumns(GlueRuleExecutionState state, SapFlavorElement sfe, GuiGridView sapGrid)
		{
			var rowCount = sapGrid.RowCount;
			for (int i = 0; i < rowCount; ++i)
			{
				state.AddElement(new SapGridRowFlavorElement(sapGrid, i, sfe));
			}
			var colCount = sapGrid.ColumnCount;
			var sapGridCol = sapGrid.ColumnOrder as GuiCollection;
			for (int i = 0; i < colCount; ++i)
			{
				state.AddElement(new SapGridColumnFlavorElement(sapGrid, (string)sapGridCol.Item(i),
						i, sfe));
			}
		}

		/// <summary>
		/// The button rectangles are computed once and paired with buttons by index. A limitation
		/// reported while the common-controls accessor was being created is attached to the source
		/// element.
		/// </summary>
		private static void AddToolbarButtons(GlueRuleExecutionState state, GuiToolbarControl sapToolbar, GuiApplication guiApp)
		{
			var rects = CalcItemRects(sapToolbar.ButtonCount, new IntPtr(sapToolbar.Handle), out var lim);
			if (lim != null)
				state.SourceElement.Limitations.Add(lim);

			for (int i = 0; i < sapToolbar.ButtonCount; i++)
			{
				state.AddElement(new SapToolbarButtonFlavorElement(sapToolbar, i, rects[i]));
			}
		}

		private static void AddGridToolbarButtons(GlueRuleExecutionState state, GuiGridView sapGrid, GuiApplication guiApp)
		{
			var rects = CalcItemRects(sapGrid.ToolbarButtonCount, new IntPtr(sapGrid.Handle), out var lim);
			if (lim != null)
				state.SourceElement.Limitations.Add(lim);

			for (int i = 0; i < sapGrid.ToolbarButtonCount; i++)
			{
				state.AddElement(new SapGridToolbarButtonFlavorElement(sapGrid, i, rects[i]));
			}
		}

		/// <summary>
		/// Returns one rectangle per button in every case. If no accessor could be created, every
		/// entry stays Rectangle.Empty, so callers indexing by button still find a value.
		/// </summary>
		static Rectangle[] CalcItemRects(int tbButtonCount, IntPtr containerHandle, out TechnologyLimitation lim)
		{
			lim = null;

			var result = new Rectangle[tbButtonCount];
			var toolbarHandle = GetWin32ToolbarHandle(containerHandle);
			
			ICommonControls ctrl = CommonControlsFactory.Create(toolbarHandle, out lim);
			if (ctrl != null)
			{
				for (int i = 0; i < tbButtonCount; i++)
				{
					Rectangle rect;
					ctrl.GetToolBarItemRect(toolbarHandle, i, out rect);
					result[i] = rect;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first descendant window whose class is ToolbarWindow32 and stops the
		/// enumeration there; returns IntPtr.Zero when there is none.
		/// </summary>
		static IntPtr GetWin32ToolbarHandle(IntPtr container)
		{
			var toolbarHandle = IntPtr.Zero;
			Win32.EnumChildWindows(container, (hwnd, data) => {
				if ((new Win32FlavorElement(hwnd)).ClassName == "ToolbarWindow32")
				{
					toolbarHandle = hwnd;
					return false;
				}
				return true;
				}, null);

			return toolbarHandle;
		}

		/// <summary>
		/// Flattens a three-level collection of tables, rows and cells into text, writing one line
		/// per row with cells separated by single spaces.
		/// </summary>
		private static string PrintDump(object dump)
		{
			StringBuilder sb = new StringBuilder();
			foreach (object table in (GuiCollection)dump)
			{
				foreach (object row in (GuiCollection)table)
				{
					string result = "";
					foreach (object cell in (GuiCollection)row)
					{
						result += cell + " ";
					}
					sb.AppendLine(result.Trim());
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// A null scroll bar is ignored, and one with both Minimum and Maximum at 0 has no range
		/// and is left out.
		/// </summary>
		static void CheckAndAddScrollBar(GlueRuleExecutionState state, SapFlavorElement sfe, GuiScrollbar sb, Role.ScrollBarStyle style)
		{
			if (sb != null)
			{
				if (sb.Minimum != 0 || sb.Maximum != 0)
				{
					state.AddElement(new SapScrollbarFlavorElement(sb, style));
				}
			}
		}
	}
}
