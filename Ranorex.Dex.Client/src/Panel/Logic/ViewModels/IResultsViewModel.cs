/*
 * Contract for the results panel: a new-item count, commands to open, download or delete a job
 * report, a filtered job list with a settable selection, a result status, and a mark-all-as-seen
 * call.
 */
using System.Windows;
using System.Windows.Input;
using Ranorex.Dex.Client.Common.Types;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IResultsViewModel
    {
        int NewCount { get; }

        ICommand CommandOpenReport { get; }

        ICommand CommandDownloadReport { get; }

        ICommand CommandDeleteJob { get; }

        IFilteredJobsViewModel Jobs { get; }

        AgentResultStatus ResultStatus { get; }

        IFinishedJobViewModel SelectedJob { get; set; }

        void MarkAllAsSeen();
    }
}
