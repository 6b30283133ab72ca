/*
 * Row header cell: a cell whose IsHeader attribute is always true. Everything else comes from the
 * shared cell logic.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfRowHeaderCell : WpfCell
	{
		public WpfRowHeaderCell()
		{
		}

		public static WpfRowHeaderCell Instance { get; } = new WpfRowHeaderCell();

		public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			if (name.ToUpperInvariant() == "ISHEADER")
				return true;

			return base.GetAttributeValue(element, name);
		}
	}
}
