/*
 * Shared base for the row-header, column-header and content cell roles. Text comes from a single
 * TextBlock child or else the Content attribute. Actions go through the selectable-item handling
 * that rows also use. Index names map to helper property names.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;
	using Ranorex.Plugin.Wpf;

	internal abstract class WpfCell : WpfRole
	{
		public override Role Role => Role.Cell;

		public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			if (name.ToUpperInvariant() == "TEXT")
			{
				var text = GetTextFromSingleTextBlockChild(element);
				if (text != null)
					return text;

				// Content is read through the base attribute lookup, and the result is cast with
				// as, so any non-string value becomes null.
				return TakeStringableOrNull(base.GetAttributeValue(element, "Content")) as string;
			}

			return base.GetAttributeValue(element, name);
		}

		public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
		{
			return InvokeActionOnSelectable(element, name, args);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant())
			{
			case "COLUMNINDEX":
				return DepoHelperCore.RxColumnIndexPropertyName;
			case "ROWINDEX":
				return DepoHelperCore.RxRowIndexPropertyName;
			case "TEXT":
				return "Content";
			case "SELECTED":
				return "IsSelected";
			default:
				return roleAttributeName;
			}
		}
	}
}
