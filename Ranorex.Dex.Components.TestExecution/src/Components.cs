/*
 * Declares two contracts: a chainable builder of test-execution steps, which extends the
 * finalizer-step interface and whose add methods return the builder, and a publisher that uploads
 * a package file to a location asynchronously and yields the resulting Uri.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util.Math;
using Ranorex.Dex.Components.TestExecution.Steps;

namespace Ranorex.Dex.Components.TestExecution
{
    internal interface IAddStep : ISetFinalizerStep
    {
        IAddStep AddStep(ITestExecutionStep step);
        IAddStep AddStepIf(bool condition, ITestExecutionStep step);
        IAddStep AddStepIf(bool condition, Func<ITestExecutionStep> stepCreator);
        IEnumerable<ITestExecutionStep> GetSteps();
    }

    public interface IFilePublisher
    {
        Task<Uri> PublishAsync(PublishLocation location, AbsoluteFilePath package, ITaskProgress<JobProgress> progress);
    }
}
