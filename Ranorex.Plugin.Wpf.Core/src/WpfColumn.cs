/*
 * Column role that supplies only Role.Column and leaves all attribute and action handling to the
 * base role.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfColumn : WpfRole
	{
		public WpfColumn()
		{
		}

		public static WpfColumn Instance { get; } = new WpfColumn();

		public override Role Role => Role.Column;
	}
}
