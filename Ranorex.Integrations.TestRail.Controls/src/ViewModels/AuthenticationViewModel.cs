/*
 * Hosts one connection wizard page for an authentication dialog and offers a close command that is
 * enabled only once that page reports a connected state. Each property change on the page
 * recomputes the connection flag and refreshes the command's enablement. Running the command
 * raises RequestClose for the view to handle, and credentials can be read back from the page.
 */
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Credential;
using Ranorex.Integrations.Services.Connection.ViewModels;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    internal class AuthenticationViewModel : Mvvm.ViewModel
    {
        private readonly DelegateCommand closeCommand;

        private bool isConnected;

        public AuthenticationViewModel(
            ISynchronizationLogicFactory syncLogicFactory,
            ICredentialsService credentialsProvider,
            ITestRailUrlHistory testRailUrlHistory)
        {
            // Null checks run before the page is built, so a missing dependency fails here rather
            // than inside the page constructor.
            testRailUrlHistory.CheckNotNull(nameof(testRailUrlHistory));
            syncLogicFactory.CheckNotNull(nameof(syncLogicFactory));
            credentialsProvider.CheckNotNull(nameof(credentialsProvider));

            this.CurrentPage = new WizardConnectViewModel(syncLogicFactory, credentialsProvider, testRailUrlHistory, false);
            this.CurrentPage.PropertyChanged += this.OnPagePropertyChanged;
            // The predicate reads isConnected, which starts false, so closing stays disabled until
            // the page connects.
            this.closeCommand = new DelegateCommand(this.Close, () => this.isConnected);
        }

        public event System.EventHandler RequestClose;

        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
        }

        public WizardBaseViewModel CurrentPage { get; }

        internal Opt<Credentials> GetCredentialsFromCurrentPage()
        {
            // CurrentPage is only ever set to a connect page, so in practice this delegates to it.
            if (this.CurrentPage is WizardConnectViewModel wizardConnectViewModel)
            {
                return wizardConnectViewModel.GetCredentials();
            }

            return Opt<Credentials>.None;
        }

        private void OnPagePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Any page property change lands here, not only connection changes, and the flag is
            // recomputed from scratch each time.
            this.isConnected = this.CurrentPage is WizardConnectViewModel pageVm
                               && pageVm.ConnectionViewModel.ConnectionState == ConnectionState.Connected;
            // Without this, bound buttons would keep a stale enabled state.
            this.closeCommand.RaiseCanExecuteChanged();
        }

        private void Close()
        {
            this.RequestClose?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
