/*
 * Adapts WPF radio buttons to the RadioButton role, mapping Text to Content and Checked to
 * IsChecked.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfRadioButton : WpfRole
	{
		static private readonly WpfRadioButton instance = new WpfRadioButton();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfRadioButton Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.RadioButton;

		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			if(name.ToUpperInvariant() == "SELECT")
			{
				// Select writes IsChecked directly on the remote object and returns null without
				// calling the base. It sets true rather than toggling.
				element.WpfRemoteObject.Set("IsChecked", true);
				return null;
			}
			return base.InvokeAction(element, name, args);
		}
		
		internal override string TranslateAttributeName(string roleAttributeName)
		{
			// Matching is case-insensitive, and unmatched names are returned unchanged.
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "TEXT":
					return "Content";
				case "CHECKED":
					return "IsChecked";
			}
			return roleAttributeName;
		}
	}
}
