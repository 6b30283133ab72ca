/*
 * Adapts WPF container elements to the Container role. It suppresses the ContainerType attribute
 * and reads Caption from the WPF Header property.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfContainer : WpfRole
	{
		static private readonly WpfContainer instance = new WpfContainer();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfContainer Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Container;

		public override object GetAttributeValue(WpfFlavorElement element, string name)
		{
			// The name is compared case-insensitively, and returning null here keeps the query
			// from reaching the base lookup.
			if(name.ToUpperInvariant() == "CONTAINERTYPE")
			{
				return null;
			}
			return base.GetAttributeValue(element, name);
		}
		
		internal override string TranslateAttributeName(string roleAttributeName)
		{
			// Any other name passes through unchanged.
			if(roleAttributeName.ToUpperInvariant() == "CAPTION")
			{
				return "Header";
			}
			return roleAttributeName;
		}
	}
}
