/*
 * Container role that reads the Caption attribute from the WPF Header property and reports
 * ContainerType as null.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfContainer : WpfRole
	{
		public WpfContainer()
		{
		}

		public static WpfContainer Instance { get; } = new WpfContainer();

		public override Role Role => Role.Container;

		public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			if (name.ToUpperInvariant() == "CONTAINERTYPE")
				// remove unavailable attribute from output
				return null;

			return base.GetAttributeValue(element, name);
		}

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			// Only Caption is renamed; any other name passes through in its original casing.
			if (roleAttributeName.ToUpperInvariant() == "CAPTION")
				return "Header";

			return roleAttributeName;
		}
	}
}
