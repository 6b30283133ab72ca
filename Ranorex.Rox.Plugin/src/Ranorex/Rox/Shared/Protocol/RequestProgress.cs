/*
 * Progress record holding current and maximum values plus a message.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class RequestProgress
    {
        public int CurValue { get; set; }
        public int MaxValue { get; set; }
        public string Message { get; set; }
    }
}
