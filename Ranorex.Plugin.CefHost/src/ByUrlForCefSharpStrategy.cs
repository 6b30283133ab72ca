/*
 * Pairs endpoints with the single unbound window of a CefSharp or WebView2 host by comparing page
 * URLs. It applies only to WPF windows under CefSharp or WebView2 and to WinForms windows under
 * CefSharp; all other cases return the shared empty result.
 */
using System.Linq;
using WindowsWindowInfo = System.Collections.Generic.KeyValuePair<Ranorex.Plugin.CefHost.ChromeDebugProtocolClient, Ranorex.Plugin.CefHost.ReplaceWindowInfo>;
using System.Collections.Generic;
using static Ranorex.Plugin.CefHost.HwndToDomMapper;

namespace Ranorex.Plugin.CefHost
{
    internal class ByUrlForCefSharpStrategy : IMapStrategy
    {
        public CefResult<WindowsWindowInfo[]> Map(
            IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
            ChromeDebugProtocolClient[] unboundEndpoints,
            ReplaceWindowInfo[] unboundWindowInfos,
            CefFramework frameWorkName)
        {
            // Exactly one window is required, so matchingWindowCount is always 0 or 1, and several
            // endpoints with the same URL can all pair with that one window.
            if (unboundWindowInfos.Length != 1)
                return Empty();

            var onlyWindowInfo = unboundWindowInfos.FirstOrDefault();
            var isCefSharpWindow = onlyWindowInfo.SourceFlavor == ReplaceSourceFlavor.Wpf
                && (frameWorkName == CefFramework.CefSharp || frameWorkName == CefFramework.WebView2);
            var isWinFormsCefSharpWindow = onlyWindowInfo.SourceFlavor == ReplaceSourceFlavor.WinForms
                && frameWorkName == CefFramework.CefSharp;

            if (!isCefSharpWindow && !isWinFormsCefSharpWindow)
                return Empty();

            var windows = new List<WindowsWindowInfo>();
            foreach (var endpoint in unboundEndpoints)
            {
                // Endpoints without a tab page or with a blank URL are skipped.
                var url = endpoint.ChromiumTabPage?.PageUrl;
                if (string.IsNullOrWhiteSpace(url))
                    continue;

                var matchingWindowCount = unboundWindowInfos.Count(u => u.PageUrl == url);
                if (matchingWindowCount == 1)
                {
                    var matchingInfo = unboundWindowInfos.Single(u => u.PageUrl == url);
                    // This can produce many-to-many, but there's not much we can do about that
                    windows.Add(new WindowsWindowInfo(endpoint, matchingInfo));
                }
            }

            return CefResult.Ok(windows.ToArray());
        }
    }
}
