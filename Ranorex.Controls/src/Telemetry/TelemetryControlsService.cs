using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Core;
using static Ranorex.Core.RxTelemetry;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex.Controls.Telemetry
{
    /// <summary>
    /// Provides telemetry-related functionality to the controls.
    /// </summary>
    internal static class TelemetryControlsService
    {
        /// <summary>
        /// Keyed by the TelemetryAcceptance name, so the beta and regular dialogs share one "don't
        /// show again" state.
        /// </summary>
        private static DontShowAgainViewModel telemetryConfirmation = new DontShowAgainViewModel(() => nameof(TelemetryAcceptance));
		private static readonly string versionKey = "latestVersion";

		/// <summary>
		/// Displays a dialog asking the user for acceptance of the telemetry collection service.
		/// </summary>
		/// <remarks>
		/// Depending on the configuration, this may show one or zero windows.
		/// </remarks>
		public static void AskForConfirmation()
		{
			// With the flag off, neither the version check nor the dialog runs.
			if (!FeatureFlags.Telemetry)
			{
				return;
			}

			// Must run first, so a cleared flag reopens the dialog on this same start.
			ResetConsentForMajorVersions();

			ShowDialogIfNeeded();
		}

		private static void ShowDialogIfNeeded()
		{
			if (!telemetryConfirmation.DoNotShowAgain)
			{
				var window = GetTelemetryAcceptanceWindow();
				try
				{
					var windowHandle = Process.GetCurrentProcess().MainWindowHandle;

					var wih = new WindowInteropHelper(window);
					// The owner is set through the process main window handle, which lets
					// CenterOwner work without a WPF owner window.
					wih.Owner = windowHandle;

					window.ShowDialog();
				}
				finally
				{
					window.Owner = null;
				}

				// Marked as shown whatever the user chose.
				telemetryConfirmation.ApplyDoNotShowAgainState(true);

				// in case the user enables telemetry, track app started event as soon and it's stored
				if (Configuration.Current.Telemetry.Enabled)
				{
					Client.Track(Events.AppStarted);
				}
			}
		}

		private static void ResetConsentForMajorVersions()
		{
			var store = BaseServices.UserKeyValueStore;
            if (store != null)
			{
				var currentVersion = RanorexEnvironment.RanorexVersion;
				var latestVersion = Version.Parse(store.Get(versionKey, "0.0.0.0"));

				var changedVersion = latestVersion < currentVersion;
				// Only upgrades count. The reset runs only if the new version was stored, e.g.
				// going from 9.4 to 10.0 resets, but 10.0 to 10.1 does not.
				if (changedVersion && store.Set(versionKey, currentVersion.ToString(4)))
				{
					var isMajorChange = latestVersion.Major < currentVersion.Major;
					if (isMajorChange)
					{
						ResetDoNotShowAgainIfConsentWasNotGiven();
					}
				}
			}
		}

		private static void ResetDoNotShowAgainIfConsentWasNotGiven()
		{
			// Users who already enabled telemetry are not asked again.
			if (!Configuration.Current.Telemetry.Enabled)
			{
				telemetryConfirmation.DoNotShowAgain = false;
			}
		}

		private static Window GetTelemetryAcceptanceWindow()
		{
			if (RanorexEnvironment.IsBeta)
			{
				return new TelemetryAcceptanceBeta();
			}
			else
			{
				return new TelemetryAcceptance();
			}

		}
    }
}
