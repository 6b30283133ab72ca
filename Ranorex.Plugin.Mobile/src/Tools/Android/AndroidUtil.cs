/*
 * Implements IAndroidUtil by passing calls to static helpers: the prerequisite check goes to
 * ApkFileInstrumenter, and starting or uninstalling the service go to AndroidUsbDeploymentService,
 * keyed by the device metadata string.
 */
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Utils.Domain;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.Tools.Android.Instrumentation;

using ToolConfig = Ranorex.Plugin.Mobile.Tools.Android.RanorexConfigToolConfig;

namespace Ranorex.Plugin.Mobile.Tools.Android {
	class AndroidUtil : IAndroidUtil {
		public string RxBrowserPath { get { return "browser.apk"; } }
		public string RxServicePath { get { return "service.apk"; } }

		public void CheckPrequesites() {
			ApkFileInstrumenter.CheckPrequesites(true);
		}

		public void InstallServiceUsb(string metadata) {
			AndroidUsbDeploymentService.StartApp(AppNames.AndroidService, AppNames.AndroidServiceMainActivity, metadata);
		}

		public void UninstallService(string metadata) {
			// ToolConfig is the alias for RanorexConfigToolConfig, and only DeployTimeout is taken
			// from the plugin config.
			ToolConfig config = new ToolConfig {
				DeployTimeout = MobilePluginConfig.DeployTimeout.TimeSpan
			};
			AndroidUsbDeploymentService.Uninstall(AppNames.AndroidService, metadata, config);
		}
	}
}
