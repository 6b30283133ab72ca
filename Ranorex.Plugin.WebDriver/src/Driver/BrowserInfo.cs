/*
 * Pairs a browser session id with its capability map; From reads the "id" and "capabilities"
 * entries of a session dictionary, and the constructor rejects an unreadable id or null
 * capabilities.
 */
using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Driver
{
    internal sealed class BrowserInfo
    {
        public static BrowserInfo From(IDictionary<string, object> session)
        {
            var id = session ["id"] as string;
            // A capabilities entry that is not a Dictionary<string, object> becomes null here,
            // which the constructor then rejects.
            var capabilities = session ["capabilities"] as Dictionary<string, object>;
            return new BrowserInfo(id, capabilities);
        }

        public BrowserInfo (string id, IDictionary<string, object> capabilities)
        {
            this.Id = new BrowserId(id.CheckIsReadable(nameof(id)));
            this.Capabilities = capabilities.CheckNotNull(nameof(capabilities));
        }

        public BrowserId Id { get; }
        public IDictionary<string, object> Capabilities { get; }
    }
}
