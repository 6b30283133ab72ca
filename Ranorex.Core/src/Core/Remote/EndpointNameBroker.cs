/*
 * Reads the endpoint entries from the current configuration and returns only their display names
 * as a flat list.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remote.Store;
using Ranorex.Core.Utils.Xml;

namespace Ranorex.Core.Remote
{
    /// <summary>
    /// Hands out the names of the endpoints stored in the current configuration.
    /// </summary>
    internal static class EndpointNameBroker
    {
        public static IEnumerable<string> Get()
        {
            // Stacks the stores: a configuration string under the endpoints key, parsed as JSON
            // with a CData wrapper, then read as endpoints; the configuration is passed as a
            // delegate, not a value.
            var store = new EndpointStore(
                new JsonObjectStore(
                    new ConfigStringStore(
                        () => Configuration.Current,
                        Configuration.EndpointConfiguration.EndpointsKey),
                    new CDataWrapper()));
            store.Load();
            // Each stored value holds a sequence of endpoint infos; SelectMany flattens them, and
            // ToList runs the query once here.
            return store.GetAll().SelectMany(kv => kv.Value).Select(info => info.DisplayName.Value).ToList();
        }
    }
}
