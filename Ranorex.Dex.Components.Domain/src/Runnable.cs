/*
 * Contract for one job's executable unit and for the factory that creates one per JobData. Execute
 * reports JobProgress and returns a Result; Cancel, Pause, Resume and GetState control the unit or
 * query it.
 */
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.TestExecution;

namespace Ranorex.Dex.Components.Domain
{
	public interface IRunnable
	{
		Result Execute(ITaskProgress<JobProgress> progress);

		void Cancel();

		Opt<TestExeState> Pause();

		Opt<TestExeState> Resume();

		Opt<TestExeState> GetState();
	}

	public interface IRunnableFactory
	{
		IRunnable CreateRunnerFor(JobData job);
	}
}
