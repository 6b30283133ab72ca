/*
 * Reports the role passed at construction and otherwise behaves as the plain base role.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;

	internal sealed class WpfPassthrough : WpfRole
	{
		private readonly Role role;

		public WpfPassthrough(Role role)
		{
			this.role = role;
		}

		public override Role Role => this.role;
	}
}
