/*
 * Gives WPF buttons the Button role as one shared instance. Text first tries
 * GetTextFromSingleTextBlockChild and otherwise passes the remote Content through
 * TakeStringableOrNull. The role names Text and Pressed translate to Content and IsPressed.
 */
using System;
using System.Windows.Controls;
using Ranorex.Plugin.Wpf;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	sealed class WpfButton : WpfRole
	{
		static readonly WpfButton instance = new WpfButton();

		public static WpfButton Instance {
			get { return instance; }
		}

		public override Role Role {
			get { return Role.Button; }
		}

		public override object GetAttributeValue(WpfFlavorElement element, String name)
		{
			// The name is upper-cased before comparing, so "text" and "Text" both match, and every
			// other name goes to the base role.
			if (name.ToUpperInvariant() == "TEXT") {
				var text = GetTextFromSingleTextBlockChild(element);
				if (text != null) {
					return text;
				}

				return TakeStringableOrNull(element.WpfRemoteObject.Get("Content"));
			}
			return base.GetAttributeValue(element, name);
		}

		internal override String TranslateAttributeName(String roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant()) {
				case "TEXT":
					return "Content";
				case "PRESSED":
					return "IsPressed";
			}
			return roleAttributeName;
		}
	}
}
