using System.Collections.Generic;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Binds debug-protocol endpoints (tabs) to the windows that show them.
    /// </summary>
    internal interface IMapStrategy
    {
        CefResult<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>[]> Map(
            IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
            ChromeDebugProtocolClient[] unboundEndpoints,
            ReplaceWindowInfo[] unboundWindowInfos,
            CefFramework framework);
    }
}
