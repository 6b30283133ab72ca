namespace Ranorex.Dex.Components.TestExecution.Steps
{
    /// <summary>
    /// The step that ends an execution; it runs last.
    /// </summary>
    internal interface IFinalizingStep : ITestExecutionStep
    {
    }
}
