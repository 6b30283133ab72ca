using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ranorex.Core.Remote;
using Ranorex.Common;
using Ranorex.Plugin;
using Ranorex.Plugin.Driver;
using Ranorex.Plugin.Integrate;
using Ranorex.Common.Extensions;
using Ranorex.Core.Remote.Service;


namespace Ranorex.Core
{
    /// <summary>
    /// Extension methods for dealing with WebDriverEndpoints and the RemoteEndpointFactory.
    /// This is the first API which deals entirely with RemotePlugins which are built into
    /// the automation engine. Any plugin should in best case only use IRemotePlugin inputs.
    /// Method injection/extension may be a good alternative way to allow enhancement of existing
    /// factories, but only if it really is necessary.
    /// </summary>
    public static class RemoteEndpointFactoryExtensions
    {
        /// <summary>
        /// Creates a new webdriver endpoint with given information. No registry will be implied.
        /// </summary>
        /// <param name="factory">The target factory to create/load the endpoints.</param>
        /// <param name="info">The webdriver endpoint information required to create a WebDriverEndpoint.</param>
        /// <returns>An IWebDriverEndpoint</returns>
        public static IWebDriverEndpoint CreateTransientWebDriverEndpoint ( this RemoteEndpointFactory factory, WebDriverEndpointInfo info )
        {
            //Config is required to get defaults props for endpoints
            var _ = WebDriverConfig.Instance;
            // The factory is not consulted: a new WebDriverRemotePlugin builds the endpoint, so it
            // is not added to any registry. The cast throws InvalidCastException if Create returns
            // something other than an IWebDriverEndpoint.
            return ( IWebDriverEndpoint ) new WebDriverRemotePlugin().Create( info.ToEndpointInfo() );
        }

        /// <summary>
        /// Gets all known and active IWebDriverEndpoints.
        /// </summary>
        /// <param name="factory">The target factory to create/load the endpoints.</param>
        /// <returns>An enumeration of all known and active IWebDrivers.</returns>
        public static IEnumerable<IWebDriverEndpoint> GetAllWebDriverEndpoints ( this RemoteEndpointFactory factory )
        {
            // OfType is deferred, so the filtering happens when the caller iterates. Endpoints
            // that do not implement IWebDriverEndpoint are skipped.
            return factory.GetAll().OfType<IWebDriverEndpoint>();
        }
    }
}
