/*
 * A replace rule. When a plain WPF.Core element's type lineage includes the GrapeCity spread-grid
 * type, the element is replaced by a spread-grid element built on the same remote object and
 * containing element.
 */
using System.Linq;
using Ranorex.Core;
using Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid;

// ReSharper disable once CheckNamespace

namespace Ranorex.Plugin
{
	internal sealed class WpfGcSpreadGridRule : LineageGlueRule
	{
		private readonly WpfCoreFlavor flavor;

		public WpfGcSpreadGridRule(WpfCoreFlavor flavor)
			: base(
				   "wpf_gcspreadgrid",
				   "Creates element for GrapeCity WPF SpreadGrid control",
				   WpfCoreConstants.FlavorName,
				   WpfCoreConstants.FlavorName,
				   Action.Replace)
		{
			this.flavor = flavor;
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var sourceElement = state.SourceFlavorElement as WpfCoreFlavorElement;
			// Elements that are already grid or cell elements are skipped, so the rule does not
			// replace its own output again.
			if (sourceElement == null || state.SourceFlavorElement is WpfGcSpreadGridFlavorElement || state.SourceFlavorElement is WpfGcSpreadGridCellFlavorElement)
				return;

			// Matches when the full grid type name appears anywhere in the lineage, so subclasses
			// of the grid qualify too.
			if (!sourceElement.WpfRemoteObject.TypeLineage.Contains("GrapeCity.Windows.SpreadGrid.GcSpreadGrid"))
				return;
			var parentFlavorElement = new WpfGcSpreadGridFlavorElement(sourceElement.WpfRemoteObject, sourceElement.ContainingElement, sourceElement);
			state.AddElement(parentFlavorElement);

		}
	}
}
