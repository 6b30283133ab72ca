/*
 * Drives the TestRail login form: it holds protocol, server address, user name and password, and
 * validates each field. It checks a connection by building a synchronization from the entered
 * credentials and asking it to validate prerequisites. Construction first fills the fields from
 * the last used URL and any stored credentials, then starts an automatic login attempt without
 * awaiting it. Progress is reported through ConnectionStateChanged as Connecting, followed by
 * LoginSuccess or LoginFailed. A successful login can also store the credentials under the target
 * URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Credential;
using Ranorex.Integrations.Services.Connection.ViewModels;
using Ranorex.Integrations.TestRail.Controls.Resources;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using NLog;

namespace Ranorex.Integrations.TestRail.Controls.ViewModels.Connection
{
    class ConnectionLoginViewModel : ViewModel, IConnectionStateViewModel
    {
        private readonly ISynchronizationLogicFactory syncLogicFactory;
        private readonly ICredentialsService credentialsProvider;
        private readonly ITestRailUrlHistory testRailUrlHistory;
        private bool isImportExportWizard;
        private string selectedProtocolItem;
        private string serverUrl;
        private string userName;
        private SecureString password;
        private string validationError;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public ConnectionLoginViewModel(
            ISynchronizationLogicFactory syncLogicFactory,
            ICredentialsService credentialsProvider,
            ITestRailUrlHistory testRailUrlHistory,
            bool isWizard)
        {
            // The command is enabled only when no field has a validation error and user name,
            // server URL and a non-empty password are present. The ServerUrl, UserName and
            // Password setters raise CanExecuteChanged, so the enabled state follows typing.
            LoginCommand = new AsyncDelegateCommand(
                ExecuteLoginCommand,
                () => !HasValidationErrors && LoginDataFilled());
            
            SaveCredentialsIsChecked = true;
            this.syncLogicFactory = syncLogicFactory.CheckNotNull(nameof(syncLogicFactory));
            this.credentialsProvider = credentialsProvider.CheckNotNull(nameof(credentialsProvider));
            this.testRailUrlHistory = testRailUrlHistory;
            IsImportExportWizard = isWizard;
            // Defaults to the first protocol, https; LoadStoredServerUrl may override it from
            // history.
            SelectedProtocolItem = Protocols.FirstOrDefault();
            AddValidationRules();
            // Stored values are loaded before TryAutoLogin so the automatic attempt validates
            // them. The task it returns is not awaited, so the constructor can return before the
            // attempt finishes.
            LoadStoredServerUrl();
            TryAutoLogin();
        }

        public event EventHandler<ConnectionStateChangedEventArgs>
            ConnectionStateChanged;

        /// <summary>
        /// Creates only the command. No services or validation rules are set up on this path.
        /// </summary>
        protected ConnectionLoginViewModel()
        {
            LoginCommand = new AsyncDelegateCommand(
                () => ExecuteLoginCommand(),
                () => !HasValidationErrors && LoginDataFilled());
        }

        async Task TryAutoLogin()
        {
            try
            {
                var validation = await ValidateConnection();
                // Only a successful validation leads to a login, which validates the connection a
                // second time. A failed check raises no event, and an exception is only logged.
                if (validation == ValidationResult.Ok)
                {
                    await ExecuteLoginCommand();
                }
            }
            catch (Exception e)
            {
                logger.Error("Exception caught in TryAutoLogin: " + e);
            }
        }

        private bool LoginDataFilled()
        {
            // Returns false for a blank user name or URL and for a null or empty password.
            if (UserName.IsNullOrWhiteSpace() ||
                ServerUrl.IsNullOrWhiteSpace())
            {
                return false;
            }
            return Password != null && Password.Length > 0;
        }

        private void AddValidationRules()
        {
            AddValidation(nameof(UserName), ValidateUserName);
            AddValidation(nameof(ServerUrl), ValidateServerUrl);
            AddValidation(nameof(Password), ValidatePassword);
        }

        private void LoadStoredServerUrl()
        {
            var serveUrlFromHistory = testRailUrlHistory.Get();
            if (serveUrlFromHistory == null)
            {
                return;
            }

            SelectedProtocolItem = serveUrlFromHistory.Scheme + Uri.SchemeDelimiter;
            ServerUrl = serveUrlFromHistory.ToString().Substring(SelectedProtocolItem.Length);
            // Credentials are looked up by the full history URI. When found, their own Target
            // overrides protocol and URL again, and user name and password are filled in.
            var storedCredential = credentialsProvider.GetStoredCredentials(serveUrlFromHistory.ToString());
            if (storedCredential.HasValue)
            {
                var credentials = storedCredential.Value;
                var uri = new Uri(credentials.Target);
                SelectedProtocolItem = uri.Scheme + Uri.SchemeDelimiter;
                ServerUrl = uri.ToString().Substring(SelectedProtocolItem.Length);
                UserName = credentials.Username;
                Password = credentials.Password;
            }
        }

        /// <summary>
        /// Concatenates the protocol item and the server text, so ServerUrl must not repeat the
        /// scheme. A malformed combination makes the Uri constructor throw.
        /// </summary>
        internal Uri BaseUri => new Uri(SelectedProtocolItem + ServerUrl);

        /// <summary>
        /// Holds the last credentials written by SaveCredentials and stays None until a login
        /// succeeds with saving enabled.
        /// </summary>
        internal Opt<Credentials> SavedCredentials { get; private set; } =
            Opt<Credentials>.None;

        private async Task<ValidationResult> ValidateConnection()
        {
            // Empty fields give an error result without contacting the server.
            if (string.IsNullOrEmpty(serverUrl) ||
                string.IsNullOrEmpty(UserName) ||
                Password.Length < 1)
            {
                return ValidationResult.Error(
                    TestRailErrorResources.ErrorEmptyCredentials,
                    string.Empty);
            }

            // The URL enters the history before the connection is tried, so a failing attempt also
            // records it.
            testRailUrlHistory.Add(BaseUri);
            var connectionCredentials = new Credentials
            {
                Target = BaseUri.ToString(),
                Username = UserName,
                Password = Password
            };

            // A new synchronization is created for these credentials on every call, and its
            // prerequisite check decides the outcome.
            var result = await syncLogicFactory.CreateSynchronization(connectionCredentials)
                .ValidatePrerequisites();

            return result;
        }

        private async Task ExecuteLoginCommand()
        {
            OnConnectionStateChanged(ConnectionState.Connecting);
            ValidationResult result;

            try
            {
                result = await ValidateConnection();
            }
            catch (Exception ex)
            {
                result = ValidationResult.Error(TestRailErrorResources.ErrorUnknown, ex.Message);
            }

            // Waits 1.5 seconds after validation before reporting either outcome.
            await Task.Delay(1500);

            // Store credentials
            if (result == ValidationResult.Ok && SaveCredentialsIsChecked)
            {
                SaveCredentials();
            }

            // The result's string form is passed as the message for both success and failure.
            OnConnectionStateChanged(result ==  ValidationResult.Ok
                ? ConnectionState.LoginSuccess
                : ConnectionState.LoginFailed, result.ToString());
        }

        private void OnConnectionStateChanged(
            ConnectionState connectionState,
            string errorMessage = null)
        {
            ConnectionStateChanged?.Invoke(
                this,
                new ConnectionStateChangedEventArgs(connectionState, errorMessage));
        }

        private bool SaveCredentials()
        {
            // SavedCredentials is set before the store call, so it holds these credentials even if
            // storing reports false.
            var credentials = new Credentials
            {
                Target = BaseUri.ToString(),
                Username = UserName,
                Password = Password
            };
            SavedCredentials = credentials.ToOpt();
            return credentialsProvider.StoreCredentials(SavedCredentials.Value, true);
        }

        #region public properties

        public string ValidationError
        {
            get => validationError;
            set => SetProperty(ref validationError, value);
        }

        public bool IsImportExportWizard
        {
            get => isImportExportWizard;
            set => SetProperty(ref isImportExportWizard, value);
        }

        /// <summary>
        /// Builds a new list on each read. Its order makes https the default protocol.
        /// </summary>
        public IEnumerable<string> Protocols =>
            new List<string>
            {
                "https://",
                "http://"
            };

        public string SelectedProtocolItem
        {
            get => selectedProtocolItem;
            set => SetProperty(ref selectedProtocolItem, value);
        }

        public string ServerUrl
        {
            get => serverUrl;
            set
            {
                SetProperty(ref serverUrl, value);
                LoginCommand.RaiseCanExecuteChanged();
            }
        }

        public string ApiPath => "/index.php?/api/v2/";

        public string UserName
        {
            get => userName;
            set
            {
                SetProperty(ref userName, value);
                LoginCommand.RaiseCanExecuteChanged();
            }
        }

        public SecureString Password
        {
            get => password;
            set
            {
                SetProperty(ref password, value);
                LoginCommand.RaiseCanExecuteChanged();
            }
        }

        public bool SaveCredentialsIsChecked { get; set; }

        /// <summary>
        /// This view model always reports LoginRequired as its state.
        /// </summary>
        public ConnectionState ConnectionState => ConnectionState.LoginRequired;

        #endregion public properties

        #region commands

        public AsyncDelegateCommand LoginCommand { get; set; }

        #endregion commands

        #region validation

        private string ValidateUserName()
        {
            try
            {
                // Only an exactly empty user name gives a warning. Null or whitespace passes this
                // rule but still keeps the command disabled through LoginDataFilled.
                return UserName == string.Empty ? TestRailWizardResources.LoginInvalidUserNameWarning : default;
            }
            catch (ArgumentException)
            {
                return TestRailWizardResources.LoginInvalidUserNameWarning;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private string ValidateServerUrl()
        {
            // A null URL is not flagged, so no error shows before anything is typed. An address
            // that parses but has no host is flagged.
            if (ServerUrl == null)
            {
                return default;
            }

            try
            {
                return BaseUri.Host == string.Empty
                    ? TestRailWizardResources.LoginInvalidServerUrlWarning
                    : default;
            }
            catch (ArgumentException)
            {
                return TestRailWizardResources.LoginInvalidServerUrlWarning;
            }
            catch (Exception ex)
            {
                // Exceptions other than ArgumentException, such as a parse failure of the combined
                // URI, show their own message.
                return ex.Message;
            }
        }

        private string ValidatePassword()
        {
            try
            {
                // Because of the null-conditional operator, a null password passes; only a present
                // but empty one is flagged.
                return Password?.Length == 0 ? TestRailWizardResources.LoginInvalidPasswordWarning : default;
            }
            catch (ArgumentException)
            {
                return TestRailWizardResources.LoginInvalidPasswordWarning;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion validation
    }
}
