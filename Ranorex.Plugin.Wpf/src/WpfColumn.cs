/*
 * Singleton role that marks WPF elements as a Column and adds nothing to the base role's attribute
 * handling.
 */
using System.Windows.Controls;
using Ranorex.Plugin.Wpf;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	sealed class WpfColumn : WpfRole
	{
		static readonly WpfColumn instance = new WpfColumn();

		public static WpfColumn Instance {
			get { return instance; }
		}

		public override Role Role {
			get { return Role.Column; }
		}
	}
}
