/*
 * Passes Windows console control signals to managed subscribers. The first subscription to
 * ConsoleEvent registers ConsoleCtrlHandler with the native SetConsoleCtrlHandler, and only once.
 * After that, each signal is wrapped in a ConsoleEventArgs and sent to the subscribers. Whatever
 * Handled value they leave becomes the native return value, and with no subscribers false is
 * returned so the next handler in the chain runs.
 */
using System;
using Ranorex.Libs;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core.Reporting
{
    internal static class ConsoleHandler
    {
        private static bool installed;
        /// <summary>
        /// Kept in a static field so the delegate stays reachable while native code holds it as a
        /// callback.
        /// </summary>
        private static ConsoleCtrlDelegate handler;

        public class ConsoleEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public CtrlTypes CtrlType { get; set; }
        }

        public delegate void ConsoleEventHandler(object sender, ConsoleEventArgs args);

        private static event ConsoleEventHandler consoleEvent;

        public static event ConsoleEventHandler ConsoleEvent
        {
            add
            {
                Install();
                consoleEvent += value;
            }

            remove => consoleEvent -= value;
        }

        static bool ConsoleCtrlHandler(CtrlTypes type)
        {
            if (consoleEvent != null)
            {
                var args = new ConsoleEventArgs {CtrlType = type, Handled = false};
                consoleEvent(null, args);
                return args.Handled;
            }

            return false;
        }

        private static void Install()
        {
            if (installed) return;
            handler = ConsoleCtrlHandler;
            NativeMethods.SetConsoleCtrlHandler(handler, true);
            installed = true;
        }
    }
}
