/*
 * Pairs endpoints with windows by URL for QtWebEngine hosts only, returning the shared empty
 * result for any other framework. Each endpoint with a non-blank URL pairs with the first window
 * whose PageUrl equals it; endpoints with no equal URL stay unpaired.
 */
using System.Linq;
using WindowsWindowInfo = System.Collections.Generic.KeyValuePair<Ranorex.Plugin.CefHost.ChromeDebugProtocolClient, Ranorex.Plugin.CefHost.ReplaceWindowInfo>;
using System.Collections.Generic;
using static Ranorex.Plugin.CefHost.HwndToDomMapper;

namespace Ranorex.Plugin.CefHost
{
    internal class ByUrlForQtStrategy : IMapStrategy
    {
        public CefResult<WindowsWindowInfo[]> Map(
            IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
            ChromeDebugProtocolClient[] unboundEndpoints,
            ReplaceWindowInfo[] unboundWindowInfos,
            CefFramework frameWorkName)
        {
            if (frameWorkName != CefFramework.QtWebEngine)
                return Empty();

            var windows = new List<WindowsWindowInfo>();
            foreach (var endpoint in unboundEndpoints)
            {
                var url = endpoint.ChromiumTabPage?.PageUrl;
                if (string.IsNullOrWhiteSpace(url))
                    continue;

                if (unboundWindowInfos.Any(u => u.PageUrl == url))
                {
                    // Several windows with the same URL all resolve to the first one, and one
                    // window can be paired with several endpoints.
                    var matchingInfo = unboundWindowInfos.FirstOrDefault(u => u.PageUrl == url);

                    // This can produce many-to-many, but there's not much we can do about that
                    windows.Add(new WindowsWindowInfo(endpoint, matchingInfo));
                }
            }

            return CefResult.Ok(windows.ToArray());
        }
    }
}
