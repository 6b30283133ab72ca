/*
 * Combo box role that only renames attributes. Drop-down visibility, selected index and selected
 * text map to the WPF IsDropDownOpen, SelectedIndex and Text properties. Other names pass through
 * unchanged.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfComboBox : WpfRole
	{
		public WpfComboBox()
		{
		}

		public static WpfComboBox Instance { get; } = new WpfComboBox();

		public override Role Role => Role.ComboBox;

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant())
			{
			case "DROPDOWNVISIBLE":
				return "IsDropDownOpen";
			case "SELECTEDITEMINDEX":
				return "SelectedIndex";
			case "SELECTEDITEMTEXT":
				return "Text";
			default:
				return roleAttributeName;
			}
		}
	}
}
