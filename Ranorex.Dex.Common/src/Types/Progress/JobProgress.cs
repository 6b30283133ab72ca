using System;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Dex.Common.Types.Progress
{
  /// <summary>
  /// Class thats gets used to report the current progress when executing a job 
  /// 
  /// <para>
  /// <see cref="Percentage"/>  - current progress percentage
  /// </para>
  /// <para>
  /// <see cref="String"/>      - messag
  /// </para>
  /// <para>
  /// <see cref="TestExeState"/>- state of the testexecution progress - 
  /// only applicable for job progressing during testexecution
  /// </para>
  /// </summary>
  public class JobProgress
  {
    /// <summary>
    /// Message that gets reportet
    /// </summary>
    public MsgProgress MsgProgress { get; }

    /// <summary>
    /// Current state of the testexecution
    /// </summary>
    public TestExeState TestState { get; }

    /// <summary>
    /// Internal, so other assemblies build instances through From.
    /// </summary>
    internal JobProgress(MsgProgress msgProgress, TestExeState testExeState)
    {
      MsgProgress = msgProgress;
      TestState = testExeState;
    }

    /// <summary>
    /// Creates a <see cref="JobProgress"/> object from the given values
    /// </summary>
    public static JobProgress From(string message, int progress)
    {
      // Builds a fresh TestExeState with empty strings and zero counts. progress must be a valid
      // Percentage, so the range check applies here.
      return new JobProgress(new MsgProgress(message, new Percentage(progress)), new TestExeState());
    }
  }
}
