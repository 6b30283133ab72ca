using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal sealed class WpfListItem : WpfRole
	{
		static private readonly WpfListItem instance = new WpfListItem();
		//====================
		/// <summary>
		/// Gets the role instance
		/// </summary>
		public static WpfListItem Instance => instance;
		
		/// <summary>
		/// Gets the <see cref="Role"/> of this element
		/// </summary>
		public override Core.Role Role => Core.Role.ListItem;
		
		/// <summary>
		/// Executes a role specific method
		/// </summary>
		/// <param name="element">The element on which the methods is to be executed</param>
		/// <param name="name">The method's name</param>
		/// <param name="args">The argument array for the method call, this can be null or empty, depending on the
		/// methods requirements</param>
		/// <returns></returns>
		public override object InvokeAction(WpfFlavorElement element, string name, object[] args)
		{
			return WpfRole.InvokeActionOnSelectable(element, name, args);
		}
		
		public override object GetAttributeValue(WpfFlavorElement element, string name)
		{
			if(name.ToUpperInvariant() == "TEXT")
			{
				var composite = GetTextFromSingleTextBlockChild(element);
				if (composite != null)
                    return composite;

				return TakeStringableOrNull(element.WpfRemoteObject.Get("Content"));
			}
			return base.GetAttributeValue(element, name);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch(roleAttributeName.ToUpperInvariant())
			{
				case "TEXT":
					return "Content";
				case "SELECTED":
					return "IsSelected";
			}
			return roleAttributeName;
		}
	}
}
