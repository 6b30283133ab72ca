using System.Collections.Generic;

using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;

namespace Ranorex.Plugin.Driver
{
    internal sealed class DriverCapabilities : IDriverCapabilities
    {
        /// <summary>
        /// Gets the name of the browser.
        /// </summary>
        /// <value>The name of the browser.</value>
        public Name BrowserName { get;  }

        /// <summary>
        /// Gets the version of the browser.
        /// </summary>
        public string BrowserVersion { get; }

        /// <summary>
        /// Gets all capabilities from the driver.
        /// </summary>
        public IDictionary<string, object> All { get; }

        public DriverCapabilities(Name browserName, string browserVersion, IDictionary<string, object> capabilities)
        {
            BrowserName = browserName;
            BrowserVersion = browserVersion;
            All = capabilities;
        }

        public static IDriverCapabilities Empty()
        {
            return new DriverCapabilities(string.Empty.ToName(), string.Empty, new Dictionary<string, object>());
        }
    }
}
