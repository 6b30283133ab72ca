using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Core.Testing
{
  /// <summary>
  /// Interface for entries (modules & testcases) containing
  /// a checkable item.
  /// </summary>
  public interface ICheckableEntryHost : ITestContainer, IIterable, IRunnable
  {
    /// <summary>
    /// Gets the checkable entry of the current test entry host (module | testcase).
    /// </summary>
    ICheckableEntry CheckableEntry { get; }
  }
}
