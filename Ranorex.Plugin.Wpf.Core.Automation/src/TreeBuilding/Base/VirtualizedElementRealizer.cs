/*
 * Implements IVirtualizedElementRealizer by forwarding each UpdateVirtualization call to the
 * DepoHelper given at construction.
 */
using System.Windows;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base
{
	internal sealed class VirtualizedElementRealizer : IVirtualizedElementRealizer
	{
		private readonly DepoHelper depoHelper;

		public VirtualizedElementRealizer(DepoHelper dh)
		{
			depoHelper = dh;
		}

		public void UpdateVirtualization(DependencyObject depo)
		{
			depoHelper.UpdateVirtualizationProperties(depo);
		}
	}
}
