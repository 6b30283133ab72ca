/*
 * Builds the Azure DevOps sign-in wizard and checks its result when it finishes. The constructor
 * reads the saved organization property. If stored credentials exist under it, a switch-account
 * page goes in front of the connection page and the local-test-directory page. On finish, the
 * required fields are checked and the connection is tested synchronously. Only on success are the
 * organization and credentials stored and WizardFinished raised.
 */
using System;
using System.Windows;
using System.Threading.Tasks;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Integrations.ADO.DataStore;
using Ranorex.Mvvm;
using Ranorex.Mvvm.ViewModels.Navigation;
using RIntegrationsADO = global::Ranorex.Integrations.ADO;
using Ranorex.Contracts.Integrations;
using Stud = Ranorex.Contracts.Integrations.Studio;

namespace Ranorex.Integrations.ADO.ViewModels
{
    internal class WizardViewModel : ViewModel
    {
        private NextWizardViewModel? wizardVm;

        public event EventHandler? WizardFinished;

        public bool FinishedSuccessfully { get; set; }

        public NextWizardViewModel? Wizard
        {
            get => wizardVm;
            set => SetProperty(ref wizardVm, value);
        }

        internal WizardViewModel(
            IDataStore<AdoSettingsDto> dataStore,
            ICredentialsService credentialsService,
            IAdoApi adoApi,
            Stud.IPropertyService propertyService)
        {
            string savedAdo = propertyService.Get(AdoDataStore.AdoPropertyName, string.Empty);

            var configureAdoConnectionVm =
                ConfigureAdoConnectionViewModel.GetViewModelForSignInDialog(adoApi, credentialsService, dataStore, propertyService);

            // The directory page starts at the data store's folder: the store file path with "\"
            // plus the data file name removed. The cast throws if dataStore is not an
            // AdoDataStore.
            var localTestDirectoryVm = ConfigureLocalTestDirectoryViewModel.GetViewModel(
                ((AdoDataStore)dataStore).GetStoreFilePath().Replace($"\\{AdoDataStore.DataFileName}", string.Empty));

            if (!string.IsNullOrEmpty(savedAdo))
            {
                var stored = credentialsService.GetStoredCredentials(savedAdo);
                if (stored.HasValue)
                {
                    // The page shows the stored credential as "target/username".
                    var switchAccountVm = SwitchAccountViewModel.GetViewModel($"{stored.Value.Target}/{stored.Value.Username}");
                    EventHandler? handler = null;
                    // The handler unsubscribes itself before advancing the wizard. It then
                    // resubscribes through BeginInvoke, after the current dispatcher work. A
                    // RequestNext raised while Continue runs therefore does not re-enter, but
                    // later requests still advance the wizard.
                    handler = (s, e) =>
                    {
                        switchAccountVm.RequestNext -= handler;
                        if (Wizard!.CommandContinue.CanExecute(null))
                        {
                            Wizard!.CommandContinue.Execute(null);
                        }
                        Application.Current.Dispatcher.BeginInvoke((Action)(() => switchAccountVm.RequestNext += handler));
                    };
                    switchAccountVm.RequestNext += handler;
                    Wizard = new NextWizardViewModel(switchAccountVm, configureAdoConnectionVm, localTestDirectoryVm);
                }
                else
                {
                    // An organization with no stored credentials gets the same two pages as no
                    // saved organization at all.
                    Wizard = new NextWizardViewModel(configureAdoConnectionVm, localTestDirectoryVm);
                }
            }
            else
            {
                Wizard = new NextWizardViewModel(configureAdoConnectionVm, localTestDirectoryVm);
            }

            Wizard.Finished += (s, e) =>
            {
                // If any of organization, project or PAT is missing, a warning is shown and the
                // finish is marked unsuccessful. WizardFinished is not raised in that case.
                if (string.IsNullOrWhiteSpace(configureAdoConnectionVm.Organization)
                     || string.IsNullOrWhiteSpace(configureAdoConnectionVm.Project)
                     || string.IsNullOrWhiteSpace(configureAdoConnectionVm.Pat))
                {
                    // The resource text holds literal "\n" sequences, which are turned into real
                    // line breaks here.
                    MessageBox.Show(RIntegrationsADO.Resources.ADOIntegrationResources.MissingRequiredFieldInfo.Replace("\\n", "\n"),
                        RIntegrationsADO.Resources.ADOIntegrationResources.MissingRequiredFields, MessageBoxButton.OK, MessageBoxImage.Warning);
                    FinishedSuccessfully = false;
                    return;
                }

                // Runs the test on the thread pool and blocks until it completes, so ConnectionOk
                // is set before it is read below.
                Task.Run(async () => await configureAdoConnectionVm.TestConnectionAsync()).ConfigureAwait(false).GetAwaiter().GetResult();

                // Both null and false count as failure.
                if (configureAdoConnectionVm.ConnectionOk != true)
                {
                    FinishedSuccessfully = false;
                    return;
                }

                propertyService.Set(AdoDataStore.AdoPropertyName, configureAdoConnectionVm.Organization);
                // Every "Bearer " is stripped from the PAT before storing, so "Bearer abc" is
                // stored as "abc".
                credentialsService.StoreCredentials(new Credentials(configureAdoConnectionVm.Project, configureAdoConnectionVm.Pat?.Replace("Bearer ", ""), configureAdoConnectionVm.Organization), true);

                FinishedSuccessfully = true;
                WizardFinished?.Invoke(this, EventArgs.Empty);
            };
        }
    }
}
