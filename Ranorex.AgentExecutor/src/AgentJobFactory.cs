using Ranorex.Dex.Client.Domain.Environment;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Components.TestExecution;

namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Job factory whose job runs the test executable with the arguments given on the command line.
    /// </summary>
    internal sealed class AgentJobFactory : JobFactory
    {
        private readonly string agentArgs;

        public AgentJobFactory(ITestExecutionFactory factory, string agentArgs) : base(factory)
        {
            this.agentArgs = agentArgs;
        }

        protected override string CreateArguments(TestProjectInfo project)
        {
            return agentArgs;
        }
    }
}
