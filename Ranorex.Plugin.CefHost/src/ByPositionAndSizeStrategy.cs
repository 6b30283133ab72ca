/*
 * Pairs debugger endpoints with replaced windows by matching each endpoint's document window
 * rectangle against each window's bounds. If any endpoint's rectangle cannot be read, it returns
 * an empty mapping. Otherwise only rectangles that occur exactly once among endpoints and exactly
 * once among windows are paired, so ambiguous matches stay unbound.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Common.Collections;
using Ranorex.Common.Extensions;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class ByPositionAndSizeStrategy : IMapStrategy
    {
        public CefResult<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>[]> Map(IDictionary<ChromeDebugProtocolClient,
                                                                                                       ReplaceWindowInfo> knownMappings,
                                                                                           ChromeDebugProtocolClient[] unboundEndpoints,
                                                                                           ReplaceWindowInfo[] unboundWindowInfo,
                                                                                           CefFramework frameWork)
        {
            // Endpoints are grouped by their rectangle; a failed read lands under the null key,
            // which the next check looks up.
            var lu = unboundEndpoints.ToLookup(x => x.GetDocumentWindowRectInternal(frameWork, null));
            if (lu[null].Any())
            {
                /* We cannot use this strategy since the position could not be retrieved. */
                return HwndToDomMapper.Empty();
            }

            // Both sides keep only groups with a single member, so Single() cannot throw. For
            // example, two endpoints at the same position are both dropped, even if one window has
            // those bounds.
            var mappedPairs = from endpoint in lu
                              where endpoint.Key.HasValue && endpoint.HasCountLessThan(2)
                              join windowinfo in
                              (from wi in unboundWindowInfo
                               group wi by wi.Bounds into p
                               where p.HasCountLessThan(2)
                               select p)
                              on endpoint.Key equals windowinfo.Key
                              select KeyValuePair.From(endpoint.Single(), windowinfo.Single());

            return CefResult.Ok(mappedPairs.ToArray());
        }
    }
}
