/*
 * Reports the Role given at construction and leaves everything else to the base role.
 */
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
	sealed class WpfPassthrough : WpfRole
	{
		readonly Role role;

		public WpfPassthrough(Role role)
		{
			this.role = role;
		}

		public override Role Role {
			get { return role; }
		}
	}
}
