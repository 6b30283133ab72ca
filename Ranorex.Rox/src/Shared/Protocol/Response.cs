/*
 * Empty base type for response bodies, plus a packet that adds a typed Body to ResponsePacket.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class Response
    {
    }

    public class ResponsePacket<T> : ResponsePacket
    {
        public T Body { get; set; }
    }
}
