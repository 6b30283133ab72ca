using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NLog;
using Ranorex.Common.Process;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Libs;
using Ranorex.Libs.Threading;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Tools.Android {
	/// <summary>
	/// Runner for android command line tools, like adb.
	/// </summary>
	internal class AndroidToolRunner : IToolRunner, ITools {
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Suffix after serial numbers, when devices are listed in output of "adb devices" command, like:
		/// <example>
		/// List of devices attached
		/// ZX1G22MN3B	device usb:336592896X product:titan_cc model:Moto_G__5__Plus_ device:titan
		/// 0ffcb602c83ddec7	device usb:336592896X product:rk30sdk model:RK30SDK device:rk30sdk
		/// </example>
		/// Note that the list can contain empty lines after the interesting ones.
		/// </summary>
		private const string DeviceSerialLineSuffix = "device";

		/// <summary>
		/// Start-up action for the AdbTool.
		/// </summary>
		private const string ARGS_START_ADB = "start-server";

		private static readonly string DeployArgsNoSerial = "install -r \"{0}\"";
		private static readonly string DeployArgsWithSerial = "-s {1} install -r \"{0}\"";

		/// <summary>
		/// Formatstring for port forwarding at the android device. 
		/// Uses the zero argument, if deviceSerial is emtpy (General forwarding), 
		/// uses the last argument if deviceSerial is not empty.
		/// </summary>
		private const string ARGS_PORT_FORWARD = "forward tcp:{0} tcp:{1}";
		private const string ARGS_PORT_FORWARD_EMUINST = "-s {2} forward tcp:{0} tcp:{1}";

		/// <summary>
		/// Format string to remove a port forwarding.
		/// </summary>
		private const string ARGS_REMOVE_PORT_FORWARD = "forward --remove tcp:{0} tcp:{1}";
		private const string ARGS_REMOVE_PORT_FORWARD_EMUINST = "-s {2} forward --remove tcp:{0} tcp:{1}";

		private static readonly INotifyDisposable NoCleanupRequired = new NotifyDisposable(new DisposableCallback(() => { }));

		private static readonly object padlock = new object();

		public AndroidToolRunner(IPathService pathService, IToolConfig config) {
			PathService = pathService ?? throw new ArgumentNullException(nameof(pathService));
			ToolConfig = config;
		}

		public IToolConfig ToolConfig { get; private set; }

		private IPathService PathService { get; set; }

		/// <summary>
		/// Since the list might change during runtime, we cannot cache the list of physical devices.
		/// </summary>
		public IList<string> GetDeviceSerials() {
			lock(padlock) {
				try {
					string toolpath = PathService.GetSpecialPath(RemotePlatform.Android, "adb.exe");
					var result = new List<string>();
					ProcessRunner runner = new ProcessRunner(toolpath, "devices") {
						ShortRunWaitsUntilStreamsAreClosed = true
					};

					runner.RunShortProcess(false, ToolConfig.GeneralTimeout, new List<string>());
					string[] processrunOutput = runner.ProcessRunOutput.Split(new string[] {
						Environment.NewLine
					}, StringSplitOptions.RemoveEmptyEntries);

					if(processrunOutput.Length == 0) {
						logger.Warn(() => MobileResources.ErrorGetDeviceSerialsFailed + "adb returned no output.");
						return new List<string>();
					}

					foreach(string possiblyASerial in processrunOutput) {
						if(possiblyASerial.EndsWith(DeviceSerialLineSuffix)) {
							string[] splitted = Regex.Split(possiblyASerial, @"\s+");
							if(splitted != null && splitted.Length >= 2 && (splitted[splitted.Length - 1] == DeviceSerialLineSuffix)) {
								result.Add(splitted[0]);
							}
						}
					}
					return result;
				}
				catch(Exception exc) {
					logger.Warn(() => MobileResources.ErrorGetDeviceSerialsFailed + exc);
					return new List<string>();
				}
			}
		}

		/// <summary>
		/// Checks whether the device with the given info is currently connected to the host. 
		/// </summary>
		/// <returns> true if the device is known, false otherwise.</returns>
		public bool IsDeviceConnectedViaUsb(IRemoteEndpointInformation info) {
			lock(padlock) {
				foreach(string device in GetDeviceSerials()) {
					if(string.Equals(device, info.Metadata)) {
						return true;
					}
				}

				return false;
			}
		}

		public IList<IRemoteEndpointInformation> GetDeviceInfos() {
			throw new NotSupportedException();
		}

		public IList<AppInformation> GetDeviceApps(IRemoteEndpointInformation deviceInfo) {
			throw new NotSupportedException();
		}

		public void InstallApp(string deviceSerial, string appArchive) {
			if(string.IsNullOrEmpty(appArchive) || string.IsNullOrEmpty(appArchive.Trim())) {
				throw new ArgumentNullException(nameof(appArchive));
			}

			string adbToolArgs;
			string adbToolArgsTemplate;
			if(!string.IsNullOrEmpty(deviceSerial) && !string.IsNullOrEmpty(deviceSerial.Trim())) {
				adbToolArgsTemplate = DeployArgsWithSerial;
				adbToolArgs = string.Format(adbToolArgsTemplate, appArchive, deviceSerial);
			}
			else {
				adbToolArgsTemplate = DeployArgsNoSerial;
				adbToolArgs = string.Format(adbToolArgsTemplate, appArchive);
			}

			// adb is required to run install, but won't be found unless Android tools dir is also added to the path.
			IPathService pathService = new PathServiceFactory().Create();
			string androidToolDir = pathService.GetSpecialPath(RemotePlatform.Android, @"Android\tools");
			string adbToolDir = pathService.GetSpecialPath(RemotePlatform.Android, "adb.exe");

			ProcessRunner runner = new ProcessRunner(adbToolDir, adbToolArgs);
			Int32 adbExitCode = runner.RunShortProcess(
				false,
				ToolConfig.DeployTimeout,
				new List<string> {
					androidToolDir
				});

			if(adbExitCode != 0) {
				throw new Exception(string.Format(MobileResources.ExcFailedDeployOverUsb1A, runner.ProcessRunError));
			}

			// adb install may print errors even if its exit code indicates success.
			// These thingies are checked here:
			CheckForErrorsThatDoNotResultInErrorCode(runner);
		}

		private static void CheckForErrorsThatDoNotResultInErrorCode(ProcessRunner runner) {
			if(AdbOutputErrorDetector.IndicatesFailure(runner.ProcessRunOutput)) {
				TryThrowErrorForKnownErrorCode(runner.ProcessRunOutput);

				throw new InvalidOperationException(
					string.Format(MobileResources.ExcFailedDeployOverUsb1A,
						runner.ProcessRunOutput + Environment.NewLine + runner.ProcessRunError));
			}
		}

		private static void TryThrowErrorForKnownErrorCode(string adbOutput) {
			ForErrorCodeDo("INSTALL_PARSE_FAILED_INCONSISTENT_CERTIFICATES",
				adbOutput,
				() => { throw new InvalidOperationException(MobileResources.ExcCannotDeployBecauseAppAlreadyInstalled); });
		}

		private static void ForErrorCodeDo(string code, string output, ActionDelegate action) {
			if(output.IndexOf(code) >= 0) {
				action();
			}
		}

		public INotifyDisposable SetupPortForwarding(string deviceSerial, int localPort, int remotePort) {
			lock(padlock) {
				StartAdbServer();

				ExecuteAdb(deviceSerial == string.Empty ? string.Format(ARGS_PORT_FORWARD, localPort, remotePort) : string.Format(ARGS_PORT_FORWARD_EMUINST, localPort, remotePort, deviceSerial),
					PathService,
					ToolConfig.GeneralTimeout);

				return NoCleanupRequired;
			}
		}

		public void RemovePortForwarding(string deviceSerial, int localPort, int remotePort) {
			lock(padlock) {
				ExecuteAdb(deviceSerial == string.Empty ? string.Format(ARGS_REMOVE_PORT_FORWARD, localPort, remotePort) : string.Format(ARGS_REMOVE_PORT_FORWARD_EMUINST, localPort, remotePort, deviceSerial),
					PathService,
					ToolConfig.GeneralTimeout);
			}
		}

		public void CloseApplication(string deviceId, string platformAppName) {
			throw new NotSupportedException();
		}

		public void StartApplication(string deviceId, string bundleIdentifier) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Runs adb with the given arguments.
		/// </summary>
		/// <param name="args">Arguments</param>
		private static void ExecuteAdb(string args, IPathService pathService, TimeSpan timeout) {
			string toolpath = pathService.GetSpecialPath(RemotePlatform.Android, "adb.exe");
			string androidToolDir = pathService.GetSpecialPath(RemotePlatform.Android, @"Android\tools");

			ProcessRunner runner = new ProcessRunner(toolpath, args) {
				ShortRunWaitsUntilStreamsAreClosed = false
			};

			runner.RunShortProcess(
				false,
				timeout,
				new List<string> {
					androidToolDir
				});
		}

		/// <summary>
		/// Runs adb with the given arguments and returns its output and error text.
		/// </summary>
		/// <param name="args">Arguments</param>
		/// <exception cref="RanorexException">Thrown when adb exits with a non-zero code.</exception>
		private static void ExecuteAdb(string args, out string output, out string error, IPathService pathService, TimeSpan timeout) {
			string toolpath = pathService.GetSpecialPath(RemotePlatform.Android, "adb.exe");
			string androidToolDir = pathService.GetSpecialPath(RemotePlatform.Android, @"Android\tools");

			ProcessRunner runner = new ProcessRunner(toolpath, args) {
				ShortRunWaitsUntilStreamsAreClosed = false
			};

			int exitCode = runner.RunShortProcess(
				false,
				timeout,
				new List<string> {
					androidToolDir
				});

			ThreadOps.TracedSleep(500);

			output = runner.ProcessRunOutput;
			error = runner.ProcessRunError;

			if(exitCode != 0) {
				throw new RanorexException(string.Format(MobileResources.ErrorAdbExcecutionFailed2A, output, error));
			}
		}

		public void UninstallApp(string udid, string packageName) {
			throw new NotSupportedException();
		}

		public void InstrumentAppArchiveAsync() {
			throw new NotSupportedException();
		}

		public void Instrument(IOptions options, Action<int, string> progressCallback, Action<Ranorex.Core.Messaging.Message> messageCallback) {
			throw new NotSupportedException();
		}

		public delegate IList<string> GetDeviceSerialsDelegate();

		/// <summary>
		/// Start the adb server to setup the automation.
		/// </summary>
		private void StartAdbServer() {
			ExecuteAdb(ARGS_START_ADB, out string output, out string error, PathService, ToolConfig.GeneralTimeout);
			if(output.StartsWith("daemon not running", StringComparison.InvariantCultureIgnoreCase)
				|| error.StartsWith("daemon not running", StringComparison.InvariantCultureIgnoreCase)) {
				throw new InvalidOperationException(output + error);
			}
		}

		private delegate void ActionDelegate();
	}
}
