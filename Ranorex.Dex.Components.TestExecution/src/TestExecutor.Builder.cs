using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.TestExecution.Steps;

namespace Ranorex.Dex.Components.TestExecution
{
    /// <summary>
    /// Builder for assembling the execution steps.
    /// </summary>
    /// <remarks>
    /// The order the steps are added is the order they are executed.
    /// At least one <see cref="IFinalizingStep"/> has to be added.
    /// The cancellation of the execution is propagated to the currewntly executed step
    /// </remarks>
    internal abstract class TextExecutorBuilder : ITestExecutor, IAddStep, ISetFinalizerStep
    {
        protected readonly List<ITestExecutionStep> testSteps = new List<ITestExecutionStep>();

        /// <inheritdoc />
        public abstract Result Execute(ITaskProgress<JobProgress> progress);

        /// <inheritdoc />
        public abstract void Cancel();

        /// <inheritdoc />
        public abstract Opt<TestExeState> Pause();

        /// <inheritdoc />
        public abstract Opt<TestExeState> Resume();

        /// <inheritdoc />
        public abstract Opt<TestExeState> GetState();

        /// <inheritdoc />
        public IAddStep AddStep(ITestExecutionStep step)
        {
            // Same as AddStepIf with a true condition, so both paths reject null steps.
            return AddStepIf(true, step);
        }

        /// <inheritdoc />
        public IAddStep AddStepIf(bool condition, ITestExecutionStep step)
        {
            if (condition)
            {
                AddStepInternal(step);
            }
            return this;
        }
        /// <inheritdoc />
        public IAddStep AddStepIf(bool condition, Func<ITestExecutionStep> stepCreator)
        {
            // The creator is invoked only when the condition holds, so an unwanted step is never
            // constructed.
            if (condition)
            {
                AddStepInternal(stepCreator.Invoke());
            }
            return this;
        }

        /// <inheritdoc />
        public ITestExecutor FinalStep(IFinalizingStep finalizer)
        {
            AddStepInternal(finalizer);
            return this;
        }

        public IEnumerable<ITestExecutionStep> GetSteps()
        {
            return testSteps;
        }

        private void AddStepInternal(ITestExecutionStep step)
        {
            // Rejecting null here keeps Execute and Cancel from meeting a null entry.
            step.CheckNotNull(nameof(step));
            testSteps.Add(step);
        }
    }
}
