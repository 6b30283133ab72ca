using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding
{
    /// <summary>
    /// Replaces an element by the group that it leads, or leaves it as it is.
    /// </summary>
    internal interface IDepoSlurper
    {
        DependencyObject SlurpFromFixedElement(DependencyObject root);
    }
}
