/*
 * Bundles a tree builder, a role detector and a string-to-string-set map, which starts empty, into
 * one mutable object whose members can all be replaced after construction.
 */
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core
{
    internal sealed class ClientContext
    {
        internal ClientContext(ITreeBuilder treeBuilder, IRoleDetector roleDetector)
        {
            // Created empty, so entries can be added right away without a null check.
            InstancePropertyConfiguration = new Dictionary<string, HashSet<string>>();
            TreeBuilder = treeBuilder;
            RoleDetector = roleDetector;
        }

        public Dictionary<string, HashSet<string>> InstancePropertyConfiguration { get; set; }
        public ITreeBuilder TreeBuilder { get; set; }
        public IRoleDetector RoleDetector { get; set; }
    }
}
