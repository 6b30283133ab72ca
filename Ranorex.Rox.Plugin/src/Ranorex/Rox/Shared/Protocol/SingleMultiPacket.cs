/*
 * Packets carrying request arguments, either a single request or a list. MultiRequest copies its
 * input into a list when it is built, so later changes to the source sequence do not reach it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Rox.Shared.Protocol
{
    internal sealed class MultiRequest : Request
    {
	    public IEnumerable<Request> requests;
        public MultiRequest(IEnumerable<Request> requests)
        {
	        this.requests = requests.ToList();
        }
    }

    public class SingleRequestPacket : RequestPacket
    {
        public Request Arguments { get; set; }
    }

    public class MultiRequestPacket : RequestPacket
    {
        public List<Request> Arguments { get; set; }
    }
}
