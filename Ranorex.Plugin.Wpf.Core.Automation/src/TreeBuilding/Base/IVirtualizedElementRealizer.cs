using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base
{
    /// <summary>
    /// Realizes the items of virtualizing containers before their children are read.
    /// </summary>
    internal interface IVirtualizedElementRealizer
    {
        void UpdateVirtualization(DependencyObject depo);
    }
}
