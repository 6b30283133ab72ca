/*
 * Checks that a remote agent's activity log, once stopped while its first poll is still waiting
 * for a reply, asks for no more entries after that reply arrives. The log type is looked up by
 * name in the assembly of RemoteAgentFactory and driven by reflection through its Start and Stop
 * methods. SlowLogApi counts every log request and holds back its answer to the first one until
 * the test releases it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;
using Xunit;

namespace Ranorex.Dex.Tests
{
    /// <summary>
    /// The log polling that a remote agent starts and stops, against an agent that is slow to answer.
    /// </summary>
    public sealed class RemoteActivityLogTests
    {
        [Fact]
        public async Task ActivityLog_PollsNoMore_WhenStoppedDuringAPoll()
        {
            var api = new SlowLogApi();
            var logType = typeof(RemoteAgentFactory).Assembly.GetType("Ranorex.Dex.Components.Domain.RemoteActivityLog");
            // The arguments are the API and an empty job list; Activator picks the constructor
            // that accepts those argument types.
            using (var log = (IDisposable)Activator.CreateInstance(logType, api, new List<JobData>()))
            {
                logType.GetMethod("Start").Invoke(log, null);
                // WhenAny returns whichever task finishes first, so comparing it by reference
                // fails the test if no poll arrives within 5 seconds.
                Assert.True(await Task.WhenAny(api.FirstPoll.Task, Task.Delay(5000)) == api.FirstPoll.Task);

                // Stop is called while the first poll is still pending, which is the case under
                // test.
                logType.GetMethod("Stop").Invoke(log, null);
                // Releasing the reply after Stop lets any continuation that would schedule another
                // poll run now.
                api.FirstReply.SetResult(new List<RemoteLogEntry>());
                // Another poll has 2.5 seconds to show up; if none does, the count stays at 1.
                await Task.Delay(2500);

                Assert.Equal(1, api.Polls);
            }
        }

        /// <summary>
        /// An agent whose first log request is answered only when the test says so.
        /// </summary>
        private sealed class SlowLogApi : IRemoteAgentApi
        {
            /// <summary>
            /// Written through Interlocked, since polls may come from threads other than the
            /// test's.
            /// </summary>
            private int polls;

            /// <summary>
            /// With continuations run asynchronously, the test's await does not resume inline on
            /// the log's thread inside GetNewLogEntriesAsync.
            /// </summary>
            public TaskCompletionSource<bool> FirstPoll { get; } = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            public TaskCompletionSource<IList<RemoteLogEntry>> FirstReply { get; } = new TaskCompletionSource<IList<RemoteLogEntry>>();
            public int Polls => polls;

            public Task<IList<RemoteLogEntry>> GetNewLogEntriesAsync(DateTimeOffset newerThan)
            {
                // Any request after the first is answered at once with no entries, so a repeated
                // poll is counted rather than blocked.
                if (Interlocked.Increment(ref polls) > 1)
                    return Task.FromResult<IList<RemoteLogEntry>>(new List<RemoteLogEntry>());
                // This is reached only on the first call, so SetResult is never called twice.
                FirstPoll.SetResult(true);
                return FirstReply.Task;
            }

            /// <summary>
            /// The members below are not used by the log under test: they either do nothing or
            /// throw NotSupportedException.
            /// </summary>
            public EventHandler<EventArgs> OnErrorReset { get; set; }
            public void ClearErrorState() { }
            public bool InErrorState => false;
            public Opt<string> LastError => Opt<string>.None;
            public Action<Exception> OnError { set { } }
            public List<Exception> Errors { get; } = new List<Exception>();
            public Uri Uri => new Uri("http://localhost/api/");
            public IRemoteFileStorage Files => throw new NotSupportedException();
            public Task<AgentData> GetInfoAsync() => throw new NotSupportedException();
            public Task<IEnumerable<JobData>> GetJobsAsync(TimeSpan maxAge) => throw new NotSupportedException();
            public Task<JobData> AssignNewJobAsync(JobData job) => throw new NotSupportedException();
            public Task CancelJobAsync(JobData job) => throw new NotSupportedException();
            public Task DeleteJobAsync(JobData job) => throw new NotSupportedException();
            public Task DeleteJobsAsync(IEnumerable<JobData> jobs) => throw new NotSupportedException();
            public Task PauseJobAsync(JobData job) => throw new NotSupportedException();
            public Task ResumeJobAsync(JobData job) => throw new NotSupportedException();
            public Task<TestExeState> GetStatusAsync(JobData job) => throw new NotSupportedException();
        }
    }
}
