using System;
using System.Linq;
using System.Collections.Generic;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Common;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Defines a strategy that creates attributes of type and attributes of members
	/// of type WPF representations.
	/// </summary>
	internal sealed class DepoStaticTypeDescriber : IStaticTypeDescriber
	{
		/// <summary>
		/// Lineages are cached per Type for the lifetime of this describer. Access goes through a
		/// lock, so concurrent callers share one dictionary.
		/// </summary>
		private readonly Locked<Dictionary<Type, TypeLineage>> typeLineageCache;

		/// <summary>
		/// Initializes a new instance of DepoStaticTypeDescriber.
		/// </summary>
		/// <param name="dc">
		/// A DependencyPropertyCache instance to retrieve DependencyProperty references from.
		/// </param>
		public DepoStaticTypeDescriber(DependencyPropertyCache dc)
		{
			Cache = dc;
			typeLineageCache = Locked.From(new Dictionary<Type, TypeLineage>());
		}


		/// <summary>
		/// Retrieves the DependencyPropertyCache instance of this describer.
		/// </summary>
		public DependencyPropertyCache Cache { get; }

		/// <summary>
		/// Gets attributes of a type.
		/// </summary>
		/// <param name="type">A type for which to get the attributes.</param>
		/// <returns>attributes</returns>
		public WpfPropertyDescription[] GetPropertiesOf(Type type)
		{
			return Cache
				.GetPropertiesOfType(type)
				.Choose(
					x =>
					{
						// If a description cannot be built, for example because its property type
						// fails to convert, this yields null for that property instead of aborting
						// the whole list.
						try
						{
							var desc = new WpfPropertyDescription(
								x.Key,
								x.Value.PropertyType.ToWpfType(),
								x.Value.ReadOnly,
								WpfPropertyType.DependencyProperty);

							return desc;
						}
						catch
						{
							return default(WpfPropertyDescription?);
						}
					}
				)
				.ToArray();
		}

		/// <summary>
		/// Gets basic WpfTypeInfo including it's type line, attributes and methods.
		/// </summary>
		public WpfTypeInfo CreateBasicWpfTypeInfo(WpfType wpfType)
		{
			var type = wpfType.ToType();
			// If the WpfType does not resolve to a Type, the result holds a lineage of just that
			// WpfType, with no properties or methods.
			if (type == null)
				return CreateUnknown(wpfType);

			return new WpfTypeInfo(
				GetTypeLineage(type),
				GetPropertiesOf(type),
				ReflectionHelper.GetMethodsOf(type));
		}

		internal static WpfTypeInfo CreateUnknown(WpfType type)
		{
			return new WpfTypeInfo(
				new TypeLineage(type),
				NullStaticTypeDescriber.NoProperties,
				NullStaticTypeDescriber.NoMethods
			);
		}

		internal TypeLineage GetTypeLineage(Type type)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));

			// The lineage is built while the lock is held. Each type is computed at most once, and
			// concurrent lookups wait meanwhile.
			using (var lockScope = typeLineageCache.Access())
			{
				if (!lockScope.Value.TryGetValue(type, out var lineage))
				{
					// The walk through base types ends at the ReflectionHelper stop types.
					lineage = CreateTypeLineage(type, ReflectionHelper.StopTypes);
					lockScope.Value[type] = lineage;
				}
				return lineage;
			}
		}


		private static TypeLineage CreateTypeLineage(Type type, Type[] stop)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));

			var lineage = ReflectionHelper.CreateTypeLineageIterator(type, stop).ToArray();

			// If the walk yields nothing, the lineage still holds the type itself, so a lineage is
			// never empty.
			if (lineage.Length == 0)
				lineage = new[] { type };

			return new TypeLineage(lineage);
		}
	}
}
