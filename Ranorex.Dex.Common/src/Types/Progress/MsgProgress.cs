using Ranorex.Dex.Common.Util.Math;

namespace Ranorex.Dex.Common.Types.Progress
{
  /// <summary>
  /// Class thats gets used to report a message and progress when executing a job 
  /// 
  /// <para>
  /// <see cref="string"/>      - messag
  /// </para>
  /// </summary>
  public struct MsgProgress : IIntervalValue<MsgProgress>
  {
    /// <summary>
    /// Min and Max are the 0% and 100% bounds, both with empty messages.
    /// </summary>
    public static readonly MsgProgress Min = new MsgProgress("", new Percentage(0));
    public static readonly MsgProgress Max = new MsgProgress("", new Percentage(100));

    private readonly string message;
    public string Message => this.message;

    private readonly Percentage progress;
    public Percentage Progress => this.progress;

    public MsgProgress(string message, Percentage progress)
    {
      this.message = message;
      this.progress = progress;
    }

    /// <summary>
    /// Creates a <see cref="MsgProgress"/> object from the given values
    /// </summary>
    public static MsgProgress From(string message, int progress)
    {
      return new MsgProgress(message, new Percentage(progress));
    }

    public MsgProgress Interpolate(MsgProgress start, MsgProgress end)
    {
      // Keeps this message and rescales only the progress into start..end: 50% between 20% and 60%
      // gives 40%.
      return new MsgProgress(Message, Progress.Interpolate(start.Progress, end.Progress));
    }
  }
}
