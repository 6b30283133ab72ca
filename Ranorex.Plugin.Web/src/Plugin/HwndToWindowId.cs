/*
 * Remembers which browser window id belongs to a native handle; Store overwrites an existing entry
 * and a miss reports false with id -1.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin
{
    internal static class HwndToWindowId
    {
        private static readonly Dictionary<IntPtr, int> windowIdCache = new Dictionary<IntPtr, int>();

        public static void Store(IntPtr hwnd, int windowId)
        {
            windowIdCache[hwnd] = windowId;
        }

        public static bool TryGetWindowId(IntPtr hwnd, out int id)
        {
            if (windowIdCache.ContainsKey(hwnd))
            {
                id = windowIdCache[hwnd];
                return true;
            }
            id = -1;
            return false;
        }
    }
}
