/*
 * Reads the CEF plug-in's settings from Configuration.Current on every property access, so a
 * change to the current configuration shows up on the next read. The boolean settings are read
 * directly, and the list settings are parsed by GetList into a new array each time. The default
 * arrays are not used as fallbacks here, so an unset list key yields an empty array, not the
 * defaults.
 */
using System;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;

namespace Ranorex.Plugin {
    /// <summary>
    /// The CEF plug-in's settings, read from the current configuration. List settings hold their
    /// entries separated by ';'.
    /// </summary>
    internal static class CefConfiguration {
        internal const string ProcessNameBlackListKey = "plugins.cef.ProcessNameBlackList";
        internal const string DomRegexBlackListKey = "plugins.cef.DomRegexBlackList";
        internal const string WinFormsControlTypeWhiteListKey = "plugins.cef.WinFormsControlTypeWhiteList";
        internal const string WpfFullTypeWhiteListKey = "plugins.cef.WpfFullTypeWhiteList";
        internal const string ForceHwndRectangleKey = "plugins.cef.ForceHwndRectangle";
        internal const string EnableCefDebugCapabilityKey = "plugins.cef.EnableCefDebugCapability";

        /// <summary>
        /// GetList never falls back to these entries, so they take effect only if they are written
        /// into the configuration.
        /// </summary>
        internal static readonly string[] WinFormsControlTypeWhiteListDefaults = {
            "CefSharp.WinForms.ChromiumWebBrowser",
            "DotNetBrowser.WinForms.WinFormsBrowserView",
            "Microsoft.Web.WebView2.WinForms.WebView2",
        };

        internal static readonly string[] WpfFullTypeWhiteListDefaults = ConfigDefaults.CefDefaults.WpfFullTypeWhiteListDefaults;

        /// <summary>
        /// Each entry is converted to CIString after GetList has trimmed it and dropped empty
        /// entries.
        /// </summary>
        internal static CIString[] ProcessNameBlackList => GetList(ProcessNameBlackListKey).Select(p => (CIString) p).ToArray();

        internal static string[] DomCaseInsensitiveRegexBlackList => GetList(DomRegexBlackListKey);

        internal static string[] WinFormsControlTypeWhiteList => GetList(WinFormsControlTypeWhiteListKey);

        internal static string[] WpfFullTypeWhiteList => GetList(WpfFullTypeWhiteListKey);

        internal static bool ForceHwndRectangle => Configuration.Current.Get<bool>(ForceHwndRectangleKey);

        internal static bool EnableCefDebugCapability => Configuration.Current.Get<bool>(EnableCefDebugCapabilityKey);

        /// <summary>
        /// Splits on ';', trims each entry and drops empty ones. For example, " a; ;b;" yields
        /// ["a", "b"].
        /// </summary>
        private static string[] GetList(string key) {
            // A missing value becomes an empty string, so the result is an empty array rather than
            // a null reference.
            var value = Configuration.Current.Get<string>(key) ?? string.Empty;
            return value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(v => v.Trim())
                        .Where(v => v.Length > 0)
                        .ToArray();
        }
    }
}
