/*
 * Defines the Cell role for three singleton cell kinds that differ only in the constant IsHeader
 * value they report: false for content cells, true for row and column header cells. All other
 * reads, actions and name translations come from the abstract WpfCell. It maps ColumnIndex and
 * RowIndex to property names from DepoHelperCore, Text to Content and Selected to IsSelected.
 */
using System;
using System.Windows.Controls;
using Ranorex.Plugin.Wpf;
using Ranorex.Core;

namespace Ranorex.Plugin {
	abstract class WpfCell : WpfRole
	{
		public override Role Role {
			get { return Role.Cell; }
		}

		public override object GetAttributeValue(WpfFlavorElement element, String name)
		{
			if (name.ToUpperInvariant() == "TEXT") {
				var text = GetTextFromSingleTextBlockChild(element);
				if (text != null) {
					return text;
				}

				// Unlike buttons, the fallback reads Content through the base role's attribute
				// lookup, and the trailing cast turns any non-string result into null.
				return TakeStringableOrNull(base.GetAttributeValue(element, "Content")) as String;
			}
			return base.GetAttributeValue(element, name);
		}

		/// <summary>
		/// Every action, whatever its name, is handed with its arguments to
		/// InvokeActionOnSelectable.
		/// </summary>
		public override object InvokeAction(WpfFlavorElement element, String name, Object[] args)
		{
			return InvokeActionOnSelectable(element, name, args);
		}

		internal override String TranslateAttributeName(String roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant()) {
				case "COLUMNINDEX":
					return DepoHelperCore.RxColumnIndexPropertyName;
				case "ROWINDEX":
					return DepoHelperCore.RxRowIndexPropertyName;
				case "TEXT":
					return "Content";
				case "SELECTED":
					return "IsSelected";
			}
			return roleAttributeName;
		}
	}

	sealed class WpfContentCell : WpfCell
	{
		static readonly WpfContentCell instance = new WpfContentCell();

		public static WpfContentCell Instance {
			get { return instance; }
		}

		public override object GetAttributeValue(WpfFlavorElement element, String name)
		{
			if (name.ToUpperInvariant() == "ISHEADER") {
				return false;
			}
			return base.GetAttributeValue(element, name);
		}
	}

	sealed class WpfRowHeaderCell : WpfCell
	{
		static readonly WpfRowHeaderCell instance = new WpfRowHeaderCell();

		public static WpfRowHeaderCell Instance {
			get { return instance; }
		}

		public override object GetAttributeValue(WpfFlavorElement element, String name)
		{
			if (name.ToUpperInvariant() == "ISHEADER") {
				return true;
			}
			return base.GetAttributeValue(element, name);
		}
	}

	sealed class WpfColumnHeaderCell : WpfCell
	{
		static readonly WpfColumnHeaderCell instance = new WpfColumnHeaderCell();

		public static WpfColumnHeaderCell Instance {
			get { return instance; }
		}

		public override object GetAttributeValue(WpfFlavorElement element, String name)
		{
			if (name.ToUpperInvariant() == "ISHEADER") {
				return true;
			}
			return base.GetAttributeValue(element, name);
		}
	}
}
