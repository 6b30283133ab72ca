/*
 * Progress report made of current and maximum values plus a message; the derived type adds a
 * sequence id. Its constructor takes maxValue before curValue, so new
 * RequestProgressWithSequenceId(7, 10, 3) means 3 of 10.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class RequestProgress
    {
        public int CurValue { get; set; }
        public int MaxValue { get; set; }
        public string Message { get; set; }
    }

    public class RequestProgressWithSequenceId : RequestProgress
    {
        public int ProgressSequenceId { get; set; }

        public RequestProgressWithSequenceId(int progressSequenceId, int maxValue, int curValue)
        {
            this.ProgressSequenceId = progressSequenceId;
            this.CurValue = curValue;
            this.MaxValue = maxValue;
        }
    }
}
