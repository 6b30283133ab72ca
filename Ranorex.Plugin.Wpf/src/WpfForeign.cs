/*
 * Stateless singleton role that reports Container and sets ensure-visible behavior to Never
 * instead of the base class's Always.
 */
using System.Windows.Controls;
using Ranorex.Plugin.Wpf;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	sealed class WpfForeign : WpfRole
	{
		static readonly WpfForeign instance = new WpfForeign();

		public static WpfForeign Instance {
			get { return instance; }
		}

		public override Role Role {
			get { return Role.Container; }
		}

		public override EnsureVisibleBehaviorType EnsureVisibleBehaviorType {
			get { return EnsureVisibleBehaviorType.Never; }
		}
	}
}
