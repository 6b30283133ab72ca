/*
 * Wizard page model for the connection settings: organization, project and personal access token.
 * The constructor reads the organization from the property service and, if one is set, prefills
 * the token and project from the credentials stored for it. TestConnectionCommand runs
 * TestConnectionAsync, which records the outcome in ConnectionOk. Continue moves to the next page
 * only once a test has returned true, so a test must succeed before the wizard can advance.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.ADO.DataStore;
using Ranorex.Integrations.ADO.Resources;
using Ranorex.Integrations.Services;
using Ranorex.Mvvm.ViewModels.Navigation;
using ICSharpCode.Core;
using ICommand = System.Windows.Input.ICommand;

namespace Ranorex.Integrations.ADO.ViewModels;

internal class ConfigureAdoConnectionViewModel : NextWizardPageViewModel
{
    /// <summary>
    /// The command's can-execute predicate reads this flag; it stays true only while
    /// TestConnectionAsync is running.
    /// </summary>
    private bool isChecking = false;
    /// <summary>
    /// Tri-state: null means not tested yet or a test is in progress, true means the last test
    /// passed, and false means it failed or threw.
    /// </summary>
    private bool? connectionOk;
    private readonly IAdoApi adoApi;
    private readonly IPropertyService propertyService;
    private readonly ICredentialsService credentialService;

    public override Name Title { get; } = new Name(ADOIntegrationResources.ADOConnectionSettings);

    private string organization = string.Empty;

    public string Organization
    {
        get => organization;
        // Like Pat and Project, this setter raises the class's own PropertyChanged event through
        // OnPropertyChangedLocal rather than going through the base SetProperty.
        set
        {
            organization = value;
            this.OnPropertyChangedLocal(nameof(Organization));
            UpdateCanMoveNext();
        }
    }

    private string pat = string.Empty;

    public string Pat
    {
        get => pat;
        set
        {
            pat = value;
            this.OnPropertyChangedLocal(nameof(Pat));
            UpdateCanMoveNext();
        }
    }

    private string project = string.Empty;

    public string Project
    {
        get => project;
        set
        {
            project = value;
            this.OnPropertyChangedLocal(nameof(Project));
            UpdateCanMoveNext();
        }
    }


    public bool? ConnectionOk
    {
        get => connectionOk;
        private set
        {
            // Unlike the text fields, ConnectionOk is raised through the base class's SetProperty.
            base.SetProperty(ref this.connectionOk, value, nameof(ConnectionOk));
            UpdateCanMoveNext();
        }
    }

   
    public ConfigureAdoConnectionViewModel(IAdoApi adoApi, ICredentialsService credentialService,
        IDataStore<AdoSettingsDto> dataStore,IPropertyService propertyService)
    {
        // adoApi, credentialService and propertyService each pass through CheckNotNull; dataStore
        // is stored exactly as given.
        this.adoApi = adoApi.CheckNotNull(nameof(adoApi));
        this.ConnectionOk = null;
        
        this.credentialService = credentialService.CheckNotNull(nameof(credentialService));
        this.propertyService = propertyService.CheckNotNull(nameof(propertyService));
        // The test can start once the organization is non-blank and no test is running; Project
        // and Pat are not checked here.
        this.TestConnectionCommand = new RelayCommand(
            async () => await TestConnectionAsync(),
            () => !string.IsNullOrWhiteSpace(this.Organization) &&
                  !isChecking
        );

        this.DataStore = dataStore;
        // Reads the organization saved under AdoDataStore.AdoPropertyName, defaulting to empty; if
        // it is empty, Pat and Project keep their empty initial values.
        this.Organization = propertyService.Get(AdoDataStore.AdoPropertyName, string.Empty);

        // if we have stored credentials we prefill the fields
        if (!string.IsNullOrEmpty(Organization))
        {
            // Credentials are keyed by organization: the stored password holds the token and the
            // stored user name holds the project.
            var storedCreds = this.credentialService.GetStoredCredentials(Organization);
            if (storedCreds.HasValue)
            {
                this.Pat = storedCreds.Value.Password.ToUnsecureString();
                this.Project = storedCreds.Value.Username;
            }
            else
            {
                this.Pat = string.Empty;
                this.Project = string.Empty;
            }
        }
    }

    public ConfigureAdoConnectionViewModel()
    {
        
    }
    public async Task TestConnectionAsync()
    {
        isChecking = true;
        // ConnectionOk is reset before the await, so an earlier success cannot let Continue pass
        // while a new test is still in flight.
        this.ConnectionOk = null;
        try
        {
            string authToken = Pat;
            // The check is case-sensitive and looks anywhere in the string: "abc" becomes "Bearer
            // abc", while "Bearer abc" is sent unchanged.
            if (!authToken.Contains("Bearer "))
            {
                authToken = "Bearer " + authToken;
            }

            var result = await this.adoApi.TestConnectionAsync(Organization, Project, authToken);
            this.ConnectionOk = result;
        }
        catch
        {
            // Any exception counts as a failed test and shows an error; the finally block clears
            // isChecking on both the success and failure paths.
            ConnectionOk = false;
            MessageService.ShowError(ADOIntegrationResources.TestConnectionFailed, ADOIntegrationResources.ConnectionFailedTitle);
        }
        finally
        {
            isChecking = false;
        }
    }

    public override ContinueAction Continue()
    {
        // Only a stored true advances; null (never tested) and false both show the message and
        // keep the wizard on this page.
        if (this.ConnectionOk != null && this.ConnectionOk.Value)
            return base.Continue();

        // The resource text contains literal backslash-n sequences, which are turned into real
        // line breaks here.
        MessageBox.Show(ADOIntegrationResources.ConnectionTestRequiredInfo.Replace("\\n","\n"), ADOIntegrationResources.ConnectionTestRequired, MessageBoxButton.OK, MessageBoxImage.Error);
        return ContinueAction.StayOnPage;
    }

    internal static ConfigureAdoConnectionViewModel GetViewModelForSignInDialog(IAdoApi adoApi,
        ICredentialsService credentialsService,
        IDataStore<AdoSettingsDto> dataStore,IPropertyService propertyService)
    {
        return new ConfigureAdoConnectionViewModel(adoApi, credentialsService, dataStore,propertyService);
    }

    public ICommand TestConnectionCommand { get; }
    public IDataStore<AdoSettingsDto> DataStore { get; set; }
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChangedLocal(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    private void UpdateCanMoveNext()
    {
    }
}
