/*
 * Maps a native window handle to a Form adapter, caching the result per handle and dropping a
 * cached entry once its Win32 flavor element is no longer valid.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin
{
    internal static class HwndToForm
    {
        private static readonly Dictionary<IntPtr, Form> formCache = new Dictionary<IntPtr, Form>();

        public static Form GetFormForHwnd(IntPtr hwnd)
        {
            Form cachedForm;
            if (TryGetForm(hwnd, out cachedForm))
            {
                return cachedForm;
            }

            // IntPtr formats as a decimal number, so handle 0x1A2B becomes /form[@handle='6699'];
            // the first match wins.
            var path = Core.RxPath.Parse(String.Format("/form[@handle='{0}']", hwnd));
            var elements = Core.ElementEngine.Instance.RootElement.Find(path);
            if (elements.Count > 0)
            {
                var form = Form.FromElement(elements[0]);
                Store(hwnd, form);
                return form;
            }

            // Nothing is cached when no form is found, so the search repeats on the next call.
            return null;
        }

        private static void Store(IntPtr hwnd, Form form)
        {
            formCache[hwnd] = form;
        }

        private static bool TryGetForm(IntPtr hwnd, out Form form)
        {
            form = null;
            if (formCache.ContainsKey(hwnd))
            {
                var f = formCache[hwnd];
                // A stale entry is removed so the caller falls back to a fresh search.
                var valid = f.Element.FlavorElement.AsEquivalentWin32FlavorElement().Valid;
                if (!valid)
                {
                    formCache.Remove(hwnd);
                    return false;
                }
                form = f;
                return true;
            }
            return false;
        }
    }
}
