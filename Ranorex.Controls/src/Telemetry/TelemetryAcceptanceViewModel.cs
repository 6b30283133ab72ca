using System.Windows.Input;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Libs.LightInject;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Telemetry
{
	using Services = Ranorex.Libs.Services;
	/// <summary>
	/// Viewmodel of the TelemetryAcceptanceWindow
	/// </summary>
	internal sealed class TelemetryAcceptanceViewModel : ViewModel
	{
		/// <summary>
		/// Defaults to on. The constructor sets it again through the property.
		/// </summary>
		private bool telemetryEnabled = true;

		/// <summary>
		/// Gets or sets the telemetry enabled
		/// </summary>
		/// <value>
		/// The telemetry enabled.
		/// </value>
		public bool TelemetryEnabled
		{
			get { return telemetryEnabled; }
			set { SetProperty(ref telemetryEnabled, value); }
		}

		/// <summary>
		/// Gets a value indicating whether the telemetry [not mandatory].
		/// </summary>
		/// <value>
		///   <c>true</c> if [telemetry not mandatory]; otherwise, <c>false</c>.
		/// </value>
		public bool TelemetryNotMandatory
		{
			// When telemetry is mandatory, the bound checkbox is disabled and TelemetryEnabled
			// keeps its default of true.
			get { return !Configuration.TelemetryConfiguration.IsMandatory; }
		}

		/// <summary>
		/// Gets the command select theme.
		/// </summary>
		public ICommand CommandSelectTheme { get; }

		/// <summary>
	    /// Gets the save command. When invoked, the user's settings are stored and the selected theme is applied.
		/// </summary>
		public ICommand CommandSave { get; }

		/// <summary>
        /// Initializes a new instance of the <see cref="TelemetryAcceptanceViewModel"/> class.
		/// </summary>
		public TelemetryAcceptanceViewModel(){
			TelemetryEnabled = true;

			CommandSelectTheme = new DelegateCommand<Theme>(t => { SelectedTheme = t; });
			CommandSave = new DelegateCommand(Save);
		}

		/// <summary>
		/// Only settable from outside. Stays Themes.Default until CommandSelectTheme runs.
		/// </summary>
		public Theme SelectedTheme { private get; set; } = Themes.Default;

		/// <summary>
		/// Consent is written to user settings first, then the theme is applied through the IDE
		/// service resolved at save time.
		/// </summary>
		private void Save()
		{
			Configuration.Current.Telemetry.Enabled = TelemetryEnabled;
			Configuration.Current.TrySaveToUserSettings();
			Services.Locator.GetInstance<Core.Utils.IO.IIdeService>().SelectTheme(SelectedTheme);
		}
	}
}
