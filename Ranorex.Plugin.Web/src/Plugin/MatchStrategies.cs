/*
 * Finds the browser window, as reported by the DOM proxy, that belongs to a native window handle.
 * Strategies run from cheapest to most intrusive: cached id, exact screen bounds, window title,
 * then a temporary resize. Each stage returns as soon as exactly one window remains; an empty
 * result resets the candidates to all windows, while several candidates are passed on to be
 * narrowed by the next stage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    internal static class MatchStrategies
    {
        /// <summary>
        /// Shared empty result returned by several methods; the same list instance reaches every
        /// caller.
        /// </summary>
        private static readonly IList<BrowserWindow> Empty = new List<BrowserWindow>();

        public static IList<BrowserWindow> MatchWithStandardStrategies(IDom proxy, IntPtr hwnd)
        {
            var windows = GetWindows(proxy);
            var matchedOrAll = FromCache(windows, hwnd);
            if (matchedOrAll.Count == 1)
            {
                return matchedOrAll;
            }
            else if (matchedOrAll.Count == 0)
            {
                matchedOrAll = windows;
            }

            matchedOrAll = ByScreenLocation(matchedOrAll, hwnd);
            if (matchedOrAll.Count == 1)
            {
                return matchedOrAll;
            }
            else if (matchedOrAll.Count == 0)
            {
                matchedOrAll = windows;
            }

            matchedOrAll = ByWindowName(matchedOrAll, hwnd);
            if (matchedOrAll.Count == 1)
            {
                return matchedOrAll;
            }
            else if (matchedOrAll.Count == 0)
            {
                matchedOrAll = windows;
            }

            matchedOrAll = ByWindowResizing(matchedOrAll, hwnd, proxy);
            if (matchedOrAll.Count == 1)
            {
                return matchedOrAll;
            }

            // Several candidates after the resize stage, or none, count as no match.
            return Empty;
        }

        public static IList<BrowserWindow> FromCache(IList<BrowserWindow> windows, IntPtr hwnd)
        {
            int id;
            if (HwndToWindowId.TryGetWindowId(hwnd, out id))
            {
                // Single throws when the cached id matches no window or several windows, so the
                // cache has to agree with the proxy's current windows.
                return ToList(windows.Single(w => w.WindowId == id));
            }
            return Empty;
        }

        public static IList<BrowserWindow> ByScreenLocation(IList<BrowserWindow> windows, IntPtr hwnd)
        {
            var result = new List<BrowserWindow>();
            foreach (var window in windows)
            {
                // The root ancestor is the top-level window; its full window rectangle is compared
                // with each window's tab bounds.
                var formHwnd = Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetRoot);
                Rectangle wr;
                Win32.GetWindowRect(formHwnd, out wr);
                if (window.HasTabWithMatchingSize(wr))
                {
                    result.Add(window);
                }
            }
            return result;
        }

        public static IList<BrowserWindow> ByWindowName(IList<BrowserWindow> windows, IntPtr hwnd)
        {
            var tabs = windows.SelectMany(w => w.Tabs).ToList();
            // Title matching is delegated to SharedMatchStrategies, which returns window ids;
            // windows keep their input order.
            var ids = new HashSet<int>(SharedMatchStrategies.GetWindowIdsWithMatchingTitle(hwnd, tabs));
            return windows.Where(w => ids.Contains(w.WindowId)).ToList();
        }

        /// <summary>
        /// Shrinks the form and picks the browser window whose reported height changed.
        /// </summary>
        /// <param name="windows">Open browser windows</param>
        /// <param name="hwnd">Hwnd of the browser window</param>
        /// <param name="proxy">Used to read the window information from the browser</param>
        /// <returns>A list holding the matched browser window, or an empty list</returns>
        public static IList<BrowserWindow> ByWindowResizing(IList<BrowserWindow> windows, IntPtr hwnd, IDom proxy)
        {
            // Each handle gets at most one resize attempt while its blacklist entry lasts, since
            // the finally block below records it whatever the outcome.
            if (ResizeStrategyBlackList.ContainsHwnd(hwnd))
            {
                return Empty;
            }

            try
            {
                var form = HwndToForm.GetFormForHwnd(hwnd);
                var r = form.ScreenRectangle;
                if (!TryReduceFormHeight(form, r))
                {
                    // Restores the original size, since the failed attempts may have left the form
                    // shortened.
                    form.Resize(r.Width, r.Height);
                    return Empty;
                }

                try
                {
                    var resizedWindows = GetWindows(proxy);
                    foreach (var window in windows)
                    {
                        var resizedWindow = resizedWindows.SingleOrDefault(w => w.WindowId == window.WindowId);
                        if (resizedWindow != null)
                        {
                            var resizedTab = resizedWindow.Tabs.FirstOrDefault();
                            // Tabs are ordered focused first, so the resized window's first tab is
                            // compared against every tab of the earlier snapshot; any height
                            // difference marks the window that belongs to the resized form.
                            if (resizedTab != null && window.Tabs.Any(t => t.WindowHeight != resizedTab.WindowHeight))
                            {
                                return ToList(window);
                            }
                        }
                    }
                }
                finally
                {
                    // Restores the original size on every path out of the comparison, including
                    // exceptions.
                    form.Resize(r.Width, r.Height);
                }
            }
            finally
            {
                ResizeStrategyBlackList.StoreHwnd(hwnd);
            }
            return Empty;
        }

        private static IList<BrowserWindow> ToList(BrowserWindow window)
        {
            return new List<BrowserWindow>{window};
        }

        /// <summary>
        /// A client rectangle will not be redrawn when resizing happens.
        /// The magic numbers specified here should usually result in a redraw,
        /// or be just enough to be noticied by the flavor.
        /// </summary>
        private static bool TryReduceFormHeight(Form form, Rectangle r)
        {
            // Each attempt shrinks from the original height, not cumulatively: for a height of 800
            // the form is tried at 798, 790, 750 and 700 until the element rectangle changes.
            if(ReduceFormHeight(form, r, 2))
            {
                return true;
            }
            if(ReduceFormHeight(form, r, 10))
            {
                return true;
            }
            if(ReduceFormHeight(form, r, 50))
            {
                return true;
            }
            if(ReduceFormHeight(form, r, 100))
            {
                return true;
            }
            return false;
        }

        private static bool ReduceFormHeight(Form form, Rectangle r, int reduceHeight)
        {
            var wfe = form.Element?.FlavorElement;
            // Without a flavor element, or when it reports a client rectangle, nothing is resized
            // and the attempt fails.
            if (wfe == null || wfe.IsClientRectangle)
            {
                return false;
            }
            form.Resize(r.Width, r.Height - reduceHeight);
            // Success means the element's rectangle now differs from the one read before any
            // shrinking.
            if (!r.Equals(wfe.ElementRectangle))
            {
                return true;
            }
            return false;
        }

        private static IList<BrowserWindow> GetWindows(IDom proxy)
        {
            return BrowserWindow.CreateFromTabs(proxy.GetAllWindows());
        }
    }
}
