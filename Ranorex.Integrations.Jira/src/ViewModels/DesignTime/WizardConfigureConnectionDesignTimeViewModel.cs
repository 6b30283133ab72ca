/*
 * A connection view model whose parameterless constructor fills ConnectionVm with a default
 * ConnectionLoginViewModel, so bindings get an object without any services.
 */
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Integrations.Jira.Services;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Mvvm;

namespace Ranorex.Integrations.Jira.ViewModels.DesignTime
{
	internal sealed class WizardConfigureConnectionDesignTimeViewModel : ConfigureJiraConnectionViewModel
	{
		public WizardConfigureConnectionDesignTimeViewModel()
		{
			this.ConnectionVm = new ConnectionLoginViewModel();
		}
	}
}
