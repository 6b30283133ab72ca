/*
 * Pairs the Result a step produced, which must not be null, with a StepExecutionInformation. Only
 * code in this assembly can create one or read that configuration.
 */
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Dex.Components.TestExecution.Steps
{
    using static OptCombinators;
        
    public struct TestExecutionStepResult
    {
        public Result StepResult { get; }
        internal StepExecutionInformation NewConfig { get; }

        internal TestExecutionStepResult(
                Result stepResult, 
                StepExecutionInformation newConfig
            )
        {
            StepResult   = stepResult.CheckNotNull(nameof(stepResult));
            NewConfig    = newConfig;
        }
   }
}
