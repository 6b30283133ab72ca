using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;

namespace Ranorex.Plugin.Mobile.Controls
{
	/// <summary>
	/// Starts the instrumentation wizard on the page of the endpoint's platform and calls back on the control's
	/// thread when the wizard has ended.
	/// </summary>
	internal sealed class WizardLaunchWrapper : IMobileInstrumentationWizard
	{
		public void StartForControl(Control c, IRemoteEndpointInformation info, Action onCloseCallback)
		{
			var pageName = info != null && info.Platform.MobilePlatform == RemotePlatform.Ios ? "Ios" : "android";
			var props = new Dictionary<string, string>
			{
				{ "FromNewRecording", "true" },
				{ "d", info != null ? "\"" + info.DisplayName + "\"" : string.Empty }
			};

			Process process;
			ControlsUtil.StartRanorexInstrumentationWizard(pageName, props, out process);
			if (process == null || onCloseCallback == null)
				return;

			process.EnableRaisingEvents = true;
			process.Exited += (s, e) =>
			{
				if (c != null && c.IsHandleCreated)
					c.BeginInvoke(onCloseCallback);
				else
					onCloseCallback();
			};
		}
	}
}
