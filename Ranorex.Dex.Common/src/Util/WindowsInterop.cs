/*
 * Listens for WM_WTSSESSION_CHANGE through a WPF window hook and turns session change codes into
 * connect, disconnect, lock and unlock events, keeping IsSessionDisconnected and IsSessionLocked
 * in step. AddHookToSessionChange must be given the handle of a WPF HwndSource window before any
 * event can fire, and RemoveHookToSessionChange detaches the hook again for the same handle.
 */
namespace Ranorex.Dex.Common.Util
{
	using NLog;
	using System;
	using System.Windows.Interop;

	public sealed class WindowsInterop : IWindowsInterop
	{
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		private const int WM_WTSSESSION_CHANGE = 0x02B1;

		public event EventHandler<SessionChangedEventArgs> RemoteSessionDisconnected;
		public event EventHandler<SessionChangedEventArgs> ConsoleSessionDisconnected;
		public event EventHandler<SessionChangedEventArgs> RemoteSessionConnected;
		public event EventHandler<SessionChangedEventArgs> ConsoleSessionConnected;
		public event EventHandler<SessionChangedEventArgs> SessionLocked;
		public event EventHandler<SessionChangedEventArgs> SessionUnlocked;

		public bool IsSessionDisconnected { get; private set; }
		public bool IsSessionLocked { get; private set; }

		public void AddHookToSessionChange(IntPtr windowHandle)
		{
			HwndSource.FromHwnd(windowHandle).AddHook(this.WndProc);
		}

		public void RemoveHookToSessionChange(IntPtr windowHandle)
		{
			// The method group creates a delegate equal to the one added, so the same hook is
			// found and removed.
			HwndSource.FromHwnd(windowHandle).RemoveHook(this.WndProc);
		}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == WM_WTSSESSION_CHANGE)
			{
                // One timestamp is taken per message and shared by whichever event it raises; the
                // sender is the window handle, not this object.
                var now = DateTime.Now;
                logger.Debug($"Session Change: {(WTSSessionChangeStates)(int)wParam}");
				if (wParam.ToInt32() == 0x04) // WTSREMOTE_DISCONNECT
				{
					this.IsSessionDisconnected = true;
					this.RemoteSessionDisconnected?.Invoke(hwnd, new SessionChangedEventArgs(now));
				}

				if (wParam.ToInt32() == 0x02) //WTSCONSOLE_DISCONNECT
				{
					this.IsSessionDisconnected = true;
					this.ConsoleSessionDisconnected?.Invoke(hwnd, new SessionChangedEventArgs(now));
				}

				if (wParam.ToInt32() == 0x03) //WTSREMOTE_CONNECT
				{
					this.IsSessionDisconnected = false;
					this.RemoteSessionConnected?.Invoke(hwnd, new SessionChangedEventArgs(now));
				}

				if (wParam.ToInt32() == 0x01) // WTSCONSOLE_CONNECT
				{
					this.IsSessionDisconnected = false;
					this.ConsoleSessionConnected?.Invoke(hwnd, new SessionChangedEventArgs(now));
				}

				if (wParam.ToInt32() == 0x07) // WTSSESSION_LOCK
				{
					this.IsSessionLocked = true;
					this.SessionLocked?.Invoke(hwnd, new SessionChangedEventArgs(now));
				}

				if (wParam.ToInt32() == 0x08) // WTSSESSION_UNLOCK
				{
					this.IsSessionLocked = false;
					this.SessionUnlocked?.Invoke(hwnd, new SessionChangedEventArgs(now));
				}

				// Every session-change message is marked handled, including codes that match none
				// of the checks and are only logged; other messages pass through untouched.
				handled = true;
			}

			return IntPtr.Zero;
		}
	}
}
