namespace Ranorex.Core.Testing
{
    /// <summary>
    /// A test suite entry that directly holds test modules and runs them as one unit
    /// (setup, teardown, module group).
    /// </summary>
    public interface ITestSuiteModuleContainer
    {
    }
}
