/*
 * Modal dialog showing a title and a message, with buttons to copy the message to the clipboard
 * and to close. The constructor is private, so the static Show method is the only way to create
 * one.
 */
using System.Windows;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Instrumentation.Views.Dialogs
{
    ///<summary>
    ///  Interaction logic for ConfirmationDialog.xaml
    ///</summary>
    public partial class ConfirmationDialog : Window
    {
        private ConfirmationDialog(ConfirmationDialogViewModel vm)
        {
            InitializeComponent();
            // The text is copied once at construction, so Copy uses it even if the view model's
            // DialogMessage changes later.
            Message = vm.DialogMessage;
            DataContext = vm;
        }

        private string Message { get; set; }

        public static void Show(string titleText, string messageText = "")
        {
            var viewModel = new ConfirmationDialogViewModel(titleText, messageText);
            // Owned by the application's main window; ShowDialog blocks the caller until the
            // dialog closes.
            var notificationDialog = new ConfirmationDialog(viewModel)
                                         {
                                             Owner = Application.Current.MainWindow
                                         };
            notificationDialog.ShowDialog();
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(Message);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    public class ConfirmationDialogViewModel : ViewModel
    {
        public ConfirmationDialogViewModel(string dialogTitle, string messageText)
        {
            DialogTitle = dialogTitle;
            DialogMessage = messageText;
        }

        public string DialogTitle { get; set; }

        public string DialogMessage { get; set; }
    }
}
