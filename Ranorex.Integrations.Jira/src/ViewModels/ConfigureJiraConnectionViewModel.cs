/*
 * Runs the page that connects to a Jira server. It is used both as a wizard step and as a sign-in
 * dialog. A private constructor builds one login view model and listens to its connection state
 * changes. Two static factories set up the page for each use. The wizard factory adds a validation
 * that fails while disconnected, fills a missing server URL from a stored property, and starts an
 * automatic login when credentials are stored for that URL. Each state change swaps ConnectionVm
 * for a view model that matches the new state, then raises a change notification for Connected.
 */
namespace Ranorex.Integrations.Jira.ViewModels
{
  using System;
  using Ranorex.Mvvm.ViewModels.Navigation;
  using Resources;
  using Contracts.Credential;
  using Ranorex.Integrations.Services.Connection.ViewModels;
  using Settings;
  using Contracts.Integrations.Jira;
  using Common.Types;
  using Contracts.Integrations.Studio;

  /// <summary>
  /// Contains all relevant information and actions to be operated on
  /// the view defined as subject of expertise: connecting RANOREX with a jira server.
  /// </summary>
  internal class ConfigureJiraConnectionViewModel : NextWizardPageViewModel
  {
    /// <summary>
    /// The single login view model for this page's lifetime; the Disconnected state returns to this
    /// instance instead of building a new one.
    /// </summary>
    private readonly ConnectionLoginViewModel loginVm;

    private IConnectionStateViewModel connectionVm;

    public override Opt<Name> ContinueActionName
    {
      get { return Opt.From(new Name(JiraIntegrationResources.WizardButtonContinue)); }
    }

    public IConnectionStateViewModel ConnectionVm
    {
      get { return connectionVm; }
      set { SetProperty(ref connectionVm, value); }
    }

    /// <summary>
    /// Requires ConnectionVm to be set: the parameterless constructor leaves it null, while the
    /// private constructor sets it to the login view model.
    /// </summary>
    public bool Connected
    {
      get { return ConnectionVm.ConnectionState == ConnectionState.Connected; }
    }

    /// <summary>
    /// Property-service key read for a server URL when the Jira settings have none yet.
    /// </summary>
    public static readonly string JiraUrlPropertyName = "JiraUrlHistory";

    public override Name Title { get; } = new Name(JiraIntegrationResources.WizardTitleConfigureConnection);

    /// <summary>
    /// Leaves loginVm and ConnectionVm unset.
    /// </summary>
    public ConfigureJiraConnectionViewModel()
    {
    }

    private ConfigureJiraConnectionViewModel(
        ICredentialsService credentialsService,
        JiraSettings jiraSettings,
        JiraWizardStepsSettings jiraWizardStepsSettings,
        IJiraTestConnectionApi testApi,
        IPropertyService propertyService)
    {
      loginVm = new ConnectionLoginViewModel(
          credentialsService,
          jiraSettings,
          jiraWizardStepsSettings,
          testApi,
          propertyService);
      // Subscribing here routes every state reported by the login view model through
      // HandleConnectionStateChanged.
      loginVm.ConnectionStateChanged += HandleConnectionStateChanged;
      ConnectionVm = loginVm;
    }

    /// <summary>
    /// Gets a new instance of ConfigureJiraConnectionViewModel.
    /// </summary>
    public static ConfigureJiraConnectionViewModel GetViewModelForWizard(
        ICredentialsService credentialsService,
        JiraSettings jiraSettings,
        JiraWizardStepsSettings jiraWizardStepsSettings,
        IJiraTestConnectionApi testApi,
        IPropertyService propertyService)
    {
      var vm = new ConfigureJiraConnectionViewModel(
          credentialsService,
          jiraSettings,
          jiraWizardStepsSettings,
          testApi,
          propertyService);

      // An empty string means valid, so the page passes validation only while ConnectionVm reports
      // Connected.
      vm.AddValidation(
          nameof(vm.Connected),
          () => vm.Connected ? string.Empty : JiraIntegrationResources.ConnectionDialogValidationDisconnected);

      // If the stored property is null or empty, the view model is returned without a credential
      // lookup or auto-login, so the user starts at the login form.
      if (jiraSettings.ServerUrl == null)
      {
        string url = propertyService.Get(JiraUrlPropertyName, (string)null);
        if (string.IsNullOrEmpty(url))
          return vm;

        // Both settings objects receive the same Uri, so the wizard steps and the saved settings
        // agree on the server.
        jiraSettings.ServerUrl = jiraWizardStepsSettings.ServerUrl = new Uri(url);
      }

      // Credentials are looked up by the server URL string, so a different URL finds no stored
      // entry.
      var storedCredentials = credentialsService.GetStoredCredentials(jiraSettings.ServerUrl.ToString());
      if (storedCredentials.HasValue)
      {
        jiraWizardStepsSettings.UserName = storedCredentials.Value.Username;
        jiraWizardStepsSettings.Password = storedCredentials.Value.Password;
        // The pending view is shown before TryAutoLogin starts, so the login form is not visible
        // while the stored credentials are tried.
        vm.ConnectionVm = new ConnectionPendingViewModel(new Name(JiraIntegrationResources.JiraName));
        vm.loginVm.TryAutoLogin();
      }

      return vm;
    }

    /// <summary>
    /// The sign-in variant uses fresh wizard step settings, locks the server URL, and adds no
    /// validation and no auto-login.
    /// </summary>
    public static ConfigureJiraConnectionViewModel GetViewModelForSignInDialog(
        ICredentialsService credentialsService,
        JiraSettings jiraSettings,
        IJiraTestConnectionApi testApi,
        IPropertyService propertyService)
    {
      // The nested initializer sets a property on the existing loginVm object rather than
      // assigning the readonly field, which is why it compiles.
      return new ConfigureJiraConnectionViewModel(
              credentialsService,
              jiraSettings,
              new JiraWizardStepsSettings(),
              testApi,
              propertyService)
          { loginVm = { IsServerUrlReadOnly = true } };
    }

    private void HandleConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
    {
      IConnectionStateViewModel newConnectionStateViewModel = null;
      switch (e.ConnectionState)
      {
        case ConnectionState.Disconnected:
          newConnectionStateViewModel = loginVm;
          break;
        case ConnectionState.Pending:
          newConnectionStateViewModel = new ConnectionPendingViewModel(new Name(JiraIntegrationResources.JiraName));
          // The pending view gets an empty handler, so any state it raises is ignored; only the
          // connected and failed views route changes back to this handler.
          newConnectionStateViewModel.ConnectionStateChanged += (d, i) => { };
          break;
        case ConnectionState.Connected:
          newConnectionStateViewModel = new ConnectionSuccessfulViewModel(loginVm.UserName)
              { WarningMessage = e.WarningMessage };
          newConnectionStateViewModel.ConnectionStateChanged += HandleConnectionStateChanged;
          break;
        case ConnectionState.Failed:
          newConnectionStateViewModel = new ConnectionFailedViewModel(e.ErrorMessage);
          newConnectionStateViewModel.ConnectionStateChanged += HandleConnectionStateChanged;
          break;
        default:
          // Any ConnectionState value not listed above is rejected instead of leaving ConnectionVm
          // null.
          throw new ArgumentOutOfRangeException(nameof(e), e, null);
      }

      ConnectionVm = newConnectionStateViewModel;
      // Connected is derived from ConnectionVm, so its change has to be raised by hand after the
      // swap.
      OnPropertyChanged(nameof(Connected));
    }
  }
}
