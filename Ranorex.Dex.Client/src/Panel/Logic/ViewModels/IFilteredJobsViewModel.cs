/*
 * Filtered job list contract: time-range labels, the resulting jobs, and settable filters for the
 * outcome set, the issuer and the selected time-range index.
 */
using System.Collections.Generic;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IFilteredJobsViewModel
    {
        ICollection<string> DisplayTimeRanges { get; }
        ICollection<IFinishedJobViewModel> FilteredJobs { get; }

        HashSet<OverallResult> OutcomeFilter { get; set; }
        IssuerFilter IssuerFilter { get; set; }
        int SelectedTimeRangeIndex { get; set; }
    }
}
