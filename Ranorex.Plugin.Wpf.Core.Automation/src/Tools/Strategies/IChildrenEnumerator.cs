using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Enumerates the logical and the visual children of dependency objects.
    /// </summary>
    internal interface IChildrenEnumerator
    {
        IEnumerable<DependencyObject> GetLogicalChildren(DependencyObject depo);

        IEnumerable<DependencyObject> GetVisualChildren(DependencyObject depo);
    }
}
