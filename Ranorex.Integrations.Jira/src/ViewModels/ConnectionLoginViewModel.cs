using System;
using System.Net;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Core.Utils.Credentials.Resources;
using Ranorex.Integrations.Jira.Resources;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Integrations.Services.Connection.ViewModels;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Mvvm.Converters;

namespace Ranorex.Integrations.Jira.ViewModels
{
    /// <summary>
    /// View-model of the first page of the configure Jira connection dialog.
    /// </summary>
    internal sealed class ConnectionLoginViewModel : ViewModel, IConnectionStateViewModel
    {
        private readonly JiraSettings jiraSettings;
        private readonly JiraWizardStepsSettings jiraWizardStepsSettings;
        private bool isServerUrlReadOnly;
        private readonly ICredentialsService credentialsService;
        private readonly IJiraTestConnectionApi testConnectionApi;
        private readonly IPropertyService propertyService;

        /// <summary>
        /// Connection state changed event that is used to notify the console window about changes
        /// to the Jira connection settings.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// The current connection state.
        /// </summary>
        public ConnectionState ConnectionState { get; } = ConnectionState.Disconnected;

        /// <summary>
        /// Determines whether the Jira server URL is editable by the user or not.
        /// </summary>
        public bool IsServerUrlReadOnly
        {
            get { return isServerUrlReadOnly; }
            set { SetProperty(ref isServerUrlReadOnly, value, () => IsServerUrlReadOnly); }
        }

        /// <summary>
        /// A URL to the Jira server to synchronize with.
        /// </summary>
        public Uri ServerUrl
        {
            get { return jiraSettings.ServerUrl; }
            set
            {
                // Both settings objects are kept pointing at the same address so that later wizard
                // pages build their API against it.
                jiraSettings.ServerUrl = jiraWizardStepsSettings.ServerUrl = value;
                OnPropertyChanged(() => ServerUrl);
            }
        }

        /// <summary>
        /// A username to log in to jira.
        /// </summary>
        public string UserName
        {
            get { return jiraWizardStepsSettings.UserName; }
            set
            {
                jiraWizardStepsSettings.UserName = value;
                OnPropertyChanged(() => UserName);
            }
        }

        /// <summary>
        /// A password to log in to jira server.
        /// </summary>
        public SecureString Password
        {
            get { return jiraWizardStepsSettings.Password; }
            set
            {
                jiraWizardStepsSettings.Password = value;
                OnPropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Command to save Jira data from UI to the model. This is used by the console window to
        /// keep Jira configuration in sync while the connection dialog is open (without requiring
        /// the connection to be already established first).
        /// </summary>
        public ICommand CommandSave { get; private set;  }

        /// <summary>
        /// Parameterless constructor that is only used by the auto-updater to generate dependency
        /// metadata.
        /// </summary>
        public ConnectionLoginViewModel()
        {
        }

        public ConnectionLoginViewModel(ICredentialsService credentialsService, JiraSettings jiraSettings,
            JiraWizardStepsSettings jiraConnectionSettings, IJiraTestConnectionApi testConnectionApi,
            IPropertyService propertyService)
        {
            // Save can run only while there are no validation errors, and the command is
            // re-evaluated whenever this view-model changes.
            CommandSave = new DelegateCommand(async () => await Save(), () => !HasValidationErrors)
                .InvalidateWhen(this)
                .Changes();

            this.credentialsService = credentialsService;
            this.propertyService = propertyService;
            this.jiraSettings = jiraSettings;
            jiraWizardStepsSettings = jiraConnectionSettings;
            this.testConnectionApi = testConnectionApi;
            AddValidations();
        }

        /// <summary>
        /// Saves Jira connection data from UI to the model in a background task.
        /// </summary>
        public async Task Save()
        {
            var url = ServerUrl.ToString().EnsureEndsWith('/');
            jiraSettings.ServerUrl = jiraWizardStepsSettings.ServerUrl = new Uri(url);

            var credentials = new Credentials
            {
                Target = url,
                Username = UserName,
                Password = Password
            }.ToOpt();

            var connectionState = await LogIn(credentials);

            // Credentials and the URL property are persisted only after a successful connection
            // test, so failed attempts leave the stored data unchanged.
            if (connectionState == ConnectionState.Connected)
            {
                credentialsService.StoreCredentials(credentials.Value,true);
                propertyService.Set(ConfigureJiraConnectionViewModel.JiraUrlPropertyName, url);
            }

        }

        /// <summary>
        /// Attempts to log in to the Jira server asynchronously.
        /// </summary>
        public async Task TryAutoLogin()
        {
            // The lookup uses the URL as currently held, which after Save ends with "/", the same
            // target the credentials were stored under.
            var credentials = credentialsService.GetStoredCredentials(ServerUrl.ToString());
            await LogIn(credentials);
        }

        //---- Validators
        private static string ValidateUrl(Uri url) =>
            (url == null || !Uri.IsWellFormedUriString(url.OriginalString, UriKind.Absolute))
                ? JiraIntegrationResources.ConfigurationDialogValidationUri
                : string.Empty;

        private static string ValidateUserName(string userName) =>
            userName.IsNullOrWhiteSpace()
                ? ExceptionLocalization.UserNameIsNullOrEmpty
                : string.Empty;

        private static string ValidatePassword(SecureString password) =>
            (password == null || password.Length == 0)
                ? ExceptionLocalization.PasswordIsNullOrEmpty
                : string.Empty;

        private void AddValidations()
        {
            AddValidation(nameof(ServerUrl), () => ValidateUrl(ServerUrl));
            AddValidation(nameof(UserName), () => ValidateUserName(UserName));
            AddValidation(nameof(Password), () => ValidatePassword(Password));
        }
        //---- 

        private async Task<ConnectionState> LogIn(Opt<Credentials> credentials)
        {
            // With no stored credentials, no state events are raised and the state is reported as
            // disconnected.
            if (!credentials.HasValue)
                return ConnectionState.Disconnected;

            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState.Connecting,null,null));

            var testResult = await testConnectionApi.TestConnection(new Uri(credentials.Value.Target), credentials.Value.Username, credentials.Value.Password);

            // A fixed one-second pause comes before the result is reported, regardless of how fast
            // the test returned.
            await Task.Delay(1000);

            if (testResult.Result != JiraTestConnectionResult.ResultType.Success)
            {
                var connectionStateChangedEventArgs = new ConnectionStateChangedEventArgs(ConnectionState.Error, GetErrorMessage(testResult), null);
                ConnectionStateChanged?.Invoke(this, connectionStateChangedEventArgs);

                return ConnectionState.Error;
            }

            // A warning is passed along only when the test reports one; a plain success carries a
            // null warning.
            var eventArgs = new ConnectionStateChangedEventArgs(ConnectionState.Connected, null,
                testResult.HasWarnings ? testResult.Warning : null);

            ConnectionStateChanged?.Invoke(this, eventArgs);
            return ConnectionState.Connected;
        }

        private static bool IsCloud(Uri uri)
        {
            // A plain substring check on the whole address, so any URL containing ".atlassian.net"
            // anywhere counts as cloud.
            return uri.ToString().Contains(".atlassian.net");
        }

        #region Converters

        /// <summary>
        /// Label switcher
        /// </summary>
        public static readonly FuncConvertDelegate UrlToPasswordLabelConv = (v, p) =>
            v is Uri url && IsCloud(url)
                ? JiraIntegrationResources.ConfigurationDialogFieldApiToken
                : JiraIntegrationResources.ConfigurationDialogFieldPassword;

        /// <summary>
        /// Label switcher
        /// </summary>
        public static readonly FuncConvertDelegate UrlToUsernameLabelConv = (v, p) =>
            v is Uri url && IsCloud(url)
                ? JiraIntegrationResources.ConfigurationDialogFieldEmail
                : JiraIntegrationResources.ConfigurationDialogFieldUserName;

        /// <summary>
        /// Hides a control if the server URL does not point to a Jira cloud instance.
        /// </summary>
        public static readonly FuncConvertDelegate IsCloudToVisibilityConv = (v, p) =>
            v is Uri url && IsCloud(url) ? Visibility.Visible : Visibility.Collapsed;
        #endregion

        /// <summary>
        /// Builds the error message of a failed connection test, with a hint about basic
        /// authentication when access was forbidden and a captcha hint otherwise.
        /// </summary>
        internal static string GetErrorMessage(JiraTestConnectionResult result)
        {
            // Only a 403 response gets the basic-authentication hint; every other failure,
            // including network errors, gets the captcha hint. A null message becomes an empty
            // first line.
            if (result.StatusCode == HttpStatusCode.Forbidden)
                return (result.Message ?? string.Empty) + Environment.NewLine + JiraIntegrationResources.BasicAuthHint;

            return (result.Message ?? string.Empty) + Environment.NewLine + JiraIntegrationResources.CaptchaHint;
        }
    }
}
