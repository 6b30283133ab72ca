/*
 * Opens the Jira setup wizard and the Jira sign-in dialog as modal windows over a given owner, and
 * reports the assembly, module name and settings file path of the Jira test module. Each call
 * resolves its services from the Locator container afresh, so no state is kept between calls.
 * StartWizard returns whether the wizard's view model reports a successful finish, and turns an
 * ArgumentException during setup into an error message and a false result.
 */
using System;
using System.Reflection;
using System.Windows;
using ICSharpCode.Core;
using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.Jira.DataStore;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Integrations.Jira.ViewModels;
using Ranorex.Integrations.Jira.Views;
using Ranorex.Libs.LightInject;
using static Ranorex.Libs.Services;

namespace Ranorex.Integrations.Jira
{
    internal class JiraCommand : IJiraCommand
    {
        public bool StartWizard(Window owner)
        {
            try
            {
                // The wizard resolves the data store registered under a named key, while
                // StartLogInView and GetStoreFilePath resolve the unnamed registration.
                var dataStore = Locator.GetInstance<IDataStore<JiraSettingsDto>>("KeepVariablesJiraDataStore");
                var credentialsService = Locator.GetInstance<ICredentialsService>();
                var jiraApiFactory = Locator.GetInstance<IJiraApiFactory>();
                var jiraTestConnectionApi = Locator.GetInstance<IJiraTestConnectionApi>();
                var studioPropertyService = Locator.GetInstance<IPropertyService>();

                var viewModel = new WizardViewModel(dataStore, credentialsService, jiraApiFactory, jiraTestConnectionApi, studioPropertyService);
                var view = new WizardView(viewModel, owner);
                // ShowDialog blocks until the wizard closes, so FinishedSuccessfully is read only
                // once the user is done.
                view.ShowDialog();
                return viewModel.FinishedSuccessfully;
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException is caught here, and any other exception reaches the
                // caller; the title is a resource string expanded by StringParser.
                MessageService.ShowError(ex.Message, StringParser.Parse("${res:FileUtilityService.ErrorWhileLoading}"));
                return false;
            }
        }

        public void StartLogInView(Window owner)
        {
            var dataStore = Locator.GetInstance<IDataStore<JiraSettingsDto>>();
            // Settings are loaded once, before the dialog opens, and the dialog's outcome is not
            // returned to the caller.
            var settings = JiraSettings.FromDto(dataStore.Load());

            var credentialsService = Locator.GetInstance<ICredentialsService>();
            var jiraTestConnectionApi = Locator.GetInstance<IJiraTestConnectionApi>();
            var studioPropertyService = Locator.GetInstance<IPropertyService>();
            var viewModel = ConfigureJiraConnectionViewModel.GetViewModelForSignInDialog(credentialsService, settings, jiraTestConnectionApi, studioPropertyService);
            var view = new ConfigureJiraConnectionView(viewModel, owner);
            view.ShowDialog();
        }

        public Assembly GetJiraModuleAssembly()
        {
            // The module's assembly and its name are both taken from SetupJiraIntegration.
            return typeof(SetupJiraIntegration).Assembly;
        }

        public string GetJiraModuleName()
        {
            return nameof(SetupJiraIntegration);
        }

        public AbsoluteFilePath GetStoreFilePath()
        {
            // The cast requires the registered store to be a JiraDataStore; any other
            // implementation throws InvalidCastException.
            var dataStore = (JiraDataStore)Locator.GetInstance<IDataStore<JiraSettingsDto>>();
            return dataStore.StoreFilePath;
        }
    }
}
