/*
 * Keeps a process-wide list of forwarding process runners and terminates each when the process
 * exits. Start hooks ProcessExit only once however often it is called, while RegisterForCleanup
 * only adds to the list, so runners stay untouched unless Start has run. One lock guards both the
 * list and the started flag.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Process;

namespace Ranorex.Plugin.Mobile.Tools.Ios
{
    /// <summary>
    /// Ends the port forwarding processes (iproxy) that this process started when it exits.
    /// </summary>
    internal static class PortForwardingCleaner
    {
        private static readonly List<ProcessRunner> runners = new List<ProcessRunner>();
        private static bool started;

        public static void Start()
        {
            lock (runners)
            {
                if (started)
                    return;
                started = true;
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Cleanup();
            }
        }

        public static void RegisterForCleanup(ProcessRunner runner)
        {
            lock (runners)
            {
                runners.Add(runner);
            }
        }

        private static void Cleanup()
        {
            lock (runners)
            {
                foreach (var runner in runners)
                {
                    try
                    {
                        runner.Terminate();
                    }
                    catch (Exception)
                    {
                        // the process may have ended already
                    }
                }
                // Emptied so a later call does not terminate the same runners again.
                runners.Clear();
            }
        }
    }
}
