/*
 * A scroll bar role for WPF elements. It derives the Style attribute from the element's shape and
 * maps role attribute names to the names the WPF scroll bar uses.
 */
using System;
using Ranorex.Core;
using System.Drawing;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfScrollBar : WpfRole
	{
		static private readonly WpfScrollBar instance = new WpfScrollBar();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfScrollBar Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.ScrollBar;

		public override object GetAttributeValue(WpfFlavorElement element, string name)
		{
			if(name.ToUpperInvariant() == "STYLE")
			{
				// Style is null only when the element is both invisible and disabled; either
				// condition alone still computes it.
				if(!element.Visible && !element.Enabled)
				{
					return null;
				}
				Rectangle rect = element.ElementRectangle;
				// A width more than twice the height means horizontal: 200x20 gives 200 > 40.
				// 20x200 is vertical, and 50x40 meets neither test, so it is Custom.
				if(rect.Width > 2 * rect.Height)
				{
					return Core.Role.ScrollBarStyle.Horizontal;
				}
				if(rect.Height > 2 * rect.Width)
				{
					return Core.Role.ScrollBarStyle.Vertical;
				}
				return Core.Role.ScrollBarStyle.Custom;
			}
			return base.GetAttributeValue(element, name);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			// Matching is case-insensitive; names not listed are returned unchanged.
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "MINVALUE":
					return "Minimum";
				case "MAXVALUE":
					return "Maximum";
				case "PAGESIZE":
					return "LargeChange";
			}
			return roleAttributeName;
		}
	}
}
