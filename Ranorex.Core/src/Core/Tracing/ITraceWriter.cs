using System;

namespace Ranorex.Core.Tracing
{
  /// <summary>
  /// Represents a trace writer how performance statistics and deadlock analysis 
  /// can be deferred to some file or API endpoint
  /// </summary>
  public interface ITraceWriter : IDisposable
  {
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    void Initialize();

    /// <summary>
    /// Trace a repo lookup.
    /// </summary>
    /// <param name="interval">Performance interval of the lookup.</param>
    /// <param name="name">Name.</param>
    /// <param name="id">Id.</param>
    /// <param name="path">Path.</param>
    /// <param name="timeout">Timeout.</param>
    /// <param name="iters">Iterations.</param>
    /// <param name="lastSearchTime">Last search time.</param>
    /// <param name="success">If set to <c>true</c> success.</param>
    void TraceRepoEntry ( IPerfInterval interval, string name, string id, string path, int timeout, int iters, int lastSearchTime, bool success );

    /// <summary>
    /// Trace an input event
    /// </summary>
    /// <param name="interval">Performance interval of the input event.</param>
    /// <param name="device">Input device.</param>
    /// <param name="id">Target id.</param>
    /// <param name="name">Target name.</param>
    /// <param name="type">Target type.</param>
    /// <param name="repeats">Repeat count.</param>
    /// <param name="inputTime">Actual input time</param>
    void TraceInput ( IPerfInterval interval, string device, string id, string name, string type, int repeats, int inputTime );

    /// <summary>
    /// Trace other tracepoints
    /// </summary>
    /// <param name="interval">Performance Interval.</param>
    /// <param name="type">Type.</param>
    /// <param name="extra">Additional data.</param>
    void TraceMisc ( IPerfInterval interval, string type, string extra );
  }
}
