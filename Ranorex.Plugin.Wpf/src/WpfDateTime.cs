using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfDateTime : WpfRole
	{
		static private readonly WpfDateTime instance = new WpfDateTime();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfDateTime Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.DateTime;

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			if(roleAttributeName.ToUpperInvariant() == "VALUE")
			{
				return "DisplayDate";
			}
			return roleAttributeName;
		}
	}
}
