/*
 * Declares a user-code module for the test project whose Run only reports an info line.
 */
using Ranorex;
using Ranorex.Core.Testing;

namespace TestProject
{
    [TestModule("c3d4e5f6-0000-4000-8000-000000000001", ModuleType.UserCode, 1)]
    public class UserCodeModule1 : ITestModule
    {
        void ITestModule.Run()
        {
            Report.Info("User code module ran.");
        }
    }
}
