/*
 * Steps an index forward and backward through the indices a DataRange or DataRangeSet contains,
 * skipping the gaps of a set. The reset position sits one below MinRange.
 */
using System;

namespace Ranorex.Core.Testing
{
    internal class DataRangeEnumerator
    {
        readonly DataRange dataRange;
        int currentIndex;

        // If the enumerated range equals DataRange.FullRange it will behave 
        // as if it had MinRange = DataRange.AbsoluteRangeMinimum 
        // and MaxRange = DataRange.AbsoluteRangeMaximum (for the sake of robustness),
        // eventhough it has MinRange = MaxRange = DataRange.FullRangeValue (=-1).
        private static readonly DataRange EnumerationFullRange =
            new DataRange(DataRange.AbsoluteRangeMinimum, DataRange.AbsoluteRangeMaximum);

        public DataRangeEnumerator(DataRange dr)
        {
            dataRange = dr.Equals(DataRange.FullRange) ? EnumerationFullRange : dr;
            currentIndex = dataRange.MinRange - 1;
        }

        public DataRangeEnumerator(DataRange dr, int currentIndex) : this(dr)
        {
            this.currentIndex = dr.Contains(currentIndex) ? currentIndex : dr.MinRange - 1;
        }

        public int Value { get { return currentIndex; } }

        public bool InResetPosition { get { return currentIndex == dataRange.MinRange - 1; } }

        public bool Next()
        {
            currentIndex++;
            // Gaps are skipped: for a set {0-1, 4-5}, Next from 1 passes 2 and 3 and stops at 4.
            // The bound stops the loop at MaxRange + 1.
            while(!dataRange.Contains(currentIndex) && (currentIndex <= dataRange.MaxRange + 1))
                currentIndex++;

            // Past the end the index rests at MaxRange + 1 and Next returns false.
            return currentIndex <= dataRange.MaxRange;
        }

        public bool Previous()
        {
            currentIndex--;
            // Mirrors Next, and ends at the reset position once it moves below MinRange.
            while(!dataRange.Contains(currentIndex) && (currentIndex >= dataRange.MinRange - 1))
                currentIndex--;

            return currentIndex >= dataRange.MinRange;
        }

        public void Reset()
        {
            currentIndex = dataRange.MinRange - 1;
        }
    }
}
