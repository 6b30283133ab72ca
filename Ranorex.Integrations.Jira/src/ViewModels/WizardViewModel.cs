/*
 * Runs the Jira setup wizard over four steps: connection, project, link in report and auto update.
 * All steps edit one JiraSettings object, loaded from the data store or created as new project
 * defaults. When the wizard finishes, fields that the link and auto-update steps marked as
 * outdated are removed from the settings. The settings are then saved back to the store and
 * WizardFinished is raised.
 */
using System;
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Mvvm;
using Ranorex.Mvvm.ViewModels.Navigation;

namespace Ranorex.Integrations.Jira.ViewModels
{
internal sealed class WizardViewModel : ViewModel
{
	#region Fields

	private NextWizardViewModel wizardVM;
	#endregion

	#region Constructor & Destructor

	public WizardViewModel(
		IDataStore<JiraSettingsDto> dataStore,
		ICredentialsService credentialsService,
		IJiraApiFactory apiFac,
		IJiraTestConnectionApi testApi,
		IPropertyService propertyService)
	{
		var dto = dataStore.Load();
		// A null DTO means nothing was stored yet, so default project settings are used.
		var settings = dto != null ? JiraSettings.FromDto(dto) : JiraSettings.CreateNewProjectDefaultSettings();
		// One wizard step settings object, seeded with the server URL, is passed to every step so
		// that they share it.
		var dummy = new JiraWizardStepsSettings { ServerUrl = settings.ServerUrl };

		// creation steps
		var configureJiraConnectionVm = ConfigureJiraConnectionViewModel.GetViewModelForWizard(
			credentialsService, settings, dummy, testApi, propertyService);
		var configureJiraTaskLinkInReportVm = new ConfigureJiraTaskLinkInReportViewModel(apiFac, settings, dummy);
		var configureJiraTaskAutoUpdateVm = new ConfigureJiraTaskAutoUpdateViewModel(apiFac, settings, dummy);
		var configureJiraProjectVm = new ConfigureJiraProjectViewModel(apiFac, settings, dummy);

		// The argument order sets the order of the steps.
		this.Wizard = new NextWizardViewModel(configureJiraConnectionVm, configureJiraProjectVm, configureJiraTaskLinkInReportVm, configureJiraTaskAutoUpdateVm);

		this.Wizard.Finished += (s, e) =>
		{
			// remove removed fields from link in report
			RemoveOutdatedFieldsFromLink(configureJiraTaskLinkInReportVm.OutdatedFieldNames);

			// remove removed fields from auto update
			RemoveOutDatedFieldsFromFields(configureJiraTaskAutoUpdateVm.OutdatedFieldNames);

			// Saving after the pruning above keeps the removed fields out of the stored settings.
			dataStore.Save(settings.ToDto());

			// Handlers of WizardFinished run while FinishedSuccessfully is still false.
			this.WizardFinished?.Invoke(this, new EventArgs());
			this.FinishedSuccessfully = true;
		};

		void RemoveOutdatedFieldsFromLink(IEnumerable<CIName> fields)
		{
			foreach (var f in fields)
			{
				// The key is checked first, so names missing from the URL settings are skipped.
				if (settings.CreateLinkSettings.UrlSettings.ContainsKey(f.Value))
				{
					settings.CreateLinkSettings.UrlSettings.Remove(f.Value);
				}
			}
		}

		void RemoveOutDatedFieldsFromFields(IEnumerable<CIName> fields)
		{
			// Outdated fields are removed only from the template named as the auto-update creation
			// template.
			var autoUpdateTemplate = settings.GetTemplate(settings.UpdateIssueSettings.CreationTemplate);

			foreach (var f in fields)
			{
				if (autoUpdateTemplate.BodyFields.ContainsKey(f.Value))
				{
					autoUpdateTemplate.RemoveField(new Name(f.Value));
				}
			}
		}
	}
	#endregion

	#region Events

	public event EventHandler WizardFinished;

	#endregion

	#region Properties & Indexers

	public bool FinishedSuccessfully { get; set; }

	public NextWizardViewModel Wizard
	{
		get { return this.wizardVM; }
		set { this.SetProperty(ref this.wizardVM, value); }
	}
	#endregion
}
}
