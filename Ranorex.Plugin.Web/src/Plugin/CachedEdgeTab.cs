/*
 * Groups an Edge tab's list item, content element and window so WebFlavor helpers can reuse them
 * by reference.
 */
using Microsoft.Win32;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Core.Testing;

namespace Ranorex.Plugin
{
    internal class CachedEdgeTab
    {
        public ListItem Tab { get; set; }
        public Element TabContent { get; set; }
        public Element Window { get; set; }
    }
}
