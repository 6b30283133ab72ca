using System;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Describes the properties of types without an instance.
	/// </summary>
	internal interface IStaticTypeDescriber
	{
		WpfPropertyDescription[] GetPropertiesOf(Type type);

		WpfTypeInfo CreateBasicWpfTypeInfo(WpfType wpfType);
	}
}
