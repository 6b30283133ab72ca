/*
 * For a spread-grid element, adds one cell element for each row and column pair. Every cell shares
 * the grid's remote object and containing element and has the grid as its parent. Any other
 * element type is ignored.
 */
using Ranorex.Core;
using Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid;

// ReSharper disable once CheckNamespace

namespace Ranorex.Plugin
{
	internal sealed class WpfGcSpreadGridChildrenRule : LineageGlueRule
	{
		private readonly WpfCoreFlavor flavor;

		public WpfGcSpreadGridChildrenRule(WpfCoreFlavor flavor)
			: base(
				   "wpf_gcspreadgridchildren",
				   "Creates elements for GrapeCity WPF SpreadGrid children controls.",
				   WpfCoreConstants.FlavorName,
				   WpfCoreConstants.FlavorName,
				   Action.Create)
		{
			this.flavor = flavor;
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var sourceElement = state.SourceFlavorElement as WpfGcSpreadGridFlavorElement;
			if (sourceElement == null)
				return;

			var colCount = sourceElement.GetColumnCount();
			var rowCount = sourceElement.GetRowCount();
			// Cells are added row by row; for 2 rows and 3 columns the order is (0,0), (0,1),
			// (0,2), (1,0), (1,1), (1,2). Zero rows or zero columns adds nothing.
			for (int r = 0; r < rowCount; r++)
			{
				for (int c = 0; c < colCount; c++)
				{
					// Only data cells are created here, since isHeader is always false.
					var cellFlavorElement = new WpfGcSpreadGridCellFlavorElement(columnIndex: c, rowIndex: r, isHeader: false, proxy: sourceElement.WpfRemoteObject, containingElement: sourceElement.ContainingElement, parent: sourceElement);
					state.AddElement(cellFlavorElement);
				}
			}
		}
	}
}
