/*
 * Records handles on which the resize strategy has already run, in a capacity-bounded cache whose
 * entries are keyed by handle plus owning process id.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    internal static class ResizeStrategyBlackList
    {
        private static readonly ResizeStrategyCache blackListedHwnds = new ResizeStrategyCache();

        public static void StoreHwnd(IntPtr hwnd)
        {
            blackListedHwnds.Add(new ResizeStrategyItem(hwnd));
        }

        public static bool ContainsHwnd(IntPtr hwnd)
        {
            return blackListedHwnds.Contains(new ResizeStrategyItem(hwnd));
        }

        private class ResizeStrategyItem
        {
            private readonly int processId;

            internal ResizeStrategyItem(IntPtr hwnd)
            {
                Hwnd = hwnd;
                // The process id joins the key so a handle value reused by another process does
                // not match an old entry.
                Win32.GetWindowThreadProcessId(hwnd, out processId);
            }

            internal IntPtr Hwnd { get; }

            public override int GetHashCode()
            {
                // Combines handle and process id the same way Equals compares them, keeping equal
                // items at equal hash codes.
                return (17 * 23 + Hwnd.GetHashCode()) * 23 + processId.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                var other = obj as ResizeStrategyItem;
                if (other == null)
                {
                    return false;
                }
                return Hwnd.Equals(other.Hwnd) && processId.Equals(other.processId);
            }
        }

        private class ResizeStrategyCache
        {
            /// <summary>
            /// Created with 100 and CanItemBeRemoved, which marks an entry removable once its
            /// window no longer exists.
            /// </summary>
            private readonly Cache<ResizeStrategyItem, byte> cache = new Cache<ResizeStrategyItem,byte>(100, CanItemBeRemoved);
            /// <summary>
            /// The byte value is never read; the cache serves as a set of items.
            /// </summary>
            private static readonly byte unused;

            internal void Add(ResizeStrategyItem item)
            {
                cache[item] = unused;
            }

            internal bool Contains(ResizeStrategyItem item)
            {
                return cache.ContainsKey(item);
            }

            private static bool CanItemBeRemoved(KeyValuePair<ResizeStrategyItem, byte> kvp)
            {
                return !Win32.IsWindow(kvp.Key.Hwnd);
            }
        }
    }
}
