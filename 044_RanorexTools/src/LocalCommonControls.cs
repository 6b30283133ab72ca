using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The common controls access of this process, served over IPC to engines of the other bitness.
	/// Every call sets <see cref="LastAccessTime"/>, which keeps the bridge alive.
	/// </summary>
	public class LocalCommonControls : MarshalByRefObject, IpcRemotingService.IPingable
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
	}
}
