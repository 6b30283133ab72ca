/*
 * Response packet that echoes the request sequence and command, with a success flag and a message;
 * the generic form adds a typed body.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class ResponsePacket
    {
        public int Request_seq { get; set; }
        public string Command { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class ResponsePacket<T> : ResponsePacket
    {
        public T Body { get; set; }
    }
}
