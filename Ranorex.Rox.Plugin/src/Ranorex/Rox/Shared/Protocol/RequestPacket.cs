/*
 * Packet header holding the type, sequence number and command name.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class RequestPacket
    {
        public string Type { get; set; }
        public int Seq { get; set; }
        public string Command { get; set; }
    }
}
