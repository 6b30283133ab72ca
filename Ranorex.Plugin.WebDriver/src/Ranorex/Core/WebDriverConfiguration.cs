using Ranorex.Plugin.Integrate;

namespace Ranorex.Core
{
    /// <summary>
    /// A named capability configuration of a WebDriver endpoint.
    /// </summary>
    public sealed class WebDriverConfiguration
    {
        internal WebDriverConfiguration(EndpointConfig config)
        {
            Config = config;
        }

        internal EndpointConfig Config { get; }

        /// <summary>
        /// Gets the name of the configuration.
        /// </summary>
        public string Name => Config.Name;

        /// <summary>
        /// Creates an unnamed configuration from its capabilities (JSON).
        /// </summary>
        public static WebDriverConfiguration FromJson(string json)
        {
            return new WebDriverConfiguration(new EndpointConfig { Json = json });
        }
    }
}
