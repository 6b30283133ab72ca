/*
 * Turns reports from an IntervalProgress into bindable Value and Status properties for the
 * progress dialog. The constructor subscribes to ProgressChanged by casting the progress object to
 * Progress<IntervalProgressChangedEventArgs<string>>, so the object handed in must really be that
 * type or construction throws. A design-time subclass creates a root task with one subtask and
 * reports a value, so the designer has something to show.
 */
using System;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Mvvm;

namespace Ranorex.Integrations.TestRail.Controls.Views.Progress
{
    /// <summary>
    /// ViewModel to show and update progress values.
    /// </summary>
    internal class ProgressViewModel : ViewModel
    {
        public IntervalProgress<string> Progress { get; }

        private int value;
        public int Value
        {
            get { return value; }
            set { SetProperty(ref this.value, value, nameof(Value)); }
        }

        private string status;
        public string Status
        {
            get { return status; }
            set { SetProperty(ref status, value, nameof(Status)); }
        }

        public ProgressViewModel(IntervalProgress<string> progress)
        {
            // Status shows the localized initial text until the first report arrives that carries
            // a non-empty task name.
            Status = ProgressLocalization.InitialStatusValue;

            this.Progress = progress;

            ((Progress<IntervalProgressChangedEventArgs<string>>)Progress).ProgressChanged += HandleProgressChanged;
        }

        /// <summary>
        /// Converts the reported fraction to a whole percentage: 0.4 becomes 40, and 0.257 becomes
        /// 25 because the int cast truncates rather than rounds.
        /// </summary>
        private void HandleProgressChanged(object sender, IntervalProgressChangedEventArgs<string> intervalProgressChangedEventArgs)
        {
            // Process the event arguments
            Value = (int)(intervalProgressChangedEventArgs.Value * 100.0);

            String newStatus = intervalProgressChangedEventArgs.TaskName.ToString();
            // An empty task name keeps the previous status, so reports that only move the bar do
            // not blank the text.
            if (newStatus != String.Empty)
            {
                Status = newStatus;
            }
        }
    }

    /// <summary>
    /// ViewModel for ProgressBarDialog that is used as design time data context.
    /// </summary>
    internal sealed class ProgressViewModelDesignTime : ProgressViewModel
    {
        public ProgressViewModelDesignTime()
            : base(IntervalProgress<string>.CreateRootTask(new Name("DesignTimeStuff")))
        {
            Progress.CreateSubTask(new Name("Doing your tortillas.."), 0.2);
            Progress.Report(0.4, null);
        }
    }
}
