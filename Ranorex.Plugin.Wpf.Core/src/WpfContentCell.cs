/*
 * Content cell: a cell whose IsHeader attribute is false. Every other attribute and action is
 * handled by the shared cell logic.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfContentCell : WpfCell
	{
		public WpfContentCell()
		{
		}

		public static WpfContentCell Instance { get; } = new WpfContentCell();

		public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			// Content cells are -by design- not header cells:
			if (name.ToUpperInvariant() == "ISHEADER")
				return false;

			return base.GetAttributeValue(element, name);
		}
	}
}
