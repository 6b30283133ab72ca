/*
 * A container role for which EnsureVisible never scrolls, exposed through a single shared
 * instance.
 */
namespace Ranorex.Plugin
{
	using Ranorex.Core;
	using Ranorex.Plugin.Wpf;

	internal sealed class WpfForeign : WpfRole
	{
		public WpfForeign()
		{
		}

		public static WpfForeign Instance { get; } = new WpfForeign();

		public override Role Role => Role.Container;

		public override EnsureVisibleBehaviorType EnsureVisibleBehaviorType => EnsureVisibleBehaviorType.Never;
	}
}
