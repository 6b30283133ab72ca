/*
 * Packet envelopes sharing a type, a sequence number and a command, carrying either a single
 * request or a list of requests as Arguments.
 */
using System.Collections.Generic;

namespace Ranorex.Rox.Shared.Protocol
{
    public class SingleRequestPacket : RequestPacket
    {
        public Request Arguments { get; set; }
    }

    public class MultiRequestPacket : RequestPacket
    {
        public List<Request> Arguments { get; set; }
    }

    public class RequestPacket
    {
        public string Type { get; set; }
        public int Seq { get; set; }
        public string Command { get; set; }
    }
}
