/*
 * Drives the connection step of the synchronization wizard by swapping which connection view is
 * shown as the login attempt moves through its states. One login view model is created and kept.
 * On each state change, the handler picks or builds the view for the new state, publishes it
 * through ConnectionViewModel and re-raises the navigation flags. On success, the entered target,
 * user name and password are copied into the parent wizard, if one is set, so later steps can
 * reuse them. Next is allowed only once the shown view reports a successful connection.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using System;

    using Ranorex.Common.Types;
    using Ranorex.Common.Validation;
    using Ranorex.Contracts.Credential;
    using Ranorex.Integrations.Services.Connection.ViewModels;
    using Ranorex.Integrations.TestRail.Controls.ViewModels.Connection;
    using Ranorex.Integrations.TestRail.Controls.Resources;
    using Ranorex.Integrations.TestRail.Core.Synchronization;

    internal class WizardConnectViewModel : WizardBaseViewModel
    {
        private readonly ConnectionLoginViewModel loginViewModel;

        public SynchronizationWizardViewModel WizardViewModel { get; set; }

        public WizardConnectViewModel(
            ISynchronizationLogicFactory syncLogicFactory,
            ICredentialsService credentialsProvider,
            ITestRailUrlHistory testRailUrlHistory,
            bool isWizard)
        {
            syncLogicFactory.CheckNotNull("syncLogicFactory");
            credentialsProvider.CheckNotNull("credentialsProvider");
            testRailUrlHistory.CheckNotNull("testRailUrlHistory");

            // The login view model lives as long as this object, so returning to the Login state
            // shows the same instance with its entered values, and success can read its URI, user
            // name and password.
            this.loginViewModel = new ConnectionLoginViewModel(syncLogicFactory, credentialsProvider, testRailUrlHistory, isWizard);
            this.loginViewModel.ConnectionStateChanged += this.HandleConnectionStateChanged;

            // The step starts by showing the login form.
            this.ConnectionViewModel = this.loginViewModel;
        }

        protected WizardConnectViewModel() { }

        private IConnectionStateViewModel connectionViewModel;
        public IConnectionStateViewModel ConnectionViewModel
        {
            get { return this.connectionViewModel; }
            set { this.SetProperty(ref this.connectionViewModel, value); }
        }

        public override string DisplayName
        {
            get { return TestRailWizardResources.Connect_MainHeader; }
        }

        public override string DisplaySubHeader
        {
            get { return TestRailWizardResources.Connect_SubHeader; }
        }

        public override WizardStep Step
        {
            get { return WizardStep.Connection; }
        }

        /// <summary>
        /// Next needs a successful connection, and Back works only while the login form is shown,
        /// so the two are never enabled at the same time.
        /// </summary>
        internal override bool IsMoveNextValid => this.ConnectionViewModel.ConnectionState == ConnectionState.Successful;

        internal override bool IsMoveBackValid => this.ConnectionViewModel.ConnectionState == ConnectionState.Login;

        /// <summary>
        /// Returns whatever the login view holds as saved credentials, as an optional value; this
        /// is separate from the copy pushed into the wizard on success.
        /// </summary>
        internal Opt<Credentials> GetCredentials()
        {
            return this.loginViewModel.SavedCredentials;
        }

        private void HandleConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            IConnectionStateViewModel model = null;

            switch (e.ConnectionState)
            {
                case ConnectionState.Login:
                    // Restarting login
                    model = this.loginViewModel;

                    break;

                case ConnectionState.Pending:
                    // Changed to connection process
                    model = new ConnectionPendingViewModel(new Name(TestRailWizardResources.TestRailName));
                    // Events raised by the pending view go to a handler that does nothing, so that
                    // view never causes a view switch itself.
                    model.ConnectionStateChanged += (object _, ConnectionStateChangedEventArgs __) => { return; };

                    break;

                case ConnectionState.Successful:
                    // Connection sucessful
                    if (this.WizardViewModel != null)
                    {
                        // WizardViewModel is a settable property that may be unassigned; the
                        // credentials are copied only when it has been set.
                        this.WizardViewModel.Credentials = new Credentials
                        {
                            Target   = this.loginViewModel.BaseUri.ToString(),
                            Username = this.loginViewModel.UserName,
                            Password = this.loginViewModel.Password
                        };
                    }

                    model = new ConnectionSuccessfulViewModel(this.loginViewModel.UserName);
                    // The success and failure views are wired back to this same handler, so a
                    // state they raise, such as Login, switches the shown view again.
                    model.ConnectionStateChanged += this.HandleConnectionStateChanged;

                    break;

                case ConnectionState.Failed:
                    // Connection failed.
                    model = new ConnectionFailedViewModel(e.ErrorMessage);
                    model.ConnectionStateChanged += this.HandleConnectionStateChanged;

                    break;

                default:
                    // Any state other than the four handled ones is rejected.
                    throw new ArgumentOutOfRangeException("e", e, null);
            }

            this.ConnectionViewModel = model;
            // The navigation flags are computed from ConnectionViewModel, so their change
            // notifications must follow its replacement, or bound buttons keep stale enabled
            // states.
            this.UpdateButtonEnabledState();
        }

        private void UpdateButtonEnabledState()
        {
            this.OnPropertyChanged("IsMoveNextValid");
            this.OnPropertyChanged("IsMoveBackValid");
        }
    }
}
