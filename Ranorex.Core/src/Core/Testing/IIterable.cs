namespace Ranorex.Core.Testing
{
  /// <summary>
  /// Iterable interface that is used by both modules and test containers to query the
  /// number of run iterations.
  /// </summary>
  public interface IIterable
  {
    /// <summary>
    /// Gets the number of run iterations.
    /// </summary>
    int RunIterationCount { get; }
  }
}
