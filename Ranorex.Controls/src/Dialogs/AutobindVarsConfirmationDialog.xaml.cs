using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Dialogs
{            
    /// <summary>
    /// Interaction logic for AutobindVarsConfirmationDialog.xaml
    /// </summary>
    internal partial class AutobindVarsConfirmationDialog : Window
    {
        private readonly WindowInteropHelper ownerHelper;

        private AutobindVarsConfirmationDialog(IntPtr ownerHandle)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The interop helper makes a native window handle the owner, so the dialog stays above
            // that window and CenterOwner can center over it.
            this.ownerHelper = new WindowInteropHelper(this) {Owner = ownerHandle};
            DataContext = new AutobindVarsConfirmationViewModel();
        }

        /// <summary>
        /// Shows the modal AutobindVarsConfirmationDialog, if the configuration does not already decide. 
        /// </summary>
        /// <param name="ownerHandle">Parent window</param>
        /// <returns>True, if we persist our DataDrivenTestState</returns>
        public static bool ShowDialogConditional(IntPtr ownerHandle)
        {
            // A configured store action answers without prompting; only an unset choice opens the
            // dialog.
            switch (Configuration.Current.TestCase.AutoBindStoredAction)
            {
                case AutoBindStoredActionType.AlwaysStoreLinkedVars:
                    {
                        return true;
                    }
                case AutoBindStoredActionType.NeverStoreLinkedVars:
                    {
                        return false;
                    }
                default:
                    {
                        // Keine Rückspeicherung via Konfiguration vorgegeben, Dialog aufrufen
                        var dialog = new AutobindVarsConfirmationDialog(ownerHandle);
                        // Cancel leaves DialogResult null, so GetValueOrDefault turns Cancel and
                        // closing the window into false, the same answer as No.
                        return dialog.ShowDialog().GetValueOrDefault();
                    }
            }
        }

        private void YesClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void NoClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void CancelClicked(object sender, RoutedEventArgs e)
        {
            // Null keeps Cancel apart from No inside the dialog, although callers of
            // ShowDialogConditional see both as false.
            DialogResult = null;
            Close();
        }

        private void ShowLinkLearnVariables(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.DataAutoBinding);
        }
    }
}
