/*
 * Reports no logical or visual children for any object, so a tree walk using this enumerator stops
 * descending at that node.
 */
using System.Windows;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class NullChildrenEnumerator : IChildrenEnumerator
    {
        public static readonly IChildrenEnumerator Instance = new NullChildrenEnumerator();

        public IEnumerable<DependencyObject> GetLogicalChildren(DependencyObject depo)
        {
            // Returns an empty sequence rather than null, so callers can enumerate the result
            // directly.
            return Enumerable.Empty<DependencyObject>();
        }

        public IEnumerable<DependencyObject> GetVisualChildren(DependencyObject depo)
        {
            return Enumerable.Empty<DependencyObject>();
        }
    }
}
