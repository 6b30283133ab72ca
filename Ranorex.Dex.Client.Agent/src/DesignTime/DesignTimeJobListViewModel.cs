/*
 * Supplies two fixed queued jobs as sample data in the shape the job list binds to, with no
 * service behind them.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.Agent.Logic.ViewModels;

namespace Ranorex.Dex.Client.Agent.DesignTime
{
	internal class DesignTimeJobListViewModel
	{
		public DesignTimeJobListViewModel()
		{
			QueuedJobs = new List<IJobViewModel>()
			{
				new FakeJob("MyTestSuite1", "testpc015.example", 15),
				new FakeJob("MyTestSuite1", "testpc016.example", 56)
			};
		}

		public List<IJobViewModel> QueuedJobs
		{
			get;
		}


		/// <summary>
		/// Builds both texts once in the constructor, so a minutes value of 15 yields "Job was
		/// assigned 15 minutes ago."; its stop command does nothing.
		/// </summary>
		class FakeJob : IJobViewModel
		{
			public FakeJob(string testSuiteName, string issuer, int minutesAgo)
			{
				DisplayText = string.Format("{0} for {1}.", testSuiteName, issuer);
				AssignedText = string.Format("Job was assigned {0} minutes ago.", minutesAgo);
			}

			public string DisplayText { get; set; }

			public string AssignedText { get; set; }

			public ICommand CommandStopJob { get; } = new DelegateCommand(() => { /*nop*/ });
		}
	}
}
