using Ranorex.Core.Data;

namespace Ranorex.Core.Testing.Interfaces
{
  public interface IRunnable
  {
    /// <summary>
    /// Run the runnable with a specific data context.
    /// </summary>
    /// <param name="parentDataContext">The context of the parent container</param>
    /// <returns>Result of the test entry run.</returns>
    TestResult Run(DataContext parentDataContext, bool childSkip);
  }
}
