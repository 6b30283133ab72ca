using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfProgressBar : WpfRole
	{
		static private readonly WpfProgressBar instance = new WpfProgressBar();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfProgressBar Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.ProgressBar;

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "MINVALUE":
					return "Minimum";
				case "MAXVALUE":
					return "Maximum";
			}
			return roleAttributeName;
		}
	}
}
