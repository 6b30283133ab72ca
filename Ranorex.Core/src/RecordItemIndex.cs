namespace Ranorex
{
	/// <summary>
    /// Report metadata class for index offset of recorded items.
    /// </summary>
    public class RecordItemIndex : Core.SimpleReportMetadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordItemIndex"/> class.
        /// </summary>
        /// <param name="index">Index offset.</param>
        public RecordItemIndex(int index)
            : base("itemindex", index.ToString())
		{
		}
    }
}
