/*
 * Applies only to JxBrowser. It pairs each unbound endpoint with the unbound window whose Guid Id
 * equals the endpoint Id read as a Guid. Endpoints without a matching window are left out.
 */
namespace Ranorex.Plugin.CefHost
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ranorex.Common.Collections;

	internal class JxBrowserStrategy : IMapStrategy
	{
		public CefResult<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>[]> Map(
				IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
				ChromeDebugProtocolClient[] unboundEndpoints,
				ReplaceWindowInfo[] unboundWindowInfos,
				CefFramework frameWorkName)
		{
			if (frameWorkName != CefFramework.JxBrowser)
			{
				return HwndToDomMapper.Empty();
			}

			var result = new List<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>>();
			foreach (var endpoint in unboundEndpoints)
			{
				// Strips the parentheses and left-pads with zeros to 32 hex digits. For example,
				// "(1a2b)" becomes 28 zeros followed by "1a2b". A non-hex Id, or one longer than
				// 32 characters, makes Guid.Parse throw out of Map.
				Guid endPointID = Guid.Parse(endpoint.Id.TrimStart('(').TrimEnd(')').PadLeft(32, '0'));
				// Casting to nullable makes FirstOrDefault return null on no match, instead of a
				// default struct that could not be told apart from a real one.
				ReplaceWindowInfo? windowInfo = unboundWindowInfos.Where(u => u.Id == endPointID).Cast<ReplaceWindowInfo?>().FirstOrDefault();
				if (windowInfo != null)
				{
					result.Add(new KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>(endpoint, windowInfo.Value));
				}
			}

			return CefResult.Ok(result.ToArray());
		}
	}
}
