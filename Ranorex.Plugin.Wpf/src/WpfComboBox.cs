using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfComboBox : WpfRole
	{
		static private readonly WpfComboBox instance = new WpfComboBox();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfComboBox Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.ComboBox;

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "DROPDOWNVISIBLE":
					return "IsDropDownOpen";
				case "SELECTEDITEMINDEX":
					return "SelectedIndex";
				case "SELECTEDITEMTEXT":
					return "Text";
			}
			return roleAttributeName;
		}
	}
}
