/*
 * Processes the record items in the range given by first and last, and can map an item back to the
 * items it came from.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Recorder.PostProcessor
{
    internal interface IRecordItemPostProcessor
    {
        void Process(int first, int last, bool fixDurations,
            bool liveProcess);

        IEnumerable<RecordItem> GetOriginalItemsFor(RecordItem i);
        bool IsNewCreatedByProcessor(RecordItem i);
    }

    internal delegate void PostProcessHandler(PostProcessState state);
}
