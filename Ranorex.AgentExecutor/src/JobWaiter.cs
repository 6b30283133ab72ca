using System;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Components.Domain;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Polls the agent's local job list until the given job leaves Running or Pending, and throws
    /// if the agent reports an error.
    /// </summary>
    internal sealed class JobWaiter
    {
        private readonly IRemoteAgent agent;
        private JobData jobReference;

        /// <summary>
        /// Fallback check that must be done to make sure the agent did not freeze during
        /// the execution (for example, AUT not launching correctly for mobile tests).
        /// That would lead to an endless run, since the job state never gets updated in the agent
        /// to finished and no error is given back.
        /// </summary>
        private int fallbackCounter = 0;

        /// <summary>
        /// How often updates should be forced, while polling for updates on a running test job.
        /// </summary>
        private readonly int fallBackUpdateMult = 5;

        private JobWaiter(IRemoteAgent agent, JobData job)
        {
            this.agent = agent;
            this.jobReference = job;        
        }

        public static Task<JobData> WaitJobFinishedAsync(
            IRemoteAgent agent, JobData job, TimeSpan pollDelay, CancellationToken ct)
        {
            return new JobWaiter(agent, job).WaitJobFinishedAsync(pollDelay, ct);
        }

        private async Task<JobData> WaitJobFinishedAsync(TimeSpan pollDelay, CancellationToken ct)
        {
            // A finished job ends the loop before any delay, so an already finished job returns at
            // once.
            while (!IsJobFinished())
            {
                // Cancellation of the token ends the wait with a TaskCanceledException from the
                // delay.
                await Task.Delay(pollDelay, ct);
                fallbackCounter++;

                // As fallback increase counter above, force an update every x runs of the loop.
                if(fallbackCounter >= fallBackUpdateMult)
                {
                    fallbackCounter = 0;
                    await agent.UpdateAsync();
                }

                // Check for error state
                ThrowOnError();
            }

            return jobReference;
        }

        /// <summary>
        /// Updates 'jobReference' to local state in agent class 
        /// and returns if job already finished.
        /// </summary>
        private bool IsJobFinished()
        {
            // If the job is no longer in the agent's list, the last known state is kept.
            jobReference = GetJob(jobReference.Id) ?? jobReference;
            if (jobReference == null) return false; // should never happen, just in case the Job is removed or something
            if (jobReference.State == JobState.Executing
                || jobReference.State == JobState.Queued) return false;
            return true;
        }

        private void ThrowOnError()
        {
            var state = agent.ErrorState;
            if (state.InErrorState)
            {
                // The first reported error is thrown; without one a generic exception with a
                // default message is thrown.
                throw state.Errors.FirstOrDefault() ?? new Exception(Localization.UpdateErrorDefaultMessage);
            }
        }

        private JobData GetJob(int id)
        {
            return agent.Jobs.FirstOrDefault(j => j.Id.Equals(id));
        }
    }
}
