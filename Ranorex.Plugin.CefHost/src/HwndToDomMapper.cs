namespace Ranorex.Plugin.CefHost
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using NLog;
	using Ranorex.Common.Threading;
	using Ranorex.Core;

	/// <summary>
	/// Mapper for screen native windows to CEF debug enpoints.
	/// </summary>
	internal sealed class HwndToDomMapper
	{
		/// <summary>
		/// The map strategies.
		/// </summary>
		private readonly Locked<IMapStrategy[]> mapStrategies;

		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly Logger log = LoggerFactory.Get();

		/// <summary>
		/// Initializes a new instance of the <see cref="HwndToDomMapper"/> class.
		/// </summary>
		public HwndToDomMapper()
				: this(CreateDefaultMapStrategies())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HwndToDomMapper"/> class.
		/// </summary>
		/// <param name="strategies">The strategies.</param>
		public HwndToDomMapper(IMapStrategy[] strategies)
		{
			if (strategies == null)
			{
				throw new ArgumentNullException(nameof(strategies));
			}

			if (strategies.Any(x => x == null))
			{
				throw new ArgumentException("must not contain null strategies", nameof(strategies));
			}

			this.mapStrategies = Locked.From(strategies);
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		public static HwndToDomMapper Instance { get; } = new HwndToDomMapper();

		/// <summary>
		/// Returns an empty mapping.
		/// </summary>
		/// <returns>Empty CefResult Array</returns>
		public static CefResult<KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>[]> Empty()
		{
			return CefResult.Ok(
					new KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>[0]);
		}

		/// <summary>
		/// Order matters because the first strategy to bind an endpoint wins. Framework-specific
		/// rules run first and the screenshot fallback runs last.
		/// </summary>
		public static IMapStrategy[] CreateDefaultMapStrategies()
		{
			return new IMapStrategy[]
			{
				new JxBrowserStrategy(),
				new JCefStrategy(),
				new ByUrlForQtStrategy(),
				new ByUrlForCefSharpStrategy(),
				new BySingleTabStrategy(),
				new ElectronStrategy(),
				new ByPositionAndSizeStrategy(),
				new WpfCefSharpStrategy(),
				new ByScreenshotStrategy()
			};
		}

		/// <summary>
		/// Maps known debug endpoints to native window handles by all known map strategies.
		/// </summary>
		/// <param name="knownMappings">The known mappings.</param>
		/// <param name="endpoints">The endpoints.</param>
		/// <param name="replaceWindowInfo">The replace window information.</param>
		/// <param name="framework">The CEF framework to use.</param>
		/// <returns>
		/// Empty result if no window handle could be successfully mapped to given tabs. Otherwise the result of the
		/// first successful map strategy is returned.
		/// </returns>
		public CefResult<CefUnit> Map(IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
				ISet<ChromeDebugProtocolClient> endpoints,
				ICollection<ReplaceWindowInfo> replaceWindowInfo,
				CefFramework framework)
		{
			// Stale bindings are removed first, so their endpoints and windows count as unbound
			// again for the strategies below.
			RemoveObsoleteBindings(knownMappings, endpoints);

			using (var strategies = this.mapStrategies.Access())
			{
				foreach (var strategy in strategies.Value)
				{
					// Unbound sets are recomputed on every pass, so later strategies only see what
					// earlier ones left over.
					var unboundEndpoints = endpoints.Except(knownMappings.Keys).ToArray();
					var unboundratings = replaceWindowInfo.Except(knownMappings.Values).ToArray();

					// Stops as soon as every endpoint is bound. In that case windows that are
					// still unbound are not reported as NoWindow.
					if (!unboundEndpoints.Any())
					{
						return CefResult.Unit();
					}

					// An error from any strategy ends the whole mapping. Pairs added by earlier
					// strategies stay in knownMappings.
					var result = strategy.Map(knownMappings, unboundEndpoints, unboundratings, framework);
					if (result.IsError)
					{
						return result.ToErrorOf<CefUnit>();
					}

					foreach (var pair in result.Success)
					{
						log.Debug($"Map {pair.Key.Id} to {pair.Value.Id} ({strategy})");
						// Add throws if a strategy returns an endpoint that is already a key, so
						// strategies must only pair unbound endpoints.
						knownMappings.Add(pair);
					}
				}
			}

			// Every window info must be bound once all strategies have run. Surplus endpoints are
			// tolerated, but surplus windows are not.
			if (replaceWindowInfo.Except(knownMappings.Values).Any())
			{
				// we expected more native handles to be bound.
				return CefResult.Error<CefUnit>(CefErrorType.NoWindow);
			}

			return CefResult.Unit();
		}

		/// <summary>
		/// Replaces the map strategies used by this instance.
		/// </summary>
		/// <param name="mapStrategies">Map strategies.</param>
		public void Remap(IMapStrategy[] mapStrategies)
		{
			if (mapStrategies == null)
			{
				throw new ArgumentNullException(nameof(mapStrategies));
			}

			if (mapStrategies.Any(x => x == null))
			{
				throw new ArgumentException("must not contain null strategies", nameof(mapStrategies));
			}

			using (var strategies = this.mapStrategies.Access())
			{
				// Swapped under the same lock Map holds, so a running Map finishes with the old
				// array.
				strategies.Value = mapStrategies;
			}
		}

		/// <summary>
		/// Removes obsolete bindings.
		/// </summary>
		/// <param name="knownMappings">The known mappings.</param>
		/// <param name="endpoints">The endpoints.</param>
		internal static void RemoveObsoleteBindings(IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
				ISet<ChromeDebugProtocolClient> endpoints)
		{
			// remove invalid bindings.
			foreach (var kv in knownMappings.Where(k => !k.Value.IsValid()).ToArray())
			{
				knownMappings.Remove(kv.Key);
			}

			// remove binding to endpoints that are gone.
			foreach (var key in knownMappings.Keys.ToArray())
			{
				if (!endpoints.Contains(key))
				{
					knownMappings.Remove(key);
				}
			}
		}
	}
}
