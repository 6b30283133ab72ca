/*
 * Runs adb against one device. Deploy hands installing to AndroidToolRunner. Uninstall and
 * StartApp build adb command lines and pass them through RunAdb, which throws on a failing exit
 * code or failing output.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Process;
using Ranorex.Core.Remoting;
using Ranorex.Core.Instrumentation;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;

namespace Ranorex.Plugin.Mobile.Tools.Android {
	/// <summary>
	/// Installs, removes and starts apps on an Android device attached over USB, through adb.
	/// </summary>
	internal static class AndroidUsbDeploymentService {
		/// <summary>
		/// Installs the app archive on the device with the given serial; an installed app is replaced ("install -r").
		/// </summary>
		public static void Deploy(string apkPath, string deviceSerial, IToolConfig config, bool reinstall) {
			// A null serial is passed on as an empty string.
			new AndroidToolRunner(new PathServiceFactory().Create(), config).InstallApp(deviceSerial ?? string.Empty, apkPath);
		}

		public static void Uninstall(string packageName, string deviceSerial, IToolConfig config) {
			RunAdb(deviceSerial, "uninstall " + packageName, config.DeployTimeout);
		}

		public static void StartApp(string packageName, string mainActivity, string deviceSerial) {
			// The component is packageName/mainActivity, e.g. "com.example/.MainActivity", with a
			// fixed 30-second limit.
			RunAdb(deviceSerial, "shell am start -n " + packageName + "/" + mainActivity, TimeSpan.FromSeconds(30));
		}

		/// <summary>
		/// Each call resolves adb and the Android tools folder afresh; the folder goes to the
		/// process runner in a list.
		/// </summary>
		private static void RunAdb(string deviceSerial, string args, TimeSpan timeout) {
			IPathService pathService = new PathServiceFactory().Create();
			string androidToolDir = pathService.GetSpecialPath(RemotePlatform.Android, @"Android\tools");
			string adbTool = pathService.GetSpecialPath(RemotePlatform.Android, "adb.exe");

			// Without a serial, adb gets no -s option.
			if(!string.IsNullOrEmpty(deviceSerial)) {
				args = "-s " + deviceSerial + " " + args;
			}

			var runner = new ProcessRunner(adbTool, args);
			int exitCode = runner.RunShortProcess(false, timeout, new List<string> { androidToolDir });
			// adb can report a failure with exit code 0, so its output is checked too; either case
			// throws with adb's output and error text.
			if(exitCode != 0 || AdbOutputErrorDetector.IndicatesFailure(runner.ProcessRunOutput)) {
				throw new InvalidOperationException(
					string.Format(MobileResources.ErrorAdbExcecutionFailed2A, runner.ProcessRunOutput, runner.ProcessRunError));
			}
		}
	}
}
