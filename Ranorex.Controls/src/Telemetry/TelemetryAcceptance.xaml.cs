using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Ranorex.Mvvm.Commands;
using Ranorex.Mvvm.Extensions;

namespace Ranorex.Controls.Telemetry
{
	/// <summary>
	/// Interaction logic for TelemetryAcceptance.xaml
	/// </summary>
	internal partial class TelemetryAcceptance : Window
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TelemetryAcceptance"/> class.
		/// </summary>
		public TelemetryAcceptance()
		{
			// Runs before InitializeComponent, so the window is never built if this throws.
			Core.ElementEngine.EnsureLicensed();
			
			InitializeComponent();

			// Saving without touching the radio buttons applies Themes.Default.
			LightThemeSelected.IsChecked = true;
			ViewModel.CommandSelectTheme.Execute(Libs.FormsTheme.Themes.Default);
		}

		/// <summary>
		/// Handles the button yes click.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		public void HandleButtonYesClick(object sender, RoutedEventArgs e)
		{
			// Consent is stored and the theme applied before the window closes.
			ViewModel.CommandSave.Execute();
			Close();
		}

        /// <summary>
        /// The cast relies on the DataContext set in XAML.
        /// </summary>
        private TelemetryAcceptanceViewModel ViewModel => (TelemetryAcceptanceViewModel)DataContext;

        void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute opens the link in the default browser. Handled stops WPF from
            // navigating itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
