/*
 * Builds the child elements of a WPF.Core element. It fetches the remote children using the
 * configured tree build settings and the apparent parent's remote object. Each child is wrapped in
 * a new element that shares the source's containing Win32 element and has the source as its
 * apparent parent, and is added to the execution state. Spread-grid elements are left out. The
 * source's strategy is always told once child creation is done.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Ranorex.Core;
using Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid;

// ReSharper disable once CheckNamespace
namespace Ranorex.Plugin
{
	internal sealed class WpfCoreChildrenRule : LineageGlueRule
	{
		public WpfCoreChildrenRule()
			: base(
				   "wpf_core_children",
				   "Created WPF nodes for fun and profit.",
				   WpfCoreConstants.FlavorName,
				   WpfCoreConstants.FlavorName,
				   Action.Create)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			// get children remote objects
			var sourceElement = state.SourceFlavorElement as WpfCoreFlavorElement;
			// A source that is not a WPF.Core element is treated as impossible for this rule and
			// aborts the lineage step with an exception.
			if (sourceElement is null)
			{
				throw new InvalidOperationException("this cannot happen (tm)");
			}

			if (sourceElement is WpfGcSpreadGridFlavorElement || sourceElement is WpfGcSpreadGridCellFlavorElement)
				return; // Has already been processed by a different glue rule.
			// Materialized once because the array is read twice: by the single-TextBlock check and
			// by the element creation loop.
			WpfRemoteObject[] rawChildren =
				sourceElement.WpfRemoteObject
					.GetChildren(
						WpfCoreConfiguration.GetTreeBuildConfiguration(),
						sourceElement.ApparentParent?.WpfRemoteObject)
					.ToArray();

			// Skip single text child if self has ranorex_text attribute set.
			if (!HasTextAttribute(state) || !HasSingleTextBlockChild(rawChildren))
			{
				// Every child gets the shared child strategy, whatever strategy the source element
				// itself uses.
				foreach (WpfCoreFlavorElement element in
						rawChildren.Select(
						x => new WpfCoreFlavorElement(
							x,
							sourceElement.ContainingElement,
							sourceElement,
							WpfChildElementStrategy.Instance)))
				{
					state.AddElement(element);
				}
			}

			// Runs even when child creation was suppressed, so the strategy can add or adjust
			// elements in both cases.
			sourceElement.Strategy.OnChildrenElementsCreated(sourceElement, state);
		}

		private static bool HasSingleTextBlockChild(WpfRemoteObject[] rawChildren)
		{
			// True only for exactly one child whose full type name is
			// System.Windows.Controls.TextBlock; zero or two children give false.
			return rawChildren.Length == 1 && rawChildren[0].TypeName == typeof(TextBlock).FullName;
		}

		private static bool HasTextAttribute(GlueRuleExecutionState state)
		{
			// Matches the display name "Text" exactly and case-sensitively.
			return state.SourceElement.Attributes.Any(x => x.DisplayName == "Text");
		}
	}
}
