/*
 * Bundles the static type describer, its dependency property cache and a lock-guarded per-type
 * cache of WpfTypeInfo. GetWpfTypeInfo builds the info once per WpfType, using the describer
 * selected for that type, and reuses it afterwards.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Core.Common;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;

namespace Ranorex.Plugin.Wpf.Core.Tools.StrategyTools
{
	internal sealed class WpfReflectionHelper
	{
		public DepoStaticTypeDescriber StaticTypeDescriber { get; }

		public DependencyPropertyCache Cache => StaticTypeDescriber.Cache;

		public WpfReflectionHelper(DepoStaticTypeDescriber typeDescriber)
		{
			StaticTypeDescriber = typeDescriber;
			cache = Locked.From(new ReflectionCache(true));
		}

		public WpfTypeInfo GetWpfTypeInfo(WpfType type) {
			// Lookup and insertion share one locked access, so concurrent callers cannot both
			// build the same entry.
			using (var access = cache.Access()) {
				if (!access.Value.TypeInfo.TryGetValue(type, out var info)) {
					info = DepoStrategySelection.SelectStaticTypeDescriber(StaticTypeDescriber, type).CreateBasicWpfTypeInfo(type);
					access.Value.TypeInfo[type] = info;
				}

				return info;
			}
		}

		private readonly Locked<ReflectionCache> cache;
		
		private struct ReflectionCache
		{
			public readonly Dictionary<WpfType, WpfTypeInfo> TypeInfo;

			public ReflectionCache(bool a)
			{
				TypeInfo = new Dictionary<WpfType, WpfTypeInfo>();
			}
		}
	}
}
