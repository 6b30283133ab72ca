/*
 * Progress record tagged with a request's sequence id; StreamRequestProgress serializes one per
 * report and leaves Message unset.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class RequestProgressWithSequenceId : RequestProgress
    {
        public int ProgressSequenceId { get; set; }

        public RequestProgressWithSequenceId(int progressSequenceId, int maxValue, int curValue)
        {
            ProgressSequenceId = progressSequenceId;
            CurValue = curValue;
            MaxValue = maxValue;
        }

    }
}
