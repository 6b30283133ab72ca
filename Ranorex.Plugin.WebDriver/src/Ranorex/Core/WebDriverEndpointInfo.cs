using System;
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Core.Remote;
using Ranorex.Plugin.Driver;

namespace Ranorex.Core
{
    /// <summary>
    /// Holds information about a WebDriverEndpoint
    /// </summary>
    public class WebDriverEndpointInfo
    {
        /// <summary>
        /// Gets the endpoints name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the endpoints uri
        /// </summary>
        public string Uri { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The endpoints name</param>
        /// <param name="uri">The endpoints uri</param>
        public WebDriverEndpointInfo ( string name, string uri )
        {
            Name = name;
            Uri = uri;
        }

        /// <summary>
        /// Each call creates a new Guid, so converting the same info twice gives two endpoints with
        /// different ids. AdditionalCapabilities starts as an empty string, which means no extra
        /// capabilities.
        /// </summary>
        internal IEndpointInfo ToEndpointInfo()
        {
            return new MutableEndpointInfo
            {
                Id = Guid.NewGuid(),
                DisplayName = Name.ToName(),
                Url = Uri,
                PluginData = new Dictionary<Ranorex.Common.Types.Readable, string>{ { WebDriverEndpoint.AdditionalCapabilities, string.Empty } }
            };
        }
    }
}
