using System;
using System.Threading.Tasks;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey {
	/// <summary>
	/// Runs the automation of one device one action at a time, and updates its screenshot and UI tree in between.
	/// </summary>
	interface IMonkeyTaskScheduler {
		Task EnqueueAutomationAction(Action automationAction);

		void SignalUpdateScreenshotIntend();

		void SignalUpdateUiIntend();
	}
}
