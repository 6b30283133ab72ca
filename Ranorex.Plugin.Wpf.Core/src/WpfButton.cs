/*
 * Button role for WPF elements. The Text attribute prefers the text of a single TextBlock child
 * and falls back to the remote Content property. Ranorex attribute names are renamed to their WPF
 * property names before the base role reads them.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfButton : WpfRole
	{
		public WpfButton()
		{
		}

		public static WpfButton Instance { get; } = new WpfButton();

		public override Role Role => Role.Button;

		public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			// Names are upper-cased with the invariant culture, so Text, text and TEXT all take
			// this branch.
			if (name.ToUpperInvariant() == "TEXT" )
			{
				var text = GetTextFromSingleTextBlockChild(element);
				if (text != null)
					return text;

				return TakeStringableOrNull(element.WpfRemoteObject.Get("Content"));
			}

			return base.GetAttributeValue(element, name);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant())
			{
			case "TEXT":
				return "Content";
			case "PRESSED":
				return "IsPressed";
			default:
				return roleAttributeName;
			}
		}
	}
}
