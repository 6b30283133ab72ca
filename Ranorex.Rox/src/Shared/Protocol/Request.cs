/*
 * Base for request bodies. MultiRequest copies its sequence into a list at construction, so later
 * changes to the source sequence do not affect it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Rox.Shared.Protocol
{
    public abstract class Request
    {
        protected Request() { }
    }

    internal sealed class MultiRequest : Request
    {
        public IEnumerable<Request> requests;

        public MultiRequest(IEnumerable<Request> requests)
        {
            this.requests = requests.ToList();
        }
    }
}
