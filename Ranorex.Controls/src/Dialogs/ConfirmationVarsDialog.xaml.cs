using System.Windows;
using System.Windows.Interop;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Dialogs
{            
    /// <summary>
    /// Interaction logic for ConfirmationVarsDialog.xaml
    /// </summary>
    internal partial class ConfirmationVarsDialog : Window
    {
        private WindowInteropHelper ownerHelper;

        private ConfirmationVarsDialog(ConfirmationVarsDialogViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        /// <summary>
        /// Result of the dialog
        /// </summary>
        public System.Windows.Forms.DialogResult DialogResultInfo { get; private set; }

        /// <summary>
        /// Shows the modal ConfirmationVarsDialog, if the user has not yet been asked.
        /// </summary>
        /// <returns>Yes, No, Cancel</returns>
        public static System.Windows.Forms.DialogResult Show(System.Windows.Forms.Form ownerForm, string questionText)
        {
            var vm = new ConfirmationVarsDialogViewModel(questionText);
            // if the user has not yet been asked:
            if (!vm.RememberSelection)
            {
                var dlg = new ConfirmationVarsDialog(vm);
                // Reads ownerForm.Handle, so ownerForm must not be null; the WinForms form becomes
                // the native owner of this WPF window.
                dlg.SetOwner(ownerForm);
                // return the results of the dialog
                // if the dialog has been cancelled, show Abort in the grid aswell
                return dlg.ShowDialog() == true
                    ? dlg.DialogResultInfo
                    : System.Windows.Forms.DialogResult.Cancel;
            }
            // if user pressed bind to linked variables before, return that (Yes)
            // else return no (No)
            // we need this behaviour to assure retecnical compatibility and update the grid appropriately
            return vm.UpdateLinkedVariable
                ? System.Windows.Forms.DialogResult.Yes
                : System.Windows.Forms.DialogResult.No;
        }

        private void SetOwner(System.Windows.Forms.Form ownerForm)
        {
            this.ownerHelper = new WindowInteropHelper(this) {Owner = ownerForm.Handle};
        }

        private void YesClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            DialogResultInfo = System.Windows.Forms.DialogResult.Yes;
            Close();
        }

        private void NoClicked(object sender, RoutedEventArgs e)
        {
            // No also sets true so that Show reads DialogResultInfo instead of treating it as a
            // cancel.
            DialogResult = true;
            DialogResultInfo = System.Windows.Forms.DialogResult.No;
            Close();
        }

        private void CancelClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            DialogResultInfo = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void ShowLinkLearnVariables(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.RanorexVariables);
        }
    }
}
