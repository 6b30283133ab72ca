/*
 * The smallest test module contract: a single parameterless Run method with no result.
 */
namespace Ranorex.Core.Testing
{
  public interface ITestModule
  {
    void Run ( );
  }
}
