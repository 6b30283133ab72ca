/*
 * Glue rule that expands a spread grid flavor element into one cell element per row and column.
 * Every cell is built from the grid's proxy and containing element, and the grid element itself is
 * passed along. Other source elements are ignored.
 */
using System;

using Ranorex.Core;
using Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid;
namespace Ranorex.Plugin
{
    internal sealed class WpfGcSpreadGridChildrenRule : LineageGlueRule
    {
        internal const string RuleName = "wpf_gcspreadgridchildren";

        internal const string RuleDescription =
            "Creates elements for GrapeCity WPF SpreadGrid children controls";

        private readonly WpfFlavor flavor;

        public WpfGcSpreadGridChildrenRule(WpfFlavor flavor)
            : base(RuleName, RuleDescription,
                Constants.WpfCategoryName, "wpf",
                Action.Create)
        {
            this.flavor = flavor;
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            if (state.SourceFlavorElement is WpfGcSpreadGridFlavorElement wpfGcSpreadGridElement)
            {

                // Counts are read once before the loops, and a zero row or column count adds no
                // cells. Rows run outer and columns inner, so a 2-row, 3-column grid adds six
                // cells in row order, each given column index j before row index i.
                int iColCount = wpfGcSpreadGridElement.GetColumnCount();
                int iRowCount = wpfGcSpreadGridElement.GetRowCount();

                for (int i = 0; i < iRowCount; i++)
                {
                    for (int j = 0; j < iColCount; j++)
                    {
                        var wpfgcspreadcellElement =
                        new WpfGcSpreadGridCellFlavorElement(
                            j, i, false, wpfGcSpreadGridElement.Proxy,
                            wpfGcSpreadGridElement.ContainingElement,
                            wpfGcSpreadGridElement);
                        state.AddElement(wpfgcspreadcellElement);

                    }
                }

            }
        }
    }
}
