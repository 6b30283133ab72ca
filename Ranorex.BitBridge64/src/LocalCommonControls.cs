using System;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Injection;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The common controls access of this process (the core's local access), served over IPC to engines of the other
	/// bitness. Every call sets <see cref="LastAccessTime"/>, which keeps the bridge alive.
	/// </summary>
	public class LocalCommonControls : MarshalByRefObject, IBitBridgeCommonControls
	{
		static LocalCommonControls instance;

		public LocalCommonControls()
		{
			LastAccessTime = System.DateTime.Now;
			instance = this;
		}

		public static LocalCommonControls Instance
		{
			get { return instance ?? new LocalCommonControls(); }
		}

		public System.DateTime LastAccessTime { get; private set; }

		public void Ping()
		{
			LastAccessTime = System.DateTime.Now;
		}

		public bool GetToolBarItemRect(IntPtr toolbarHandle, int index, out Rectangle rect)
		{
			Ping();
			return CommonControlsFactory.CreateLocal(toolbarHandle).GetToolBarItemRect(toolbarHandle, index, out rect);
		}

		public string GetControlName(IntPtr handle)
		{
			Ping();
			return CommonControlsFactory.CreateLocal(handle).GetControlName(handle);
		}

		/// <summary>
		/// The injection of the local access; the caller connects to the endpoint itself.
		/// </summary>
		public Result<int> InjectManagedEndpoint(IntPtr hwnd, int callerProcessId, Injector.InjectionFlags injectionFlags)
		{
			Ping();
			return Injector.Inject(hwnd, callerProcessId, injectionFlags);
		}
	}
}
