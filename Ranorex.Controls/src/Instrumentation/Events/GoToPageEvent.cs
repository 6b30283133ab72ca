/*
 * Pub/sub event whose payload names a target WizardPageViewModel plus the DeletCurrentPage flag,
 * which is false unless the constructor is given true.
 */
using Ranorex.Common.Prism;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;

namespace Ranorex.Controls.Instrumentation.Events
{
	internal sealed class GoToPageEvent : PubSubEvent<GoToPageEvent.GoToPageEventArgs>
	{
		internal class GoToPageEventArgs
		{
			public WizardPageViewModel Page { get; set; }
			public bool DeletCurrentPage { get; set; }

			public GoToPageEventArgs(WizardPageViewModel page, bool deleteCurrentPage = false)
			{
				Page = page;
				DeletCurrentPage = deleteCurrentPage;
			}
		}
	}
}
