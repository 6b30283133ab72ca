/*
 * Lists a DepoGroup's logical or visual children by joining the children of each of its leaves,
 * each obtained from the enumerator chosen for that leaf. For leaves marked LeafType.Leaf,
 * children that are themselves members of the group are dropped; other leaves pass all their
 * children through. Results are built lazily, so the group is read only when the sequence is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using DependencyObjectHandle = System.Windows.DependencyObject;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class DogChildrenEnumerator : IChildrenEnumerator
    {
        public static readonly IChildrenEnumerator Instance = new DogChildrenEnumerator();

        public IEnumerable<DependencyObjectHandle> GetLogicalChildren(DependencyObjectHandle depo)
        {
            // The cast throws for anything that is not a DepoGroup; DepoStrategySelection hands
            // this enumerator only DepoGroup objects.
            var dog = (DepoGroup)depo;
            return dog.Leafs.SelectMany(x => {
                var cs = DepoStrategySelection.GetChildrenEnumerator(x.Key).GetLogicalChildren(x.Key);
                return x.Value == LeafType.Leaf ? cs.Where(lc => !dog.Contains(lc)) : cs;
            });
        }

        public IEnumerable<DependencyObjectHandle> GetVisualChildren(DependencyObjectHandle depo)
        {
            var dog = (DepoGroup)depo;
            return dog.Leafs.SelectMany(x => {
                var cs = DepoStrategySelection.GetChildrenEnumerator(x.Key).GetVisualChildren(x.Key);
                return x.Value == LeafType.Leaf ? cs.Where(lc => !dog.Contains(lc)) : cs;
            });
        }
    }
}
