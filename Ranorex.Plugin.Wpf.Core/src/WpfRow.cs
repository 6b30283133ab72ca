/*
 * Row role: actions go through the selectable-item handling shared with cells. Selected maps to
 * IsSelected, and Index maps to the same row-index helper property that cells use for RowIndex.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;
	using Ranorex.Plugin.Wpf;

	internal sealed class WpfRow : WpfRole
	{
		public WpfRow()
		{
		}

		public static WpfRow Instance { get; } = new WpfRow();

		public override Role Role => Role.Row;

		public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
		{
			return InvokeActionOnSelectable(element, name, args);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			switch (roleAttributeName.ToUpperInvariant())
			{
			case "SELECTED":
				return "IsSelected";
			case "INDEX":
				return DepoHelperCore.RxRowIndexPropertyName;
			default:
				return roleAttributeName;
			}
		}
	}
}
