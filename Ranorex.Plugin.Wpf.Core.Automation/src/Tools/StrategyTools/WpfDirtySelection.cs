/*
 * Selects an element in the selectors around it, using WPF selector APIs and reflection.
 * TrySingleSelectItem reads the element's DataContext and ItemForItemContainer, gathers every
 * Selector from the WpfTwoColorStrauch built from the element, and, for a DataGridCell, first
 * tries cell selection in the DataGrids containing it. Otherwise it clears containing
 * MultiSelectors and sets SelectedItem on each selector whose Items hold the element, its data
 * context or its container item. A null return means nothing was selected; a result holding null
 * means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Classical;

namespace Ranorex.Plugin.Wpf.Core.Tools.StrategyTools
{
	internal sealed class WpfDirtySelection
	{

		/// <summary>
		/// Grid types are resolved by assembly-qualified name and compared as WpfType entries in
		/// type lineages.
		/// </summary>
		private static WpfType DataGridCellType =
			Type.GetType("System.Windows.Controls.DataGridCell, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35").ToWpfType();

		private static WpfType DataGridType =
			Type.GetType("System.Windows.Controls.DataGrid, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35").ToWpfType();

		private static WpfType DataGridCellInfoType =
			Type.GetType("System.Windows.Controls.DataGridCellInfo, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35").ToWpfType();

		/// <summary>
		/// Supplies the dependency property cache and the type lineage lookups used below.
		/// </summary>
		private readonly WpfReflectionHelper wpfReflection;

		public WpfDirtySelection(WpfReflectionHelper wpfReflection)
		{
			this.wpfReflection = wpfReflection;
		}

		public Res<object, WpfError> TrySingleSelectItem(DependencyObject depo)
		{
			// Either property may be absent for the element's type; its value then stays null and
			// the matching checks that use it are skipped.
			var dataContextProperty = wpfReflection.Cache.GetProperty(depo, "DataContext");
			var itemForItemContainerProperty = wpfReflection.Cache.GetProperty(depo, "ItemForItemContainer");
			var dataContext = dataContextProperty == null
				                  ? null
				                  : depo.GetValue(dataContextProperty);
			var itemForContainer = itemForItemContainerProperty == null
				                       ? null
				                       : depo.GetValue(itemForItemContainerProperty);

			var strauch = WpfTwoColorStrauch.From(depo);

			var selectors = strauch.GetAllNodes()
				.OfType<Selector>()
				.ToArray();

			// A lineage check, so subclasses of DataGridCell also take the cell path.
			if (wpfReflection.StaticTypeDescriber.GetTypeLineage(depo.GetType()).Contains(DataGridCellType)) {
				var simpleSelectors = selectors.Where(x => wpfReflection.StaticTypeDescriber.GetTypeLineage(x.GetType()).Contains(DataGridType));
				var result = TrySingleSelectDataGridCell(depo, simpleSelectors, dataContext, itemForContainer);
				// Null means no grid applied cell selection, so item selection below still runs.
				if (result != null) {
					return result;
				}
			}

			// Clearing first means the assignments that follow start from an empty selection in
			// those containers.
			UnselectFromContainingMultiSelectors(depo, selectors, dataContext, itemForContainer);
			return TrySelectInSelector(depo, selectors, dataContext, itemForContainer);
		}

		private static Res<object,WpfError> TrySelectInSelector(DependencyObject depo, Selector[] selectors,
			object dataContext, object itemForContainer)
		{
			// A selector can match several candidates; later assignments overwrite earlier ones,
			// so ItemForItemContainer wins over DataContext, which wins over the element itself.
			var selected = false;
			foreach (var selector in selectors) {
				if (selector.Items.Contains(depo)) {
					selector.SelectedItem = depo;
					selected = true;
				}

				if (dataContext != null && selector.Items.Contains(dataContext)) {
					selector.SelectedItem = dataContext;
					selected = true;
				}

				// Skipped when it is the same reference as the data context, which was already
				// tried.
				if (itemForContainer != null && itemForContainer != dataContext && selector.Items.Contains(itemForContainer)) {
					selector.SelectedItem = itemForContainer;
					selected = true;
				}
			}

			// Null when no selector contained any of the three candidates.
			return selected ? WpfResult.From<object>(null) : null;
		}

		private static void UnselectFromContainingMultiSelectors(DependencyObject depo, IEnumerable<Selector> selectors,
			object dataContext, object itemForContainer)
		{
			var containers = selectors.OfType<MultiSelector>()
				.Where(x =>
					IsSomehowContained(depo, dataContext, itemForContainer, x));

			foreach (var container in containers) {
				container.UnselectAll();
			}
		}

		/// <summary>
		/// Uses the same three tests as TrySelectInSelector; the two must stay in sync.
		/// </summary>
		private static bool IsSomehowContained(DependencyObject depo, object dataContext, object itemForContainer, Selector container)
		{
			return container.Items.Contains(depo) 
				   || (dataContext != null && container.Items.Contains(dataContext))
				   || (itemForContainer != null && itemForContainer != dataContext && container.Items.Contains(itemForContainer));
		}

		/// <summary>
		/// Only grids whose SelectionUnit reads as "Cell" or "CellOrRowHeader" are handled, with
		/// the value compared as a string. For the first such grid with SelectedCells, the
		/// collection is cleared and refilled by reflection with one DataGridCellInfo for this
		/// cell. Row-unit grids fall through and return null, leaving them to item selection.
		/// </summary>
		private Res<object, WpfError> TrySingleSelectDataGridCell(DependencyObject depo, IEnumerable<Selector> dataGrids, object dataContext,
			object itemForContainer)
		{
			foreach (var dataGrid in dataGrids.Where(x => IsSomehowContained(depo, dataContext, itemForContainer, x))) {
				var selectionUnitProperty = wpfReflection.Cache.GetProperty(dataGrid, "SelectionUnit");
				var selectionUnit = (selectionUnitProperty == null
					                    ? null
					                    : dataGrid.GetValue(selectionUnitProperty))
					?.ToString();

				if (selectionUnit == "Cell" || selectionUnit == "CellOrRowHeader") {
					var selectedCells = dataGrid.GetType().GetProperty("SelectedCells").GetValue(dataGrid);
					if (selectedCells != null) {
						var dataGridCellInfoType = DataGridCellInfoType.ToType();
						if (dataGridCellInfoType == null) {
							return null;
						}

						// Builds the DataGridCellInfo from the cell object through its
						// constructor.
						var cellInfo = Activator.CreateInstance(dataGridCellInfoType, depo);

						selectedCells.GetType().GetMethod("Clear").Invoke(selectedCells, null);
						selectedCells.GetType().GetMethod("Add").Invoke(selectedCells, new object[] { cellInfo });
						return WpfResult.From<object>(null);
					}
				}
			}

			return null;
		}
	}


}
