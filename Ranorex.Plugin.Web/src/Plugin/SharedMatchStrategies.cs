/*
 * Works out which browser windows hold a native window by comparing its parent and root window
 * captions with the titles of the selected tabs. It returns the set of matching window ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Some shared/generic/reusable algorithms for match strategies.
    /// </summary>
    public static class SharedMatchStrategies
    {
        private static Regex emdash = new Regex(" \\p{Pd} ");
        public static HashSet<int> GetWindowIdsWithMatchingTitle(IntPtr hwnd, IEnumerable<TabWindowInfo> tabs)
        {
            string outer = Win32.GetWindowText(Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetParent));

            string inner = Win32.GetWindowText(Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetRoot));
            // Keeps the first non-blank piece before a space-dash-space separator. For example,
            // the root caption "Inbox - Browser" gives "Inbox". A caption with no usable piece
            // becomes empty.
            string[] innerParts = emdash.Split(inner).Select(s => s.Trim()).Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
            if (innerParts.Length > 0)
                inner = innerParts[0].Trim();
            else
                inner = string.Empty;

            // Without a parent caption, the trimmed root text is used for both the exact and the
            // prefix test.
            if (outer == string.Empty)
                outer = inner;

            HashSet<int> matchedWindows = new HashSet<int>();

            foreach (var item in tabs)
            {
                if (item.Selected)
                {
                    // The length checks skip prefix tests on empty text, because every title
                    // starts with "".
                    if (item.Title == outer || (outer.Length > 0 && item.Title.StartsWith(outer)) || (inner.Length > 0 && item.Title.StartsWith(inner)))
                    {
                        matchedWindows.Add(item.WindowId);
                    }
                }
            }

            return matchedWindows;
        }
    }
}
