using Ranorex.Libs.LightInject;

namespace Ranorex.Libs
{
    /// <summary>
    /// The process-wide service container.
    /// </summary>
    internal static class Services
    {
        public static IServiceContainer Locator { get; } = new ServiceContainer();
    }
}
