using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfSlider : WpfRole
	{
		static private readonly WpfSlider instance = new WpfSlider();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfSlider Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.Slider;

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
