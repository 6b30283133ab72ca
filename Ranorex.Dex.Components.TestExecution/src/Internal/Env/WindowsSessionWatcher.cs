/*
 * Tracks whether the Windows session was disconnected or locked while a test ran. Enable clears
 * both flags and subscribes to the interop's session events. Disable unsubscribes but leaves the
 * flags as they were, so they can still be read afterwards. A disconnect records its timestamp and
 * sets the flag, and a reconnect clears the flag again if it came within the configured timeout. A
 * lock stays recorded until the next Enable. Both properties also report true when the interop
 * says the session is disconnected or locked right now.
 */
using System;
using NLog;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Components.TestExecution.Internal.Env
{
    internal sealed class WindowsSessionWatcher : IWindowsSessionWatcher
    {
        /// <summary>
        /// These default to no-ops, so events are handled safely even before a caller assigns its
        /// own logging callbacks.
        /// </summary>
        public Action<string> LogError { private get; set; } = m => { };
        public Action<string> LogInfo { private get; set; } = m => { };

        private DateTime sessionDisconnectedTimeStamp;
        private TimeSpan sessionReconnectTimeout;
        private bool wasDisconected;
        private bool wasLocked;

        private readonly IWindowsInterop windowsInterop = BaseServices.WindowsInterop;

        public WindowsSessionWatcher(TimeSpan sessionReconnectTimeout)
        {
            this.sessionReconnectTimeout = sessionReconnectTimeout;
        }

        public bool SessionWasDisconnected => wasDisconected || windowsInterop.IsSessionDisconnected;

        public bool SessionWasLocked => wasLocked || windowsInterop.IsSessionLocked;

        public void Disable()
        {
            UnregisterSessionWatcherEvents();
        }

        public void Enable()
        {
            RegisterSessionWatcherEvents();
        }

        private void RegisterSessionWatcherEvents()
        {
            wasDisconected = wasLocked = false;

            windowsInterop.RemoteSessionDisconnected += WindowsSessionDisconnected;
            windowsInterop.ConsoleSessionDisconnected += WindowsSessionDisconnected;
            windowsInterop.RemoteSessionConnected += WindowsSessionConnected;
            windowsInterop.ConsoleSessionConnected += WindowsSessionConnected;
            windowsInterop.SessionLocked += WindowsSessionLocked;
        }

        private void UnregisterSessionWatcherEvents()
        {
            windowsInterop.RemoteSessionDisconnected -= WindowsSessionDisconnected;
            windowsInterop.ConsoleSessionDisconnected -= WindowsSessionDisconnected;
            windowsInterop.RemoteSessionConnected -= WindowsSessionConnected;
            windowsInterop.ConsoleSessionConnected -= WindowsSessionConnected;
            windowsInterop.SessionLocked -= WindowsSessionLocked;
        }

        private void WindowsSessionConnected(object sender, EventArgs e)
        {
            if (!(e is SessionChangedEventArgs ev))
            {
                return;
            }

            // For example, with a 30 s timeout a reconnect 20 s after the disconnect clears the
            // flag, while one 40 s later leaves it set. With no prior disconnect the stored
            // timestamp is DateTime's default, so the gap is huge and nothing changes.
            var sessionDiff = ev.TimeStamp - sessionDisconnectedTimeStamp;
            LogInfo($"Session reconnect was {sessionDiff < sessionReconnectTimeout}");
            LogError($"{ev.TimeStamp} - {sessionDisconnectedTimeStamp} = {sessionDiff} (< {sessionReconnectTimeout})");
            if (sessionDiff < sessionReconnectTimeout)
            {
                wasDisconected = false;
            }
        }

        private  void WindowsSessionDisconnected(object sender, EventArgs e)
        {
            if (!(e is SessionChangedEventArgs ev))
            {
                return;
            }

            sessionDisconnectedTimeStamp = ev.TimeStamp;
            wasDisconected = true;
        }

        private void WindowsSessionLocked(object sender, EventArgs e)
        {
            wasLocked = true;
        }
    }
}
