using System.Windows;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Interaction logic for GeneratedCodeMergedDialog.xaml
    /// </summary>
    internal partial class GeneratedCodeMergedDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneratedCodeMergedDialog"/> class.
        /// </summary>
        public GeneratedCodeMergedDialog()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so a caller using ShowDialog gets false back.
            Close();
        }
    }
}
