/*
 * Supplies a shared realizer whose UpdateVirtualization does nothing.
 */
namespace Ranorex.Plugin.Wpf {
using System.Windows;

internal sealed class NopRealizer : IVirtualizedElementRealizer {
public static readonly IVirtualizedElementRealizer Instance =
new NopRealizer();
public void UpdateVirtualization(DependencyObject depo) {
}
}
}
