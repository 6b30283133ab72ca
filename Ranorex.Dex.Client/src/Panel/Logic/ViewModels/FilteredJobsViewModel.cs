/*
 * Narrows a full list of finished jobs to the ones matching three filters: issuer, outcome and
 * age. The filtered result is rebuilt in place in an observable collection. Update replaces the
 * source jobs, and each filter setter re-applies the filters at once. Changing the time range also
 * calls the RequestDataForAge callback so more data can be fetched.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ranorex.Common.Extensions;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Types;
using Ranorex.Common;
using Ranorex.Common.Util;
using Ranorex.Dex.Localization;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    internal class FilteredJobsViewModel : ViewModel, IFilteredJobsViewModel
    {
        public ICollection<IFinishedJobViewModel> FilteredJobs
        {
            get { return filteredJobs; }
            set { SetProperty(ref filteredJobs, value); }
        }

        public HashSet<OverallResult> OutcomeFilter
        {
            get { return outcomeFilter; }
            set
            {
                SetProperty(ref outcomeFilter, value);
                ApplyFilter();
            }
        }

        public ICollection<string> DisplayTimeRanges
        {
            // These labels come from the same dictionary as SelectedTimeRange, so the bound index
            // lines up with its span.
            get { return ranges.Keys.ToList(); }
        }

        public int SelectedTimeRangeIndex
        {
            // An index of -1 is read as 0, the first range.
            get { return selected == -1 ? 0 : selected; }
            set
            {
                SetProperty(ref selected, value, nameof(selected));
                // The owner is asked for data covering the new span before filtering, as the jobs
                // already held may not reach that far back.
                RequestDataForAge(SelectedTimeRange);
                ApplyFilter();
            }
        }

        public IssuerFilter IssuerFilter
        {
            get { return issuerFilter; }
            set
            {
                SetProperty(ref issuerFilter, value);
                ApplyFilter();
            }
        }

        /// <summary>
        /// Does nothing until an owner replaces it.
        /// </summary>
        internal Action<TimeSpan> RequestDataForAge = _ => { };

        private readonly Dictionary<string, TimeSpan> ranges = new Dictionary<string, TimeSpan>
        {
            { AgentViews.TextTimeRangeLast24h, TimeSpan.FromHours(24) },
            { AgentViews.TextTimeRangeLast48h, TimeSpan.FromHours(48) },
            { AgentViews.TextTimeRangeLastWeek, TimeSpan.FromDays(7) },
            { AgentViews.TextTimeRangeLastMonth, TimeSpan.FromDays(31)},
            { AgentViews.TextTimeRangeAllTime, TimeSpan.MaxValue }
        };

        public FilteredJobsViewModel(IUserId userId)
        {
            this.userId = userId;
            // An empty list lets filtering run safely before the first Update.
            AllJobs = new List<FinishedJobViewModel>();
        }

        internal void Update(IEnumerable<FinishedJobViewModel> vms)
        {
            AllJobs = vms;
            ApplyFilter();
        }

        private TimeSpan SelectedTimeRange
        {
            get { return ranges.Values.ToArray()[SelectedTimeRangeIndex]; }
        }

        private void ApplyFilter()
        {
            // The same collection instance is cleared and refilled rather than replaced, so
            // bindings to FilteredJobs stay attached.
            FilteredJobs.Clear();
            AllJobs
            .Where(FilterIssuer)
            .Where(FilterOutcome)
            .Where(FilterAge)
            .ToList()
            .ForEach(j => FilteredJobs.Add(j));
        }

        private bool FilterAge(FinishedJobViewModel j)
        {
            // All time accepts every job and never computes a cutoff, since subtracting
            // TimeSpan.MaxValue from the current time would go out of range.
            if (SelectedTimeRange == TimeSpan.MaxValue) return true;

            // With the 48h range, a job created 30 hours ago passes and one created 50 hours ago
            // does not.
            return j.Job.CreationDate >= time.Now - SelectedTimeRange;
        }

        private bool FilterOutcome(FinishedJobViewModel j)
        {
            return OutcomeFilter.Contains(ResultFromJobOrFallback(j));
        }

        private static OverallResult ResultFromJobOrFallback(FinishedJobViewModel j)
        {
            // A job without a result counts as Success, so it is shown whenever Success is in the
            // outcome filter.
            return j.Job.Result == null ? OverallResult.Success : j.Job.Result.OverallResult;
        }

        private bool FilterIssuer(FinishedJobViewModel j)
        {
            return IssuerFilter == IssuerFilter.AllJobs || WasIssuedByMe(j.Job);
        }

        private bool WasIssuedByMe(JobData j)
        {
            // Jobs with no issuer never count as the user's own.
            return j.Issuer != null && CompareTrimLower(j.Issuer, userId.DisplayName.Value);
        }

        private bool CompareTrimLower(string a, string b)
        {
            // Case and surrounding spaces are ignored, so " QA User " matches "qa user".
            return a.ToLowerInvariant().Trim().Equals(b.ToLowerInvariant().Trim());
        }

        private readonly ITimeProvider time = BaseServices.TimeProvider;
        private readonly IUserId userId;
        private ICollection<IFinishedJobViewModel> filteredJobs = new ObservableCollection<IFinishedJobViewModel>();
        private IEnumerable<FinishedJobViewModel> AllJobs;
        /// <summary>
        /// Every outcome starts selected, so no job is hidden by outcome until the filter is
        /// changed.
        /// </summary>
        private HashSet<OverallResult> outcomeFilter = new HashSet<OverallResult>().AddAllValues();
        private int selected;
        private IssuerFilter issuerFilter;
    }
}
