using LightInject;

namespace Ranorex.Dex.Agent
{
	/// <summary>
	/// The container of the agent program; BootStrapper fills it at startup.
	/// </summary>
	internal static class CompositionRoot
	{
		public static ServiceContainer Container { get; } = new ServiceContainer();
	}
}
