using System;
using Ranorex.Core;
using Ranorex.Libs.WinForms;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The access to the controls of one application, served inside that application.
	/// </summary>
	public interface IWinFormsControls : IpcRemotingService.IPingable
	{
		/// <summary>
		/// The proxy of the Windows Forms control of the window, or null.
		/// </summary>
		IControlProxy GetControlProxy(IntPtr handle);
	}
}
