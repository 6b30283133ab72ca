/*
 * Column header cell: a cell whose IsHeader attribute, matched case-insensitively, is always true.
 * All other attributes come from the shared cell logic.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfColumnHeaderCell : WpfCell
	{
		public WpfColumnHeaderCell()
		{
		}

		public static WpfColumnHeaderCell Instance { get; } = new WpfColumnHeaderCell();

		public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			if (name.ToUpperInvariant() == "ISHEADER")
				return true;

			return base.GetAttributeValue(element, name);
		}
	}
}
