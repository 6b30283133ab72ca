using System.Collections.Generic;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// stores the current state of input and output <see cref="RecordItem"/> list
    /// </summary>
    public class PostProcessState
	{
        /// <summary>
        /// create a new instance of <see cref="PostProcessState"/>
        /// </summary>
        /// <param name="input">the input list to process</param>
        /// <param name="isLivePostProcess"><c>true</c> if this instance is a live post process, <c>false</c> otherwise (default)</param>
		public PostProcessState(List<RecordItem> input, bool isLivePostProcess)
		{
			Input = input;
			Output = new List<RecordItem>();
            IsLivePostProcess = isLivePostProcess;
		}

        /// <summary>
        /// the output list
        /// </summary>
        public readonly List<RecordItem> Output;
        /// <summary>
        /// Input is read through the cursor and never changed; results go only to Output.
        /// </summary>
        private readonly List<RecordItem> Input;

        private int i = 0;

        /// <summary>
        /// true if the end of the input record item list is reached
        /// </summary>
        public bool EOF { get { return i >= Input.Count; } }
        /// <summary>
        /// the index of the current input record item
        /// </summary>
        public int I { get { return i; } }

        /// <summary>
        /// true if the live post processing is running
        /// </summary>
        public bool IsLivePostProcess { get; set; }

        /// <summary>
        /// returns following k items from the input list
        /// </summary>
        /// <param name="k">following k items from the current index</param>
        /// <returns>returns following k items from the input list or null if to few items are available</returns>
        public RecordItem[] LA(int k)
        {
            // Returns null instead of a shorter array when fewer than k items remain.
            if(!canLA(k)) { return null; }
            RecordItem[] rtn = new RecordItem[k];
            Input.CopyTo(i, rtn, 0, k);
            return rtn;
        }

        /// <summary>
        /// consumes k items from the input list
        /// </summary>
        /// <param name="k">following k items from the current index</param>
        public void Consume(int k)
        {
            // When fewer than k items remain, consumes as many as possible. For example, 3 left
            // and k = 5 advances the cursor by 3, which reaches EOF.
            if (k <= 0) return;
            if(!canLA(k))
            {
                Consume(k - 1);
                return;
            }
            i += k;
        }

        /// <summary>
        /// appends the record item at the end of the output list
        /// </summary>
        /// <param name="item">new item to the output list</param>
        public void Emit(RecordItem item)
        {
            Output.Add(item);
        }

        private bool canLA(int k)
        {
            return i + k <= Input.Count;
        }
	}
}
