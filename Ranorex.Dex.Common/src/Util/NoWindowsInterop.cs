/*
 * Implements IWindowsInterop without listening to the system. Nothing sets IsSessionDisconnected
 * or IsSessionLocked, so both stay false. The events are invoked only in the constructor, with
 * null arguments, before any handler can be attached, so subscribers never receive anything.
 */
using System;

namespace Ranorex.Dex.Common.Util
{
	internal sealed partial class NoWindowsInterop : IWindowsInterop
	{
		public event EventHandler<SessionChangedEventArgs> RemoteSessionDisconnected;
		public event EventHandler<SessionChangedEventArgs> ConsoleSessionDisconnected;
		public event EventHandler<SessionChangedEventArgs> RemoteSessionConnected;
		public event EventHandler<SessionChangedEventArgs> ConsoleSessionConnected;
		public event EventHandler<SessionChangedEventArgs> SessionLocked;
		public event EventHandler<SessionChangedEventArgs> SessionUnlocked;

		public bool IsSessionDisconnected { get; private set; }
		public bool IsSessionLocked { get; private set; }

		public NoWindowsInterop()
		{
			RemoteSessionDisconnected?.Invoke(this, null);
			ConsoleSessionDisconnected?.Invoke(this, null);
			RemoteSessionConnected?.Invoke(this, null);
			ConsoleSessionConnected?.Invoke(this, null);
			SessionLocked?.Invoke(this, null);
			SessionUnlocked?.Invoke(this, null);
		}
	}
}
