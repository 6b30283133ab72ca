/*
 * Date-time role whose only change is mapping the Value attribute to the WPF DisplayDate property.
 * All other names and behavior come from the base role.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfDateTime : WpfRole
	{
		public WpfDateTime()
		{
		}

		public static WpfDateTime Instance { get; } = new WpfDateTime();

		public override Role Role => Role.DateTime;

		internal override string TranslateAttributeName(string roleAttributeName)
		{
			if (roleAttributeName.ToUpperInvariant() == "VALUE")
				return "DisplayDate";

			return roleAttributeName;
		}
	}
}
