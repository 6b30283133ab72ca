/*
 * Declares session-change events, split into remote and console connects and disconnects plus lock
 * and unlock, each carrying SessionChangedEventArgs, and two flags for the current state.
 * AddHookToSessionChange and RemoveHookToSessionChange take a window handle.
 */
using System;

namespace Ranorex.Dex.Common.Util;

/// <summary>
/// Windows session changes (connect, disconnect, lock) as seen by the agent window.
/// </summary>
public interface IWindowsInterop {
    event EventHandler<SessionChangedEventArgs> RemoteSessionDisconnected;
    event EventHandler<SessionChangedEventArgs> ConsoleSessionDisconnected;
    event EventHandler<SessionChangedEventArgs> RemoteSessionConnected;
    event EventHandler<SessionChangedEventArgs> ConsoleSessionConnected;
    event EventHandler<SessionChangedEventArgs> SessionLocked;
    event EventHandler<SessionChangedEventArgs> SessionUnlocked;

    bool IsSessionDisconnected { get; }
    bool IsSessionLocked { get; }

    void AddHookToSessionChange(IntPtr windowHandle);
    void RemoveHookToSessionChange(IntPtr windowHandle);
}
