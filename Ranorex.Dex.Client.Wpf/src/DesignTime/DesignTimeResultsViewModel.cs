/*
 * Provides fixed result data for the designer and serves as both the results view model and its
 * own filtered-jobs view model, since Jobs returns the same object. Three static JobData samples
 * each carry a three-level result tree. FinishedJobs wraps them in new job view models on every
 * read, and the constructor copies one such list into FilteredJobs. Code that reads FilteredJobs
 * through IFilteredJobsViewModel gets a separate two-item list instead, and most other members
 * return constants.
 */
using System;
using System.Collections.Generic;

using Ranorex.Dex.Client.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
    public sealed class DesignTimeResultsViewModel : IResultsViewModel, IFilteredJobsViewModel
    {
        private static DateTimeOffset DateTimeNow = new DateTimeOffset(new DateTime(1900, 2, 1), TimeSpan.Zero);

        /// <summary>
        /// Job0 is public and is the default job for DesignTimeFinishedJobViewModel and for
        /// SelectedJob. Static fields are initialized in textual order, so Job0 exists before any
        /// instance is built. Its root result is Success, with an Error child that holds an
        /// Undefined grandchild.
        /// </summary>
        public static JobData Job0 = new JobData
        {
            Issuer = "SomePc",
            CreationDate = DateTime.Now,
            DisplayName = "DesignTimeTestSuite0",
            Result = new ResultData
            {
                OverallResult = OverallResult.Success,
                ResultUri = @"reportserver001.example\transfe\report.rxzlog",
                ShortMessage = "Test run finished sucessfully",
                DetailedMessage = "Test suite expects runtime 5.3.1.22726 but no runtime is installed.",
                Date = DateTimeOffset.MinValue,
                Results = new List<ResultData>
                {
                    new ResultData
                    {
                        OverallResult = OverallResult.Error,
                        ShortMessage = "Oh there was some error",
                        Results = new List<ResultData>
                        {
                            new ResultData
                            {
                                OverallResult = OverallResult.Undefined,
                                ShortMessage = "Oooh another level of results"
                            }
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Job1 has no Issuer or CreationDate. It keeps the same three-level tree as Job0, but with
        /// an Undefined root.
        /// </summary>
        private static JobData Job1 = new JobData
        {
            DisplayName = "DesignTimeTestSuite1",
            Result = new ResultData
            {
                OverallResult = OverallResult.Undefined,
                ResultUri = @"reportserver001.example\transfe\report.rxzlog",
                ShortMessage = "Test run finished sucessfully",
                DetailedMessage = "Test run finshed in 100h on friday 01.05.2055",
                Date = DateTimeOffset.Now,
                Results = new List<ResultData>
                {
                    new ResultData
                    {
                        OverallResult = OverallResult.Error,
                        ShortMessage = "Oh there was some error",
                        Results = new List<ResultData>
                        {
                            new ResultData
                            {
                                OverallResult = OverallResult.Undefined,
                                ShortMessage = "Oooh another level of results"
                            }
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Job2 matches Job1 apart from its DisplayName and its result Date.
        /// </summary>
        private static JobData Job2 = new JobData
        {
            DisplayName = "DesignTimeTestSuite2",
            Result = new ResultData
            {
                OverallResult = OverallResult.Undefined,
                ResultUri = @"reportserver001.example\transfe\report.rxzlog",
                ShortMessage = "Test run finished sucessfully",
                DetailedMessage = "Test run finshed in 100h on friday 01.05.2055",

                Date = DateTimeOffset.FromFileTime(500050),
                Results = new List<ResultData>
                {
                    new ResultData
                    {
                        OverallResult = OverallResult.Error,
                        ShortMessage = "Oh there was some error",
                        Results = new List<ResultData>
                        {
                            new ResultData
                            {
                                OverallResult = OverallResult.Undefined,
                                ShortMessage = "Oooh another level of results"
                            }
                        }
                    }
                }
            }
        };

        public DesignTimeResultsViewModel()
        {
            // Copies the three jobs from FinishedJobs into a new list. FilteredJobs therefore
            // starts with three items, and these elements are separate from the ones any later
            // FinishedJobs read returns.
            FilteredJobs = new List<DesignTimeFinishedJobViewModel>(FinishedJobs);
            // The outcome filter starts with Undefined as its one member.
            OutcomeFilter = new HashSet<OverallResult> { OverallResult.Undefined };
        }


        public HashSet<OverallResult> OutcomeFilter { get; set; }


        public ICollection<DesignTimeFinishedJobViewModel> FilteredJobs { get; set; }

        public ICollection<DesignTimeFinishedJobViewModel> FinishedJobs
        {
            get { 
                    // A new list and new job view models are built on each read, in the order
                    // Job0, Job1, Job2.
                    return new List<DesignTimeFinishedJobViewModel> { 
                        new DesignTimeFinishedJobViewModel(Job0) {IsNew =true},
                        new DesignTimeFinishedJobViewModel(Job1) {IsNew =false},
                        new DesignTimeFinishedJobViewModel(Job2) {IsNew =true},  
                    }; 
                }
        }

        #region IResultsViewModel

        public System.Windows.Input.ICommand CommandOpenReport
        {
            get { throw new System.NotImplementedException(); }
        }

        public System.Windows.Input.ICommand CommandDownloadReport
        {
            get { throw new System.NotImplementedException(); }
        }

        public IFilteredJobsViewModel Jobs
        {
            // Returning this makes the object its own IFilteredJobsViewModel, so the members in
            // the second region answer for Jobs.
            get { return this; }
        }

        public AgentResultStatus ResultStatus
        {
            get { return AgentResultStatus.NoResults; }
        }

        IFinishedJobViewModel IResultsViewModel.SelectedJob
        {
            // Each read builds a new view model around Job0, so two reads never give the same
            // instance.
            get { return new DesignTimeFinishedJobViewModel(Job0); }
            set { throw new System.NotImplementedException(); }
        }

        public string Title
        {
            get { return @"Result"; }
        }

        public ICollection<string> DisplayTimeRanges
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IFilteredJobsViewModel

        ICollection<IFinishedJobViewModel> IFilteredJobsViewModel.FilteredJobs
        {
            // Through the interface, FilteredJobs is a new two-item list of Job0 and Job1 on each
            // read, unlike the three-item public FilteredJobs property.
            get { return new List<IFinishedJobViewModel>
                            {
                                new DesignTimeFinishedJobViewModel(Job0),
                                new DesignTimeFinishedJobViewModel(Job1)
                            }; 
                }
        }

        public int SelectedTimeRangeIndex
        {
            get
            {
                // Always reports the first time range as selected.
                return 0;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public System.Windows.Input.ICommand CommandDeleteJob
        {
            get { throw new NotImplementedException(); }
        }

        public string ErrorText
        {
            get
            {
                return null;
            }
        }

        public int NewCount
        {
            // A fixed count of 12, whatever the IsNew values of the jobs.
            get { return 12; }
        }

        public IssuerFilter IssuerFilter
        {
            get; set;
        }

        /// <summary>
        /// Does nothing, so job state is unchanged after the call.
        /// </summary>
        public void MarkAllAsSeen()
        {

        }

        #endregion
    }
}
