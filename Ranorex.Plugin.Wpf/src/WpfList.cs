using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfList : WpfRole
	{
		static private readonly WpfList instance = new WpfList();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfList Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.List;

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			if(roleAttributeName.ToUpperInvariant() == "SELECTEDITEMINDEX")
			{
				return "SelectedIndex";
			}
			return roleAttributeName;
		}
	}
}
