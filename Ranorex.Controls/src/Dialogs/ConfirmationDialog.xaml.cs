using System.Collections.Generic;
using System.Windows;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Dialogs
{            
    /// <summary>
    /// Interaction logic for ConfirmationDialog.xaml
    /// </summary>
    internal partial class ConfirmationDialog : Window
    {
        private ConfirmationDialog(ConfirmationDialogViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        /// <summary>
        /// Shows the modal ConfirmationDialog, if it should be shown.
        /// </summary>
        /// <returns>True, if confirmed or the dialog is not shown</returns>
        public static bool Show(string dialogDontShowId, string titleText, System.Drawing.Bitmap icon, string headlineText, string messageText = "" , string hyperlinkText = "" , string questionText = "")
        {
            var vm = new ConfirmationDialogViewModel(dialogDontShowId, titleText, icon, headlineText, messageText, hyperlinkText, questionText);
            // When the view model says the dialog should not be shown, the call counts as
            // confirmed and no window opens.
            if (!vm.ShouldShowInfo)
                return true;

            // Application.Current is dereferenced, so this must run inside a WPF application; the
            // main window becomes the modal owner.
            var dlg = new ConfirmationDialog(vm)
                {
                    Owner = Application.Current.MainWindow
                };

            // Closing through the title bar yields null, which is read as false, the same as
            // Cancel.
            return dlg.ShowDialog().GetValueOrDefault();
        }

        private void DebuggerOKClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void DebuggerCancelClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.RanorexTestSuiteStructure);
        }
    }
}
