/*
 * Groups browser-reported tabs into windows by window id and tests whether any tab's reported
 * bounds equal a given screen rectangle, which lets a native window be matched to a browser
 * window.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ranorex.Plugin
{
    internal sealed class BrowserWindow
    {
        public int WindowId { get; private set; }
        public IEnumerable<TabWindowInfo> Tabs { get; private set; }

        public BrowserWindow(int windowId, IEnumerable<TabWindowInfo> tabs)
        {
            WindowId = windowId;
            // OrderByDescending on a bool puts tabs with WindowFocused true first, so
            // Tabs.FirstOrDefault yields a focused tab when one exists.
            Tabs = tabs.OrderByDescending(t => t.WindowFocused).ToList();
        }

        public static IList<BrowserWindow> CreateFromTabs(IEnumerable<TabWindowInfo> tabs)
        {
            return tabs.GroupBy(t => t.WindowId).Select(g => new BrowserWindow(g.Key, g.ToList())).ToList();
        }

        public bool HasTabWithMatchingSize(Rectangle r)
        {
            foreach (var tab in Tabs)
            {
                if (r.X == tab.WindowLeft
                    && r.Y == tab.WindowTop
                    && r.Width == tab.WindowWidth
                    && r.Height == tab.WindowHeight)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
