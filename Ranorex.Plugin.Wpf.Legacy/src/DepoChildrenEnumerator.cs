/*
 * Supplies the children of a plain DependencyObject through one stateless shared instance, passing
 * logical lookups to LogicalHelper.GetChildren and visual lookups to VisualHelper.GetChildren.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
    //logical strategy: iterate logical children, visual strategy: iterate visual children
    internal sealed class DepoChildrenEnumerator : IChildrenEnumerator
    {
        /// <summary>
        /// Holds no state, so this single instance can serve every caller.
        /// </summary>
        public static readonly IChildrenEnumerator Instance = new DepoChildrenEnumerator();

        public IEnumerable<DependencyObject> GetLogicalChildren(DependencyObject depo)
        {
            return LogicalHelper.GetChildren(depo);
        }

        public IEnumerable<DependencyObject> GetVisualChildren(DependencyObject depo)
        {
            return VisualHelper.GetChildren(depo);
        }
    }
}
