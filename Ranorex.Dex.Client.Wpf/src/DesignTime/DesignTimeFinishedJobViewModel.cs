/*
 * Wraps one JobData for the designer as a finished job whose report is always available. The
 * parameterless constructor takes the shared Job0 sample.
 */
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
    public sealed class DesignTimeFinishedJobViewModel : IFinishedJobViewModel
    {
        private readonly JobData job;
        private          bool    isNew;
        private          string  errorText;

        public JobData Job
        {
            get { return job; }
        }

        public bool IsNew
        {
            get { return isNew; }
            // The setter ignores its value, so IsNew keeps the field's default of false.
            set { }
        }

        public bool IsReportAvailable
        {
            get { return true; }
        }

        public string ErrorText
        {
            get
            {
                // errorText is never assigned, so this reads null.
                return errorText;
            }

            set
            {}
        }

        public DesignTimeFinishedJobViewModel()
        {
            job = DesignTimeResultsViewModel.Job0;
        }

        public DesignTimeFinishedJobViewModel(JobData j)
        {
            job = j;
        }
    }
}
