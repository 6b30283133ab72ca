/*
 * Glue rule that expands a WPF element into child elements. It reads the parent's remote children
 * and wraps each one in a WpfFlavorElement that uses the shared child strategy. Children are left
 * out when the source element already exposes a Text attribute and its only child is a TextBlock.
 * The parent's own strategy is then notified in every case, including when no children were added.
 */
using Ranorex.Core;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
    internal sealed class WpfChildrenRule : LineageGlueRule
    {
        internal const string RuleName = "wpf_children";

        internal const string RuleDescription =
            "Created WPF nodes for fun and profit.";

        private readonly WpfFlavor flavor;

        public WpfChildrenRule(WpfFlavor flavor)
            : base(RuleName, RuleDescription,
            Constants.WpfCategoryName, "wpf",
            Action.Create)
        {
            this.flavor = flavor;
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            // Sources from other flavors are left alone, so this rule only expands WPF elements.
            if (state.SourceFlavorElement is not WpfFlavorElement parent)
            {
                return;
            }

            // The apparent parent's remote object is passed only under the three lineage-based
            // tree selections; otherwise null is passed. ToArray materialises the children once,
            // because the list is both counted and enumerated.
            var rawChildren = parent.WpfRemoteObject.GetChildren(
                WpfConfiguration.GetTreeBuildConfiguration(),
                WpfConfiguration.WpfApplicationTrees is not (WpfTreeSelection.TypeNameLineage
                    or WpfTreeSelection.IgnoreChildrenSinceTypeNameLineageNotFound
                    or WpfTreeSelection.IgnoreLineageIfHwndHasDifferentProcess)
                    ? null
                    : parent.ApparentParent?.WpfRemoteObject).ToArray();

            // For example, a button with a Text attribute whose single child is a TextBlock gets
            // no child elements; with two children, or with no Text attribute, every child is
            // added.
            if (!HasTextAttribute(state) || !HasSingleTextBlockChild(state, rawChildren))
            {
                var children = rawChildren.Select(x
                    => new WpfFlavorElement(
                        x, parent.ContainingElement, parent, WpfChildElementStrategy.Instance));
                foreach (var child in children)
                {
                    state.AddElement(child);
                }
            }

            // Runs even when children were skipped, so a strategy can add its own elements in
            // either case.
            parent.Strategy.OnChildrenElementsCreated(parent, state);
        }

        private static bool HasSingleTextBlockChild(
            GlueRuleExecutionState state, WpfRemoteObject[] rawChildren)
        {
            // Compares the exact full type name, so a class derived from TextBlock does not count.
            return rawChildren.Length == 1
                && rawChildren[0].TypeName
                    == typeof(System.Windows.Controls.TextBlock).FullName;
        }

        private static bool HasTextAttribute(GlueRuleExecutionState state)
        {
            return state.SourceElement.Attributes.Any(x => x.DisplayName == "Text");
        }
    }
}
