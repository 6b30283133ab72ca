/*
 * Pairs the endpoint with the window directly when exactly one unbound endpoint and exactly one
 * unbound window remain, needing no other evidence. For WPF hosts the window's bounds are replaced
 * by the document rect the endpoint reports, if it reports one. Any other count gives the shared
 * empty result.
 */
using System.Collections.Generic;
using System.Linq;
using Contract = System.Diagnostics.Contracts.Contract;
using WindowsWindowInfo = System.Collections.Generic.KeyValuePair<Ranorex.Plugin.CefHost.ChromeDebugProtocolClient, Ranorex.Plugin.CefHost.ReplaceWindowInfo>;
using static Ranorex.Plugin.CefHost.HwndToDomMapper;
using Ranorex.Common.Collections;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class BySingleTabStrategy : IMapStrategy
    {
        public CefResult<WindowsWindowInfo[]> Map(
            IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
            ChromeDebugProtocolClient[] unboundEndpoints,
            ReplaceWindowInfo[] unboundWindowInfo, CefFramework framework)
        {
            if(unboundEndpoints.Count() == 1 && unboundWindowInfo.Count() == 1)
            {
                var windowInfo = unboundWindowInfo.First();
                var endpoint = unboundEndpoints.First();
                if (windowInfo.SourceFlavor == ReplaceSourceFlavor.Wpf)
                {
                    var documentWindowRect = endpoint.GetDocumentWindowRectInternal(framework);
                    // Without a document rect the WPF window info is kept unchanged.
                    if (documentWindowRect != null)
                    {
                        windowInfo = new ReplaceWindowInfo(windowInfo, documentWindowRect.Value);
                    }
                }
                return CefResult.Ok(new[] { KeyValuePair.From(endpoint, windowInfo) });
            }
            return Empty();
        }
    }
}
