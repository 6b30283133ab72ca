/*
 * This glue rule checks a WPF.Core element whose remote type lineage contains HwndHost. For such
 * an element it reads the hosted window's Handle property and adds a Win32 element for that
 * handle.
 */
using System;
using System.Linq;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

// ReSharper disable once CheckNamespace
namespace Ranorex.Plugin
{
	internal sealed class WpfCoreHwndHostRule : LineageGlueRule
	{
		public WpfCoreHwndHostRule()
			: base(
				   "wpf_core_hwndhost",
				   "Creates elements for native windows that are hosted by a WPF application.",
				   WpfCoreConstants.FlavorName,
				   "win32",
				   Action.Create,
				   new[] { "wpf_core_children" },
				   new string[0])
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var sourceElement = state.SourceFlavorElement as WpfCoreFlavorElement;
			if (sourceElement == null)
			{
				throw new InvalidOperationException("invalid source element type");
			}

			// Elements that do not derive from HwndHost add nothing.
			if (!sourceElement.WpfRemoteObject.TypeLineage.Contains(typeof(System.Windows.Interop.HwndHost).FullName))
			{
				return;
			}

			sourceElement.WpfRemoteObject.Remote.WpfAutomation.TreeBuildConfiguration = WpfCoreConfiguration.GetTreeBuildConfiguration();

			// With as, a value that is not a SerializableIntPtr becomes null, and then no element
			// is added.
			var p = sourceElement.WpfRemoteObject.Remote.GetInstancePropertyValue("Handle").UnwrapWpf() as SerializableIntPtr?;
			if (p != null)
				state.AddElement(new Win32FlavorElement(p.Value.ToIntPtr()));
		}
	}
}
