/*
 * Tracks one remote agent's finished jobs, their unread summary and access to their reports.
 * Whenever the agent raises DataChanged, Update rebuilds the job view models and then recomputes
 * NewCount and ResultStatus from the filtered list. Two timestamps define what is new: NewCount
 * counts jobs created after curLastSeenJobDate, each item's IsNew flag compares with
 * prevLastSeenJobDate, and MarkAllAsSeen advances both. The report commands download every result
 * file of a job, then open .rxzlog files in the IDE or, when only downloading, open the download
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Client.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Localization;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Common.IO;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    internal sealed class ResultsViewModel : ViewModel, IResultsViewModel
    {
        private readonly INetworkService network = BaseServices.Network;
        private readonly IPathService pathService = BaseServices.PathService;
        private readonly IFileSystemService io = BaseServices.FileSystem;
        private readonly ITimeProvider time = BaseServices.TimeProvider;

        private readonly IIDEService ideService;
        private readonly IRemoteAgent agent;
        private IFinishedJobViewModel selectedJob;
        private AgentResultStatus resultStatus;
        private int newCount;
        private readonly FilteredJobsViewModel jobs;

        /// <summary>
        /// Both dates start at construction, so jobs that already existed are never counted or
        /// flagged as new.
        /// </summary>
        private DateTimeOffset curLastSeenJobDate;
        private DateTimeOffset prevLastSeenJobDate;

        public IFinishedJobViewModel SelectedJob
        {
            get { return selectedJob; }
            // Selecting a job clears that item's IsNew flag; NewCount comes from creation dates,
            // so the flag does not change it.
            set
            {
                SetProperty(ref selectedJob, value);
                if (value != null)
                    MarkAsRead(value);
            }
        }

        public AgentResultStatus ResultStatus
        {
            get { return resultStatus; }
            set { SetProperty(ref resultStatus, value); }
        }

        public int NewCount
        {
            get { return newCount; }
            set { SetProperty(ref newCount, value); }
        }

        public ICommand CommandOpenReport { get; }
        public ICommand CommandDownloadReport { get; }
        public ICommand CommandDeleteJob { get; }

        public IFilteredJobsViewModel Jobs => jobs;

        internal ResultsViewModel(IRemoteAgent agent, IIDEService ideService)
        {
            curLastSeenJobDate = time.Now;
            prevLastSeenJobDate = time.Now;

            this.agent = agent.CheckNotNull(nameof(agent));
            agent.DataChanged += delegate { Update(); };
            var uid = new UserId(network, ideService.UIConfig.UserIdFormat);
            // Time-range changes in the filter are forwarded to the agent as a new maximum job
            // age.
            jobs = new FilteredJobsViewModel(uid) {
                RequestDataForAge = t => this.agent.ChangeMaxJobAge(t),
            };

            this.ideService = ideService.CheckNotNull(nameof(ideService));

            CommandOpenReport = new AsyncDelegateCommand(job => OpenResultUriAsync(job));
            CommandDownloadReport = new AsyncDelegateCommand(job => OpenResultUriAsync(job, true));
            CommandDeleteJob = new DelegateCommand(DeleteJob);

            // Populates the list before the first DataChanged.
            Update();
        }

        /// <summary>
        /// Example: both dates are 10:00 and the jobs are at 10:10 and 10:05, with 10:10 first.
        /// Before the call, NewCount is 2 and both items are flagged. Afterwards prev is 10:00 and
        /// cur is 10:10, so NewCount is 0 and the status is AllPassed, yet both items stay flagged
        /// until a later call moves prev to 10:10.
        /// </summary>
        public void MarkAllAsSeen() => Jobs.FilteredJobs.HasFirstThen(newest =>
        {
            prevLastSeenJobDate = curLastSeenJobDate;
            curLastSeenJobDate = newest.Job.CreationDate;
            Update();
        });

        private void MarkAsRead(IFinishedJobViewModel jvm) {
            jvm.IsNew = false;
            ProcessResults();
        }

        private void Update()
        {
            PrepareJobsList();
            ProcessResults();
        }

        /// <summary>
        /// Takes one job view model or a sequence of them; any other parameter is ignored, and the
        /// delete tasks are not awaited.
        /// </summary>
        private void DeleteJob(object obj)
        {
            var jobVm = obj as IFinishedJobViewModel;
            if (jobVm != null)
            {
                agent.DeleteJobAsync(jobVm.Job);
            }
            else
            {
                var jobVms = obj as IEnumerable<IFinishedJobViewModel>;
                if (jobVms != null)
                    agent.DeleteJobsAsync(jobVms.Select(x => x.Job));
            }
        }

        /// <summary>
        /// The parameter must be a FinishedJobViewModel. ErrorText is cleared first; a file that
        /// fails to download sets the removed-file message, and the loop goes on with the next
        /// file.
        /// </summary>
        private async Task OpenResultUriAsync(object obj, bool downloadOnly = false)
        {
            var vm = (FinishedJobViewModel)obj;
            vm.ErrorText = null;
            var fileIds = ResultData.GetAllResults(vm?.Job?.Result);

            if (fileIds.Any())
            {
                // try to download all results and open log files only
                foreach (var resultFile in fileIds)
                {
                    try
                    {
                        var opt = await Download(resultFile);
                        opt.Map(uri =>
                        {
                            // Open log files only in VisaulStudio
                            if (!downloadOnly && ShouldDisplayedInIde(uri))
                                ideService.View(uri);
                        });
                    }
                    catch
                    {
                        // report file was already removed
                        vm.ErrorText = CommonViews.ReportFileWasRemoved;
                    }
                }

                if (downloadOnly)
                    OpenFolder(pathService.DownloadLocation);
            }
            else
            {
                // no report file available
                vm.ErrorText = CommonViews.NoReportFileAvailable;
            }
        }

        private static bool ShouldDisplayedInIde(ResourceUri uri) => uri.ToFilePath().File.Extension == FileExtension.FromString(".rxzlog");

        /// <summary>
        /// Shell execution lets the operating system open the directory with its default handler.
        /// </summary>
        private void OpenFolder(AbsoluteDirPath dir) => Process.Start(new ProcessStartInfo(dir.Value) { UseShellExecute = true });

        /// <summary>
        /// Keeps only the file-name part of fileId; for example, a/b/run.rxzlog is stored as
        /// run.rxzlog in the download folder. A file of that name already there is reused without
        /// downloading, so results sharing a file name share one local file.
        /// </summary>
        private async Task<Opt<ResourceUri>> Download(String fileId)
        {
            var location = pathService.DownloadLocation;
            var fileName = FileName.FromString(Path.GetFileName(fileId));
            var destination = AbsoluteFilePath.WithPath(location).AndFile(fileName);

            // it was already downloaded? then just open it
            if (!io.File.Exists(destination))
            {
                var task = agent.Files.DownloadFileAsync(destination, fileName.Value, _ => { });
                await task;
                if (!task.IsCompleted)
                    return Opt<ResourceUri>.None;
            }

            return Opt.From(new ResourceUri(destination));
        }

        private void PrepareJobsList()
        {
            // Keeps jobs in Executed or a later state by enum order, newest first; IsNew is fixed
            // from prevLastSeenJobDate when each item is built.
            var finished = agent.Jobs
                .Where(j => j.State >= JobState.Executed)
                .OrderByDescending(f => f.CreationDate)
                .Select(j => new FinishedJobViewModel(j) { IsNew = IsSeenFirstTime(j) });
            jobs.Update(finished);
        }

        /// <summary>
        /// Any new job that failed or was aborted gives LatestFailed, otherwise LatestPassed; with
        /// no new jobs the status is AllPassed even if older jobs failed.
        /// </summary>
        private void ProcessResults()
        {
            var newResults = FilteredJobs.Where(r => IsNew(r.Job));
            NewCount = newResults.Count();

            if (newResults.Any())
            {
                ResultStatus = ContainsErrors(newResults) ? AgentResultStatus.LatestFailed : AgentResultStatus.LatestPassed;
            }
            else
            {
                ResultStatus = AgentResultStatus.AllPassed;
            }
        }

        /// <summary>
        /// Assumes every job's Result is set.
        /// </summary>
        private static bool ContainsErrors(IEnumerable<IFinishedJobViewModel> jobs) {
            return jobs.Any(r => r.Job.Result.OverallResult.FailedOrAborted());
        }

        private ICollection<IFinishedJobViewModel> FilteredJobs => Jobs.FilteredJobs;
        private bool IsSeenFirstTime(JobData j) => j.CreationDate > prevLastSeenJobDate;
        private bool IsNew(JobData j) => j.CreationDate > curLastSeenJobDate;
    }
}
