/*
 * Request, response and packet types for setting up a host watcher from the host's process id. The
 * response implements IAggregateResponse, and its Merge returns the argument, so a merge keeps the
 * incoming response and discards this instance's message.
 */
using OmniSharp.Models;

namespace Ranorex.Rox.Shared.Protocol
{
    public class SetupHostWatcherRequestBody : Request
    {
        public int HostPid { get; set; }

        public SetupHostWatcherRequestBody(int hostPid)
        {
            this.HostPid = hostPid;
        }
    }

    public class SetupHostWatcherResponse : Response, IAggregateResponse
    {
        public string Message { get; set; }

        public SetupHostWatcherResponse(string message)
        {
            Message = message;
        }

        public IAggregateResponse Merge(IAggregateResponse response) => response;
    }

    public class SetupHostWatcherResponsePacket : ResponsePacket<SetupHostWatcherResponse>
    {
    }
}
