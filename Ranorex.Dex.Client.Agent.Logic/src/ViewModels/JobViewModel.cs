/*
 * Wraps one JobData for display. It builds a localized description from the job's display name and
 * issuer, a text giving the minutes since creation, and a stop command that passes the job to
 * OnCancel.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed class JobViewModel : IJobViewModel
    {
        #region Attributes
        private JobData job;
        private readonly DelegateCommand commandStopJob;
        /// <summary>
        /// The time source is captured from BaseServices when the object is created and is used
        /// only for the age calculation.
        /// </summary>
        private readonly ITimeProvider time = BaseServices.TimeProvider;
        #endregion

        #region Constructors
        public JobViewModel(JobData job)
        {
            this.job = job.CheckNotNull( nameof( job ) );
            // OnCancel is read when the command runs, so a handler assigned after construction is
            // still the one used.
            commandStopJob = new DelegateCommand( () => OnCancel( this.job ) );
        }
        #endregion

        #region Methods
        #endregion

        #region Properties
        public string DisplayText
        {
            get
            {
                string jobType = job.DisplayName;

                return String.Format( Localization.CommonViews.JobViewModelDisplayTextFor2A,
                                      jobType, job.Issuer );
            }
        }
        /// <summary>
        /// The age is in whole minutes, truncated toward zero; for example, a job created 90
        /// seconds ago shows 1. The creation date is converted to UTC before it is subtracted from
        /// the UTC now.
        /// </summary>
        public string AssignedText => String.Format(
            Localization.CommonViews.JobViewModelAssignedTextJobAssignedMinAgo1A, ( int ) ( time.UtcNow - job.CreationDate.ToUniversalTime() ).TotalMinutes );
        public System.Windows.Input.ICommand CommandStopJob => commandStopJob;

        /// <summary>
        /// With this no-op default, the stop command does nothing until a handler is set.
        /// </summary>
        public Action<JobData> OnCancel { get; set; } = _ => { };

        #endregion
    }
}
