/*
 * Glue rule that wraps a WPF flavor element in a spread grid element when the element's remote
 * type lineage names the grid type.
 */
using System.Linq;
using System;

using Ranorex.Core;
using Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid;
namespace Ranorex.Plugin
{
    internal sealed class WpfGcSpreadGridRule : LineageGlueRule
    {
        internal const string RuleName = "wpf_gcspreadgrid";

        internal const string RuleDescription =
            "Creates element for GrapeCity WPF SpreadGrid control";

        private readonly WpfFlavor flavor;

        public WpfGcSpreadGridRule(WpfFlavor flavor)
            : base(RuleName, RuleDescription,
                Constants.WpfCategoryName, "wpf",
                Action.Create)
        {
            this.flavor = flavor;
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            if (state.SourceFlavorElement is not WpfFlavorElement wpfFlavorElement)
                return;

            // Skipping elements that are already grid elements keeps an element produced by this
            // rule from being wrapped a second time.
            if (state.SourceFlavorElement is WpfGcSpreadGridFlavorElement)
                return;

            // The match is against the exact full type name anywhere in the lineage, so subclasses
            // of the grid are wrapped too.
            if (!wpfFlavorElement.WpfRemoteObject.TypeLineage.Contains("GrapeCity.Windows.SpreadGrid.GcSpreadGrid"))
            return;

            var element = new WpfGcSpreadGridFlavorElement(
                wpfFlavorElement.WpfRemoteObject, wpfFlavorElement.ContainingElement,
                wpfFlavorElement);

            state.AddElement(element);
        }
    }
}
