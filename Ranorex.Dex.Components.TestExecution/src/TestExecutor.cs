/*
 * Runs the registered steps one after another and threads a StepExecutionInformation value through
 * them, so each step sees what the previous step returned. Every step result is appended to one
 * overall Result, and the loop stops once the combined result is Fatal. The index of the running
 * step is kept so that Cancel, Pause, Resume and GetState can reach it while Execute runs. Pause,
 * Resume and GetState act only on the binary execution step. Failures in those control calls are
 * logged and turned into an empty answer.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.TestExecution.Steps;
using Ranorex.Dex.Infrastructure;
using Ranorex.Common.Extensions;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Components.TestExecution
{
    /// <summary>
    /// Executes all registered test execution steps in the order of their registration.
    /// </summary>
    internal sealed class TestExecutor : TextExecutorBuilder
    {
        public static IAddStep Create(StepExecutionInformation info)
        {
            return new TestExecutor(info);
        }

        // Current execution index
        private Opt<int> currentStepIndex;

        /// <summary>
        /// The value is replaced by each step's NewConfig, so a step can hand altered settings to
        /// the steps after it.
        /// </summary>
        private StepExecutionInformation info;

        private TestExecutor(StepExecutionInformation info)
        {
            this.info = info;
        }


        public IEnumerable<ITestExecutionStep> Steps => testSteps;

        public override Result Execute(ITaskProgress<JobProgress> progress)
        {
            var ret = Result.Success("");
            for (var i = 0; i < testSteps.Count; i++)
            {
                var step = testSteps[i];
                // The index is set before the step runs, so a cancel during the step reaches it.
                // After the loop the index stays on the last step that ran.
                currentStepIndex = i.ToOpt();
                var stepResult = step.Execute(info, progress);
                info = stepResult.NewConfig;
                ret = ret.WithAppendedSubResult(stepResult.StepResult);

                // Only Fatal stops the run, so an Error or Cancel outcome still lets the later
                // steps, such as result publishing, run.
                if (ShouldSkipRemainingSteps(ret))
                {
                    break;
                }
            }
            return ret.WithShortMessage(OverallShortMessage(ret)).WithDetailedMessage(OverallDetailedMessage(ret));
        }

        private static bool ShouldSkipRemainingSteps(Result executionResult)
        {
            return executionResult.OverallResult == OverallResult.Fatal;
        }

        public override void Cancel()
        {
            if (!currentStepIndex.HasValue)
            {
                return;
            }

            // Cancellation goes to the running step and to every later step that implements
            // ICancelable, so steps that have not started also get the signal. Before Execute
            // starts nothing is canceled.
            for (var i = currentStepIndex.Value; i < testSteps.Count; i++)
            {
                CancelStep(i);
            }
        }

        public override Opt<TestExeState> Pause()
        {
            if (!currentStepIndex.HasValue)
            {
                return Opt<TestExeState>.None;
            }

            // Any other step type answers with an empty state.
            var step = testSteps[currentStepIndex.Value] as ExecuteBinTestStep;
            if (step != null)
            {
                return PauseStep(step);
            }

            return Opt<TestExeState>.None;
        }

        public override Opt<TestExeState> Resume()
        {
            if (!currentStepIndex.HasValue)
            {
                return Opt<TestExeState>.None;
            }

            var step = testSteps[currentStepIndex.Value] as ExecuteBinTestStep;
            if (step != null)
            {
                return ResumeStep(step);
            }

            return Opt<TestExeState>.None;
        }

        public override Opt<TestExeState> GetState()
        {
            if (!currentStepIndex.HasValue)
            {
                return Opt<TestExeState>.None;
            }

            var step = testSteps[currentStepIndex.Value] as ExecuteBinTestStep;
            if (step != null)
            {
                return GetStatus(step);
            }

            return Opt<TestExeState>.None;
        }

        private void CancelStep(int i)
        {
            var step = testSteps[i];
            // A step that throws while canceling is logged, and the loop still cancels the
            // remaining steps.
            try
            {
                (step as ICancelable).ToOpt().Map(c => c.Cancel());
            }
            catch (Exception exc)
            {
                var msg = $"Failed to cancel execution step {step.GetType().ToString()}.";
                RanorexLog.BackgroundTasks.Failed(exc, msg);
            }
        }

        private static Opt<TestExeState> PauseStep(ExecuteBinTestStep step)
        {
            try
            {
                return step.Pause();
            }
            catch (Exception exc)
            {
                var msg = $"Failed to pause execution step '{step.GetType()}'.";
                RanorexLog.BackgroundTasks.Failed(exc, msg);
                return Opt<TestExeState>.None;
            }
        }
        private static Opt<TestExeState> ResumeStep(ExecuteBinTestStep step)
        {
            try
            {
                return step.Resume();
            }
            catch (Exception exc)
            {
                var msg = $"Failed to resume execution step '{step.GetType()}'.";
                RanorexLog.BackgroundTasks.Failed(exc, msg);
                return Opt<TestExeState>.None;
            }
        }

        internal static Opt<TestExeState> GetStatus(ExecuteBinTestStep step)
        {
            try
            {
                var state = step.GetStatus();
                // A state without a value is mapped to None. Exceptions from the step also give
                // None.
                return state.HasValue ? state : Opt<TestExeState>.None;
            }
            catch (Exception exc)
            {
                var msg = $"Failed to get the state of execution step '{step.GetType()}'.";
                RanorexLog.BackgroundTasks.Failed(exc, msg);
                return Opt<TestExeState>.None;
            }
        }

        /// <summary>
        /// A failed overall result gets the generic failure text. Otherwise the first non-success
        /// child supplies the message, and if there is none the success text is used.
        /// </summary>
        private static string OverallShortMessage(Result r)
        {
            if (r.OverallResult.Failed())
            {
                return ClientDomainMsg.TestExecutionFailed;
            }
            if (r.FirstMostSevereResult.HasValue)
            {
                return r.FirstMostSevereResult.Value.ShortMessage;
            }
            return ClientDomainMsg.TestExecutionSucceeded;
        }

        /// <summary>
        /// The detail is null when every child succeeded.
        /// </summary>
        private static string OverallDetailedMessage(Result r)
        {
            if (!r.FirstMostSevereResult.HasValue)
            {
                return null;
            }
            return r.FirstMostSevereResult.Value.DetailedMessage;
        }
    }
}
