using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Ranorex.Core;

namespace Ranorex.Controls.Telemetry
{
	/// <summary>
	/// Interaction logic for TelemetryAcceptanceBeta.xaml
	/// </summary>
	internal partial class TelemetryAcceptanceBeta : Window
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TelemetryAcceptanceBeta"/> class.
		/// </summary>
		public TelemetryAcceptanceBeta()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Handles the button yes click.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		public void HandleButtonYesClick(object sender, RoutedEventArgs e)
		{
			// This window has no opt-out checkbox, so accepting always enables telemetry.
			Configuration.Current.Telemetry.Enabled = true;
			Configuration.Current.TrySaveToUserSettings();

			Close();
		}

		private void HandleButtonCloseClick(object sender, RoutedEventArgs e)
		{
			// Declining ends the whole application: the process is killed right after the window
			// closes.
			Close();

			var p = Process.GetCurrentProcess();
			p.Kill();
		}

		void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
		    Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}
	}
}
