/*
 * Backs a wizard page that offers to keep an existing connection for the shown user name or to
 * switch accounts. Subscribers to RequestNext are told to advance in two cases: when Continue runs
 * while ChangeCredential is false, or after the user confirms a switch in a Yes/No dialog.
 * ChangeCredential is set to true before the event is raised, so subscribers can tell the two
 * cases apart.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Types;
using Ranorex.Mvvm.ViewModels.Navigation;
using Ranorex.Integrations.ADO.Resources;

namespace Ranorex.Integrations.ADO.ViewModels
{
    internal class SwitchAccountViewModel : NextWizardPageViewModel
    {
        public event EventHandler RequestNext;

        public SwitchAccountViewModel(string userName)
        {
            UserName = userName;
            SwitchAccountCommand = new RelayCommand(ExecuteSwitchAccount, null);
        }
        public SwitchAccountViewModel()
        {
            SwitchAccountCommand = new RelayCommand(ExecuteSwitchAccount, null);
        }

        public bool ChangeCredential { get; set; }

        public string UserName { get; set; } = string.Empty;

        public override Name Title { get; } = new Name(ADOIntegrationResources.PreExistingConnection);

        /// <summary>
        /// The event is raised before the base result is returned, and only when no credential
        /// change was chosen.
        /// </summary>
        public override ContinueAction Continue()
        {
            if (ChangeCredential == false)
            {
                RequestNext?.Invoke(this, EventArgs.Empty);
            }

            return base.Continue();
        }

        internal static SwitchAccountViewModel GetViewModel(string userName)
        {
            return new SwitchAccountViewModel(userName);
        }

        public ICommand SwitchAccountCommand { get; }

        /// <summary>
        /// The message box blocks until answered. Choosing No leaves ChangeCredential unchanged and
        /// raises nothing.
        /// </summary>
        private void ExecuteSwitchAccount()
        {
            if (MessageBox.Show(ADOIntegrationResources.ChangeConnectionConfirmation, ADOIntegrationResources.XAML_ChangeConnection, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                ChangeCredential = true;
                RequestNext?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
