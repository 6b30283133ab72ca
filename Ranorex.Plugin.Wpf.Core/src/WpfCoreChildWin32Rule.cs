/*
 * Glue rule that adds a Win32 element for a native window hosted by a WPF element. It gives up
 * when the element's type lineage contains HwndHost, when the remote handle can't be read or isn't
 * a pointer, and when that window has no child windows. It also gives up when the element has real
 * children, but it tolerates a single TextBlock child if the element has a Text attribute.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

// ReSharper disable once CheckNamespace
namespace Ranorex.Plugin
{
	internal sealed class WpfCoreChildWin32Rule : LineageGlueRule
	{
		public WpfCoreChildWin32Rule()
			: base(
				   "wpf_core_child_win32",
				   "Creates elements for WPF components that are wrappers for some other technologies.",
				   WpfCoreConstants.FlavorName,
				   "win32",
				   Action.Create,
				   new[] { "wpf_core_hwndhost" },
				   new string[0])
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var sourceElement = state.SourceFlavorElement as WpfCoreFlavorElement;
			if (sourceElement == null)
			{
				// Any other flavor element type aborts the rule with an exception rather than
				// being skipped.
				throw new InvalidOperationException("invalid source element type");
			}

			if (sourceElement.WpfRemoteObject.TypeLineage.Contains(typeof(System.Windows.Interop.HwndHost).FullName))
			{
				return;
			}

			// For example, no children passes, and a Text attribute plus one TextBlock child
			// passes; two children, or one TextBlock without a Text attribute, ends the rule.
			var rawChildren =
				sourceElement.WpfRemoteObject.GetChildren(WpfCoreConfiguration.GetTreeBuildConfiguration(),
					sourceElement.ApparentParent?.WpfRemoteObject).ToArray();
			var res = sourceElement.WpfRemoteObject.Remote.GetInstancePropertyValue("Handle");

			// If there is an actual child, this cannot be any of the wrapped stuff we usually get.
			if ((!HasTextAttribute(state) || !HasSingleTextBlockChild(rawChildren)) && rawChildren.Count() > 0
			|| res.IsErr)
				return;

			var handlePointer = res.UnwrapWpf() as SerializableIntPtr?;
			if (!handlePointer.HasValue)
				return;
			var handle = handlePointer.Value.ToIntPtr();
			if (Win32Flavor.GetChildWindowHandles(handle).Count == 0)
			{
				return;
			}

			sourceElement.WpfRemoteObject.Remote.WpfAutomation.TreeBuildConfiguration = WpfCoreConfiguration.GetTreeBuildConfiguration();

			var win32Element = new Win32FlavorElement(handle);
			state.AddElement(win32Element);
		}

		private static bool HasSingleTextBlockChild(WpfRemoteObject[] rawChildren)
		{
			return rawChildren.Length == 1 && rawChildren[0].TypeName == typeof(TextBlock).FullName;
		}

		private static bool HasTextAttribute(GlueRuleExecutionState state)
		{
			return state.SourceElement.Attributes.Any(x => x.DisplayName == "Text");
		}
	}
}
