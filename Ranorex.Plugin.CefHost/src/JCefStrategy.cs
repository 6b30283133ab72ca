/*
 * Applies only to JCEF. It binds the single top-level endpoint, the one with a null or empty
 * ParentID, and that endpoint's direct children to the single unbound window. Any other framework,
 * or counts other than one, yields an empty successful result.
 */
namespace Ranorex.Plugin.CefHost
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ranorex.Common.Collections;

	internal class JCefStrategy : IMapStrategy
	{
		public CefResult<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>[]> Map(
				IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
				ChromeDebugProtocolClient[] unboundEndpoints,
				ReplaceWindowInfo[] unboundWindowInfos,
				CefFramework frameWorkName)
		{
			if (frameWorkName != CefFramework.JCEF)
			{
				return HwndToDomMapper.Empty();
			}

			var result = new List<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>>();
			// Both counts must be exactly one, because with two windows or two root endpoints
			// there is no way to tell which goes where.
			if (unboundEndpoints.Count(e => string.IsNullOrEmpty(e.ChromiumTabPage.ParentID)) == 1
					&& unboundWindowInfos.Count() == 1)
			{
				var topLevelHandle = unboundWindowInfos.First();
				// Looks for a null or empty ParentID, matching the count above.
				var topLevelEndpoint = unboundEndpoints.First(e => string.IsNullOrEmpty(e.ChromiumTabPage.ParentID));
				result.Add(KeyValuePair.From(topLevelEndpoint, topLevelHandle));

				foreach (var endpoint in unboundEndpoints.Where(e => !string.IsNullOrEmpty(e.ChromiumTabPage.ParentID)))
				{
					// Only direct children whose ParentID equals the root endpoint's Id are bound.
					// Deeper descendants stay unbound for later strategies.
					if (endpoint.ChromiumTabPage.ParentID == topLevelEndpoint.Id)
					{
						result.Add(KeyValuePair.From(endpoint, topLevelHandle));
					}
				}
			}

			return CefResult.Ok(result.ToArray());
		}
	}
}
