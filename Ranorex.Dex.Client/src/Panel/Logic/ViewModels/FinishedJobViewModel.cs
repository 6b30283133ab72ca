/*
 * Holds one finished job's data for display, together with an IsNew flag and error text that both
 * raise change notifications; the job itself is fixed at construction.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Infrastructure;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels {
	class FinishedJobViewModel : ViewModel, IFinishedJobViewModel {
		public JobData Job { get { return job; } }

		public bool IsNew {
			get { return isNew; }
			set { SetProperty(ref isNew, value); }
		}

		/// <summary>
		/// The null-conditional chain yields false, rather than throwing, when the job, its result
		/// or its ResultUri is null.
		/// </summary>
		public bool IsReportAvailable { get { return Job?.Result?.ResultUri != null; } }
		public String ErrorText { get { return errorText; } set { SetProperty(ref errorText, value); } }

		public FinishedJobViewModel(JobData jobData) {
			job = jobData.CheckNotNull(nameof(jobData));
		}

		readonly JobData job;

		bool isNew;

		string errorText;

	}
}
