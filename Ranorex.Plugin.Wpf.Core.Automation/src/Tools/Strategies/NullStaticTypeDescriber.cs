using System;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Defines a strategy that creates properties of type and properties of members
	/// of type WPF representations.
	/// </summary>
	internal sealed class NullStaticTypeDescriber : IStaticTypeDescriber
	{
		/// <summary>
		/// Retrieves the single instance of this type.
		/// </summary>
		public static readonly IStaticTypeDescriber Instance = new NullStaticTypeDescriber();

		/// <summary>
		/// These are shared zero-length arrays, so returning them allocates nothing and nobody can
		/// write into them.
		/// </summary>
		internal static readonly WpfPropertyDescription[] NoProperties = Array.Empty<WpfPropertyDescription>();
		internal static readonly WpfMethodInfo[] NoMethods = Array.Empty<WpfMethodInfo>();

		/// <summary>
		/// Gets properties of a type.
		/// </summary>
		/// <param name="type">A type for which to get the properties.</param>
		/// <returns>Properties</returns>
		public WpfPropertyDescription[] GetPropertiesOf(Type type)
		{
			return NoProperties;
		}

		/// <summary>
		/// Creates WpfTypeInfo without any properties at all.
		/// </summary>
		public WpfTypeInfo CreateBasicWpfTypeInfo(WpfType wpfType)
		{
			// The lineage is always just object, whatever WpfType is passed, and the info has no
			// properties or methods.
			return new WpfTypeInfo(
				new TypeLineage(typeof(object).ToWpfType()),
				NoProperties, NoMethods);
		}
	}
}
