namespace Ranorex.Core.Recorder
{
  /// <summary>
  /// Represents the item recorded event arguments.
  /// </summary>
  public class ItemRecordedEventArgs : System.EventArgs
  {
    /// <summary>
    /// Gets the recorded item.
    /// </summary>
    public readonly RecordItem Item;

    /// <summary>
    /// Gets the processed record table.
    /// </summary>
    public readonly RecordTable ProcessedRecordTable;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemRecordedEventArgs"/> class.
    /// </summary>
    /// <param name="item">The recorded <see cref="RecordItem"/>.</param>
    /// <param name="processedRecordTable">The <see cref="RecordTable"/> on which the <see cref="RecordItem"/> was recorded.</param>
    public ItemRecordedEventArgs(RecordItem item, RecordTable processedRecordTable)
    {
      Item = item;
      ProcessedRecordTable = processedRecordTable;
    }
  }
}
