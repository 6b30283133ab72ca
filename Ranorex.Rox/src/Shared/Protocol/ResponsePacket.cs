namespace Ranorex.Rox.Shared.Protocol
{
    /// <summary>
    /// Header of the server's answer; Request_seq is the Seq of the request it answers.
    /// </summary>
    public class ResponsePacket
    {
        public int Request_seq { get; set; }
        public string Command { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
