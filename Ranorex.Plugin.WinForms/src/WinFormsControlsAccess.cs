using System;
using NLog;
using Ranorex.Core;
using Ranorex.Libs.WinForms;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Reaches the Windows Forms controls access that is served inside the application of a window (the control
	/// proxies; the control's name comes from the core's common controls access).
	/// </summary>
	public static class WinFormsControlsAccess
	{
		static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Name of the channel that the controls access of a process is served at, followed by the process id.
		/// </summary>
		internal const string ChannelNamePrefix = "Ranorex_CommonControls_";

		/// <summary>
		/// The controls access of the window's process; where it cannot be reached, one that answers nothing
		/// and the reason in <paramref name="limitation"/>.
		/// </summary>
		public static IWinFormsControls Create(IntPtr handle, out TechnologyLimitation limitation)
		{
			var window = new Win32FlavorElement(handle);
			var processId = window.ProcessId;
			try
			{
				limitation = null;
				return IpcRemotingService.GetClientInterface<IWinFormsControls>(ChannelNamePrefix + processId, "CommonControls");
			}
			catch (Exception ex)
			{
				logger.Debug("No controls access in process " + processId + ": " + ex.Message);
				limitation = TechnologyLimitation.Build("WinFormsNotReachable", WinFormsFlavor.displayName,
					CoreResourcesLimitationWarnings.WinFormsLimitation)
					.ProcessInfo(window.ProcessName, processId)
					.Create();
				return NotReachable.Instance;
			}
		}

		sealed class NotReachable : IWinFormsControls
		{
			internal static readonly NotReachable Instance = new NotReachable();

			public void Ping()
			{
			}

			public IControlProxy GetControlProxy(IntPtr handle)
			{
				return null;
			}
		}
	}
}
