using Ranorex.Dex.Common.Util.Math;

namespace Ranorex.Dex.Common.Types.Progress
{
  /// <summary>
  /// Class thats gets used to report a message without progress when executing a job 
  /// </summary>
  public struct MsgOnlyProgress : IIntervalValue<MsgOnlyProgress>
  {
    /// <summary>
    /// Empty holds an empty message, while default(MsgOnlyProgress) holds null.
    /// </summary>
    public static readonly MsgOnlyProgress Empty = new MsgOnlyProgress(string.Empty);

    private readonly string message;
    public string Message => this.message;

    public MsgOnlyProgress(string message)
    {
      this.message = message;
    }

    /// <summary>
    /// Creates a <see cref="MsgOnlyProgress"/> object from the given message
    /// </summary>
    public static MsgOnlyProgress From(string message)
    {
      return new MsgOnlyProgress(message);
    }

    public MsgOnlyProgress Interpolate(MsgOnlyProgress start, MsgOnlyProgress end)
    {
      // There is no progress to rescale, so interpolation returns this value unchanged.
      return this;
    }
  }
}
