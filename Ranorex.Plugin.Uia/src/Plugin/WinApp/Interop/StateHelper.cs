using System;
using NLog;
using Ranorex.Core;
using Ranorex.Libs.Threading;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin.WinApp.Interop
{
	using DateTime = System.DateTime;

	internal class StateHelper
	{
		/// <summary>
		/// Null before Windows 8 or if COM creation failed; AppInfo checks this before any app
		/// lookup.
		/// </summary>
		internal static readonly NativeMethods.IPackageDebugSettings PackageDebugSettings = CreatePackageDebugSettings();
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		private static readonly TimeSpan resumeInterval = new TimeSpan(0, 0, 2); // Don't try to resume more often as once in resumeInterval
		private static readonly TimeSpan resumeTimeout = new TimeSpan(0, 0, 1);

		/// <summary>
		/// Time of the last resume attempt per package full name, used to throttle non-forced
		/// resumes.
		/// </summary>
		private static readonly Cache<string, DateTime> lastResumeTimes = new Cache<string, DateTime>(100);

		private readonly string packageFullName;

		private StateHelper(string packageFullName)
		{
			this.packageFullName = packageFullName;
		}

		public string PackageFullName => packageFullName;

		public static StateHelper Create(AppInfo winAppInfo)
		{
			return new StateHelper(winAppInfo.Package.FullName);
		}

		/// <summary>
		/// In debug mode only a forced call acts, and it enables debugging instead of resuming.
		/// Otherwise it resumes, throttled unless forced. Failures are returned, not thrown.
		/// </summary>
		public static Exception EnsureAppNotSuspended(string packageFullName, bool force)
		{
			// We use this method to reliably switch developer mode for debugging apps.

			if (UiaFlavor.Instance.UseWinAppDebugMode)
			{
				if (!force)
					// No developer mode switching wanted.
					return null;

				return EnableDebugging(packageFullName);
			}

			return ResumeAppIfNeeded(packageFullName, force);
		}

		// Controls app resume behavior
		//  Don't try to resume more often as once per resumeInterval
		//  Wait up to resumeTimeout for app to actually resume
		// If Microsoft decides to allow PackageDebugSettings::Resume for apps without active snapshot,
		// remove resumeInterval to enable resuming after each app automation command,
		// i.e. always resume instead of conditionally resume.
		// If app is resumed PackageDebugResume it may have recolated in UIA.
		public static Exception ResumeAppIfNeeded(string packageFullName, bool force)
		{
			// The lock is held through the wait below, so resumes of different packages run one
			// after another, each for up to resumeTimeout.
			lock(lastResumeTimes)
			{
				// Resume app only if app is suspended (or no resume time was recorded for the app). Controlled/guarded by parameter 'force'
				if (!force)
				{
					DateTime lastResume;
					if (!lastResumeTimes.TryGetValue(packageFullName, out lastResume))
						lastResume = DateTime.MinValue;
					if (DateTime.Now - lastResume < resumeInterval)
						return null;
				}

				try
				{
					logger.Trace(() => $"Resuming app package '{packageFullName}'...");
					PackageDebugSettings.Resume(packageFullName);
					logger.Trace(() => $"App package '{packageFullName}' resumed.");
				}
				catch (Exception ex)
				{
					return ex;
				}
				finally
				{
					// Recorded even when Resume threw, so failed attempts are throttled too.
					lastResumeTimes[packageFullName] = DateTime.Now;
				}

				// Wait until app is actually resumed
				var end = DateTime.Now + resumeTimeout;
				var success = true;
				while(true)
				{
					var execState = GetExecutionState(packageFullName);
					// Any state other than suspended or suspending ends the wait. This includes
					// PES_UNKNOWN, which is returned when the query fails.
					if(execState != NativeMethods.PACKAGE_EXECUTION_STATE.PES_SUSPENDED
						&& execState != NativeMethods.PACKAGE_EXECUTION_STATE.PES_SUSPENDING)
						break;
					if(!(success = DateTime.Now < end))
						break; // leave loop upon timeout
					// Polls about every millisecond until resumeTimeout (1 s) has passed.
					ThreadOps.TracedSleep(1);
				}
				return success
					? null
					: new RanorexException("App failed to resume within timeout.");					
			}
		}

		public static Exception Close(string packageFullName)
		{
			try
			{
				logger.Trace(() => $"Closing app package '{packageFullName}'...");
				// Enables "IsAppAlreadyRunning" etc. to detect that app is not running anymore
				PackageDebugSettings.StartServicing(packageFullName);
				// Servicing is stopped straight away so the package is not left in the servicing
				// state.
				PackageDebugSettings.StopServicing(packageFullName);
				logger.Trace(() => $"Closed app package '{packageFullName}'.");
				return null;
			}
			catch (Exception ex)
			{
				logger.Warn(() => $"Failed to start and stop servicing for app package '{packageFullName}'. {ex}");
				return ex;
			}
		}

		public static NativeMethods.PACKAGE_EXECUTION_STATE GetExecutionState (string packageFullName)
		{
			NativeMethods.PACKAGE_EXECUTION_STATE execState = NativeMethods.PACKAGE_EXECUTION_STATE.PES_UNKNOWN;
			try
			{
				logger.Trace(() => $"GetPackageExecutionState '{packageFullName}'...");
				PackageDebugSettings.GetPackageExecutionState(packageFullName, out execState);
				logger.Trace(() => $"Got PackageExecutionState ' {execState}' for package '{packageFullName}'.");
			}
			catch (Exception ex)
			{
				logger.Warn(() => $"Failed to get execution state for app from package '{packageFullName}'. {ex}");
			}

			return execState;
		}

		public static Exception EnableDebugging (string packageFullName)
		{
			// Using null for the debug agent name is recommended
			// by MS devs: https://social.msdn.microsoft.com/Forums/vstudio/en-US/3fcc0a35-9bc4-4aa5-af97-5b90bcf3a2a2/packagedebugsettingsenabledebuggingstring-string-intptr-parameter-requirements?forum=windowsgeneraldevelopmentissues
			try
			{
				logger.Trace(() => $"Enabling debugging mode for app package '{packageFullName}'...");
				PackageDebugSettings.EnableDebugging(packageFullName, null, IntPtr.Zero);
				logger.Trace(() => $"Enabled debugging mode for app package '{packageFullName}'.");
				return null;
			}
			catch (Exception ex)
			{
				logger.Warn(() => $"Failed to enabled debugging mode for app package '{packageFullName}'. {ex}");
				return ex;
			}
		}

		public static Exception DisableDebugging(string packageFullName)
		{
			try
			{
				logger.Trace(() => $"Disabling debugging mode for app package '{packageFullName}'...");
				PackageDebugSettings.DisableDebugging(packageFullName);
				logger.Trace(() => $"Disabled debugging mode for app package '{packageFullName}'.");
				return null;
			}
			catch (Exception ex)
			{
				logger.Warn(() => $"Failed to disable debugging mode for app package '{packageFullName}'. {ex}");
				return ex;
			}
		}

		public Exception EnsureAppNotSuspended(bool force)
		{
			return EnsureAppNotSuspended(packageFullName, force);
		}

		public Exception Close()
		{
			return Close(packageFullName);
		}

		public NativeMethods.PACKAGE_EXECUTION_STATE GetExecutionState()
		{
			return GetExecutionState(packageFullName);
		}

		public Exception EnableDebugging()
		{
			return EnableDebugging(packageFullName);
		}

		public Exception DisableDebugging()
		{
			return DisableDebugging(packageFullName);
		}

		private static NativeMethods.IPackageDebugSettings CreatePackageDebugSettings()
		{
			// The COM class is only created on Windows 8 or later; a creation failure is logged
			// and gives null.
			if (Win32.IsWin8OrLater())
			{
				try
				{
					return new NativeMethods.PackageDebugSettingsClass();
				}
				catch (Exception ex)
				{
					logger.Warn(() => $"Failed to create package debug settings class. {ex}");
				}
			}
			return null;
		}
	} // (class StateHelper)
}
