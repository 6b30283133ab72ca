/*
 * Reaches the common controls of a process through a helper executable of the given bitness,
 * connected over IPC. Create first checks the configuration setting, then Connect tries the IPC
 * endpoint. If the endpoint cannot be reached, Connect starts the executable and polls until it
 * answers or the start timeout passes. Create always returns an instance. When no bridge was
 * reached, that instance holds null and its methods answer false, null or an error carrying the
 * limitation message, and the caller receives a TechnologyLimitation.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using NLog;
using Ranorex.Core.Injection;
using Ranorex.Core.ProcessHandling;
using Ranorex.Libs;

namespace Ranorex.Core
{
    /// <summary>
    /// The common controls access of a process of the other bitness: the BitBridge of that bitness serves it over
    /// the named-pipe IPC and is started when it is not running. Without a bridge it answers nothing.
    /// </summary>
    internal sealed class BridgedCommonControls : ICommonControls
    {
        private const int StartTimeoutMs = 10000;
        /// <summary>
        /// Connect polls every 200 ms for at most 10000 ms, which allows up to 50 further
        /// connection attempts after starting the executable.
        /// </summary>
        private const int RetryIntervalMs = 200;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared by all instances, so concurrent callers wait for a single start attempt. A later
        /// caller's first TryConnect then finds the bridge already running instead of starting
        /// another one.
        /// </summary>
        private static readonly object startLock = new object();

        private readonly IBitBridgeCommonControls bridge;
        private readonly string limitationMessage;

        private BridgedCommonControls(IBitBridgeCommonControls bridge, string limitationMessage)
        {
            this.bridge = bridge;
            this.limitationMessage = limitationMessage;
        }

        /// <summary>
        /// The access through the bridge of the bitness; one that answers nothing, with the limitation, when the
        /// setting <c>plugins.win32.bitbridgeenabled</c> is off or the bridge cannot be reached.
        /// </summary>
        internal static ICommonControls Create(int processId, bool x86BitBridge, out TechnologyLimitation limitation)
        {
            limitation = null;
            IBitBridgeCommonControls bridge = null;
            string message = null;
            // With the setting off, no connection is tried at all.
            if (!Configuration.Current.Plugins.Win32.EnableBitBridge)
                message = CoreResourcesLimitationWarnings.BitBridgeDisabledLimitation;
            else if ((bridge = Connect(x86BitBridge ? "32" : "64")) == null)
                message = CoreResourcesLimitationWarnings.BitBridgeLimitation;

            if (message != null)
            {
                limitation = TechnologyLimitation.Build("BitBridge", "Common Controls", message)
                    .ProcessInfo(ProcessLogic.GetProcessName(processId), processId)
                    .Create();
            }
            return new BridgedCommonControls(bridge, message);
        }

        private static IBitBridgeCommonControls Connect(string bitness)
        {
            lock (startLock)
            {
                var bridge = TryConnect(bitness);
                if (bridge != null)
                    return bridge;

                // When x86BitBridge is true the bitness is 32, so the executable name ends in 32;
                // otherwise it ends in 64.
                var program = System.IO.Path.Combine(RanorexEnvironment.GetRanorexAssemblyDir(), "Ranorex.BitBridge" + bitness + ".exe");
                if (!File.Exists(program))
                {
                    logger.Warn("BitBridge not found: " + program);
                    return null;
                }
                // Only the Process handle is disposed; the started bridge keeps running.
                Process.Start(new ProcessStartInfo(program) { UseShellExecute = false, CreateNoWindow = true })?.Dispose();
                for (var waited = 0; bridge == null && waited < StartTimeoutMs; waited += RetryIntervalMs)
                {
                    // Sleeping before each try gives the new process time to open its endpoint.
                    // After the timeout the loop ends with bridge still null.
                    Thread.Sleep(RetryIntervalMs);
                    bridge = TryConnect(bitness);
                }
                return bridge;
            }
        }

        private static IBitBridgeCommonControls TryConnect(string bitness)
        {
            try
            {
                return Ipc.IpcRemotingService.GetClientInterface<IBitBridgeCommonControls>("CommonControls_Bridge" + bitness, "LocalCommonControls");
            }
            catch (Exception ex)
            {
                // An unreachable endpoint is expected while the bridge is not running, so the
                // failure is logged at debug level and reported as null.
                logger.Debug("BitBridge" + bitness + " not reached: " + ex.Message);
                return null;
            }
        }

        public bool GetToolBarItemRect(IntPtr toolbarHandle, int index, out Rectangle rect)
        {
            rect = Rectangle.Empty;
            // Without a bridge, rect stays empty and the result is false.
            return bridge != null && bridge.GetToolBarItemRect(toolbarHandle, index, out rect);
        }

        public string GetControlName(IntPtr handle)
        {
            return bridge?.GetControlName(handle);
        }

        public Result<IDotNetThingy> InjectManagedEndpoint(IntPtr hwnd, int callerProcessId, Injector.InjectionFlags injectionFlags)
        {
            return bridge == null
                ? Result<IDotNetThingy>.Error(limitationMessage)
                : Injector.Connect(bridge.InjectManagedEndpoint(hwnd, callerProcessId, injectionFlags));
        }
    }
}
