/*
 * View model for editing stored Jira settings, split into an auto-update part and a link-in-report
 * part that share one JiraSettings object. Load(Stream) deserializes the settings and builds the
 * view model with services taken from the service locator. The constructor creates the Jira API
 * from stored credentials and starts loading field metadata and statuses into both parts. Save has
 * both parts write back into the shared settings before they are serialized to indented JSON, and
 * change notifications from either part are forwarded as changes of this view model.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;

using Newtonsoft.Json;

using Ranorex.Common.Json;
using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Integrations.Jira.Resources;
using Ranorex.Integrations.Jira.Services;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Binding;

using ReflectApiServiceLocator = Ranorex.Libs.Services;
using LightInject = Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.Jira.ViewModels
{
	internal sealed class JiraSettingsViewModel : ViewModel
	{
		private readonly JiraSettings settings;
		private IJiraApi api;
		private JiraSettingsAutoUpdateViewModel autoUpdateVm;
		private JiraSettingsLinkInReportViewModel linkInReportVm;

		public JiraSettingsAutoUpdateViewModel AutoUpdateVm
		{
			get { return this.autoUpdateVm; }
			set { this.SetProperty(ref this.autoUpdateVm, value); }
		}

		public JiraSettingsLinkInReportViewModel LinkInReportVm
		{
			get { return this.linkInReportVm; }
			set { this.SetProperty(ref this.linkInReportVm, value); }
		}

		public NavigationHandler Navigation { get; set; }

		public ICommand StartManualEdit
		{
			get
			{
				// Returns null until a NavigationHandler is assigned.
				if (this.Navigation == null)
				{
					return null;
				}

				return this.Navigation.StartManualEdit;
			}
		}

		public static JiraSettingsViewModel Load(Stream source)
		{
			// Disposing the reader also closes the source stream.
			using (var sr = new StreamReader(source))
			{
				var settings = JiraSettings.FromDto(
					JsonConvert.DeserializeObject<JiraSettingsDto>(
						sr.ReadToEnd(),
						new DictCustomCreationConverter()));

				return new JiraSettingsViewModel(
					settings,
					LightInject.ServiceFactoryExtensions.GetInstance<ICredentialsService>(ReflectApiServiceLocator.Locator),
					LightInject.ServiceFactoryExtensions.GetInstance<IJiraApiFactory>(ReflectApiServiceLocator.Locator));
			}
		}

		private JiraSettingsViewModel(
			JiraSettings settings,
			ICredentialsService credentialsService,
			IJiraApiFactory apiFac)
		{
			this.settings = settings;

			// This must run before the load below: without stored credentials api stays null, and
			// Load returns without filling either part.
			InitializeApi(credentialsService, apiFac);
			this.AutoUpdateVm = new JiraSettingsAutoUpdateViewModel(
				this.settings,
				LightInject.ServiceFactoryExtensions.GetInstance<IFileDialogService>(ReflectApiServiceLocator.Locator));
			this.LinkInReportVm = new JiraSettingsLinkInReportViewModel(this.settings);

			this.Load();
		}

		public async Task Load()
		{
			if (this.api == null)
			{
				return;
			}

			if (this.AutoUpdateVm != null)
			{
				// Handlers are removed before reloading and added back only after both parts are
				// filled. A repeated Load therefore never subscribes twice, and the loading itself
				// is not reported as a user change.
				this.AutoUpdateVm.PropertyChanged -= this.HandleSubVmPropertyChanged;
			}

			if (this.LinkInReportVm != null)
			{
				this.LinkInReportVm.PropertyChanged -= this.HandleSubVmPropertyChanged;
			}

			var metadata = await this.api.GetMetadataAsync(this.settings.ProjectKey);
			var autoUpdateTemplate = this.settings.GetTemplate(this.settings.UpdateIssueSettings.CreationTemplate);
			// The auto-update part gets the fields of the issue type named by its creation
			// template, plus the project's statuses for that type. The link part gets the fields
			// of the create-link issue type.
			var autoUpdateFields = metadata.GetFields(autoUpdateTemplate.IssueType.Value);
			var statuses = await this.api.GetStatusesAsync(this.settings.ProjectKey, autoUpdateTemplate.IssueType.Value);
			this.AutoUpdateVm.Load(autoUpdateFields, statuses);

			var reportLinkFields = metadata.GetFields(this.settings.CreateLinkSettings.IssueType);
			this.LinkInReportVm.Load(reportLinkFields);

			this.AutoUpdateVm.PropertyChanged += this.HandleSubVmPropertyChanged;
			this.LinkInReportVm.PropertyChanged += this.HandleSubVmPropertyChanged;
		}

		public void Save(Stream target)
		{
			// Both parts copy their edits into the shared settings first; serializing before this
			// would write the old values.
			this.LinkInReportVm.SaveSettings();
			this.AutoUpdateVm.SaveSettings();

			// Disposing the writer flushes the JSON and closes the target stream.
			using (var sw = new StreamWriter(target))
			{
				var serializer = new JsonSerializer
				{
					Formatting = Formatting.Indented
				};
				serializer.Serialize(sw, this.settings.ToDto());
			}
		}

		private void HandleSubVmPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// if any subvm changes (which are created by a load operation) all our parameters are updated -> we have unsaved changes
			this.OnPropertyChanged($"Propagate sub vm {sender.ToString()} change.");
		}

		private void InitializeApi(ICredentialsService credentialsService, IJiraApiFactory apiFac)
		{
			var opt = credentialsService.GetStoredCredentials(this.settings.ServerUrl.ToString());
			// Without stored credentials for the server URL an error message is shown and the API
			// stays unset.
			if (!opt.HasValue)
			{
				this.ShowMessage(Message.Error(JiraIntegrationResources.JiraSettingsViewModelErrorGettingCreds));
				return;
			}

			this.api = apiFac.CreateApi(this.settings.ServerUrl, opt.Value);
		}

		internal class NavigationHandler
		{
			internal ICommand StartManualEdit { get; set; }
		}
	}
}
