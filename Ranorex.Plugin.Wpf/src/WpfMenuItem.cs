/*
 * Adapts WPF menu items to the MenuItem role. It maps Text to Header and Checked to IsChecked, and
 * turns Select into setting IsChecked.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfMenuItem : WpfRole
	{
		static private readonly WpfMenuItem instance = new WpfMenuItem();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfMenuItem Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.MenuItem;

		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			if(name.ToUpperInvariant() == "SELECT")
			{
				// Only checkable items are changed, and a null IsCheckable counts as false. Select
				// always sets true rather than toggling, and it never reaches the base.
				if(element.WpfRemoteObject.Get<bool?>("IsCheckable").GetValueOrDefault())
				{
					element.WpfRemoteObject.Set("IsChecked", true);
				}
				return null;
			}
			return base.InvokeAction(element, name, args);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "TEXT":
					return "Header";
				case "CHECKED":
					return "IsChecked";
			}
			return roleAttributeName;
		}
	}
}
