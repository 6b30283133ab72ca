/*
 * Provides a realizer that does nothing when asked to update virtualization, shared through one
 * static instance wherever no realizing should happen.
 */
using System.Windows;
using System.Windows.Automation;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using ItemsControl = System.Windows.Controls.ItemsControl;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base {
    internal sealed class NopRealizer : IVirtualizedElementRealizer {
        public static readonly IVirtualizedElementRealizer Instance = new NopRealizer();

        public void UpdateVirtualization(DependencyObject depo) { }
    }
}
