namespace Ranorex.Core.Recorder
{
  /// <summary>
  /// Represents the recording stopped event arguments.
  /// </summary>
  public class RecordingStoppedEventArgs : System.EventArgs
  {
    /// <summary>
    /// This exception is <c>null</c> when the recording was stopped without an exception.
    /// </summary>
    public readonly System.Exception StopReason;

    /// <summary>
    /// Gets the result table.
    /// </summary>
    public readonly RecordTable Result;

    /// <summary>
    /// Initializes a new instance of the <see cref="RecordingStoppedEventArgs"/> class
    /// without a stop reason since the stop was regular.
    /// </summary>
    /// <param name="result">Recording result</param>
    public RecordingStoppedEventArgs(RecordTable result)
    {
      Result = result;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RecordingStoppedEventArgs"/> class
    /// with a <paramref name="stopReason"/>.
    /// </summary>
    /// <param name="result">Recording result</param>
    /// <param name="stopReason">Specifies the stop reason</param>
    public RecordingStoppedEventArgs(RecordTable result, System.Exception stopReason) : this(result)
    {
      StopReason = stopReason;
    }
  }
}
