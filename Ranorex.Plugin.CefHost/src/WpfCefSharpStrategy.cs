namespace Ranorex.Plugin.CefHost
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using Ranorex.Common.Collections;
	using Ranorex.Common.Extensions;
	using Ranorex.Core.Reporting;

	/// <summary>
	/// Maps strategy for embedded and offscreen CefSharp.
	/// Assumes that if there is a single top level window handle without a debugger url. it must be for
	/// Cefsharp embedded.
	/// </summary>
	internal sealed class WpfCefSharpStrategy : IMapStrategy
	{
		public CefResult<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>[]> Map(
				IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
				ChromeDebugProtocolClient[] unboundEndpoints,
				ReplaceWindowInfo[] unboundWindowInfo,
				CefFramework framework)
		{
			// Avoid exceptions: 
			// If more than one window info, we have an invalid attach mode.
			if (unboundWindowInfo.Length != 1)
			{
				return HwndToDomMapper.Empty();
			}

			// get necessary info.
			var windowInfo = unboundWindowInfo.First();

			// Avoid exceptions:
			if (windowInfo.SourceFlavor != ReplaceSourceFlavor.Wpf && framework != CefFramework.QtWebEngine)
			{
				return HwndToDomMapper.Empty();
			}

			// filter aggregate endpoints maximized as only one.
			var candidates = unboundEndpoints
					.ToLookup(endpoint => endpoint.GetDocumentWindowRectInternal(framework, windowInfo.SourceFlavor))
					.Where(g => g.Key != null
							&& g.Key.Value.Location == Point.Empty
							&& g.Key.Value.Size == windowInfo.Bounds.Size
							&& g.HasCountLessThan(2));

			// Binds only when exactly one rectangle qualifies. Otherwise it returns empty and
			// leaves the decision to later strategies.
			if (candidates.Count() == 1)
			{
				return CefResult.Ok(new[]
				{
					KeyValuePair.From(candidates.First().ElementAt(0), windowInfo)
				});
			}

			// not enough information.
			return HwndToDomMapper.Empty();
		}
	}
}
