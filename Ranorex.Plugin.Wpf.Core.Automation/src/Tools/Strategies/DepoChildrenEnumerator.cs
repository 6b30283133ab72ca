/*
 * Supplies an object's logical and visual children by delegating to LogicalHelper and
 * VisualHelper.
 */
using System.Windows;
using System.Collections.Generic;

using Ranorex.Plugin.Wpf.Core.Tools.Base;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class DepoChildrenEnumerator : IChildrenEnumerator
    {
        /// <summary>
        /// Holds no state, so this single shared instance serves every caller.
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
