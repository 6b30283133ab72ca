using Ranorex.Libs.LightInject;

namespace Ranorex.Tools.Utils.Services
{
    /// <summary>
    /// Provides access to service container for runtime services.
    /// </summary>
    internal static class SvcContainer
    {
        /// <summary>
        /// Exposes the shared library locator; Bootstrapper casts it to ServiceContainer to
        /// register services.
        /// </summary>
        public static IServiceFactory Locator => Ranorex.Libs.Services.Locator;
    }
}
