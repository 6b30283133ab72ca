/*
 * Asks in a modal WPF dialog whether to run a module before recording, unless the user chose
 * earlier not to be asked; that choice lives in a static DontShowAgainViewModel under a fixed key.
 */
using System.Windows;
using System.Windows.Interop;
using Ranorex.Core.Testing;
using Ranorex.Mvvm;


namespace Ranorex.Controls
{
    /// <summary>
    /// A dialog asking whether to run a module with its associated data before recording.
    /// </summary>
    public partial class ExecuteRecordingDialog : Window
    {
        private static readonly DontShowAgainViewModel confirmation = new DontShowAgainViewModel(() => "UnboundVariablesInfoDialog");

        private ExecuteRecordingDialog()
        {
            InitializeComponent();
        }

        internal static bool InferUserResult(System.Windows.Forms.IWin32Window mainWin32Window)
        {
            // Once suppressed, the dialog is skipped and the answer counts as yes.
            if (confirmation.DoNotShowAgain) return true;

            ExecuteRecordingDialog dlg = new ExecuteRecordingDialog();
            // Owner is set from the WinForms handle; closing without a button gives false.
            new WindowInteropHelper(dlg).Owner = mainWin32Window.Handle;
            return dlg.ShowDialog().GetValueOrDefault();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ButtonRunModule_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox is saved only on run, so cancelling never suppresses the dialog.
            confirmation.DoNotShowAgain = cbDontShowAgain.IsChecked.GetValueOrDefault();
            this.DialogResult = true;
            this.Close();
        }
    }
}
