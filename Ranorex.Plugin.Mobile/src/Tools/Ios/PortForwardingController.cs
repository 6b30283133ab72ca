/*
 * Keeps a process-wide registry of iproxy processes that forward a local port to a port on an iOS
 * device. The single instance is created lazily under a static lock, and its constructor starts
 * PortForwardingCleaner. Every change to the registry takes the same lock. SetupForwarding
 * replaces any forwarding for the same device and remote port with a newly launched iproxy.
 * CleanupForwarding terminates and removes one exact device, local port and remote port entry.
 */
using System.Collections.Generic;
using Ranorex.Common;
using Ranorex.Libs;
using System.Linq;
using Ranorex.Core.Testing;
using Ranorex.Common.Process;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Core.Remoting;
using NLog;

namespace Ranorex.Plugin.Mobile.Tools.Ios
{
    internal class PortForwardingController
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly object padlock = new object();
        private static PortForwardingController instance = null;

        private readonly List<PortForwardingEntry> portForwardings = new List<PortForwardingEntry>();

        private PortForwardingController()
        {
            PortForwardingCleaner.Start();
        }

        public static PortForwardingController Instance
        {
            get
            {
                lock(padlock)
                {
                    // The first caller creates the instance. Holding the lock ensures the
                    // constructor, and so PortForwardingCleaner.Start, runs once.
                    return instance ?? (instance = new PortForwardingController());
                }
            }
        }

        internal INotifyDisposable SetupForwarding(IosDeviceId deviceId, int localPort, int remotePort)
        {
            logger.Debug("Setup port forwarding for device '{0}' on local port '{1}' with remote port '{2}'.",
                deviceId, localPort, remotePort);

            lock (padlock)
            {
                // Only one forwarding is kept per device and remote port, whatever the local port.
                // Example: an existing 8100→8100 entry is terminated before 8101→8100 is started.
                KillExistingForwardings(deviceId, remotePort);
                return SetupNewForwarding(deviceId, localPort, remotePort);
            }
        }

        internal void CleanupForwarding(IosDeviceId deviceId, int localPort, int remotePort)
        {
            lock (padlock)
            {
                // SingleOrDefault throws if several entries match. SetupForwarding's removal step
                // keeps matches for a device and remote port to at most one.
                var portForwardingEntry =
                    portForwardings.Where(
                        fp =>
                            fp.DeviceId.Equals(deviceId) && fp.LocalPort == localPort && fp.RemotePort == remotePort)
                        .SingleOrDefault();
                // An unknown combination is ignored without error.
                if (portForwardingEntry != null)
                {
                    portForwardingEntry.ForwardingProcess.Terminate();
                    portForwardings.Remove(portForwardingEntry);
                }
            }
        }

        private void KillExistingForwardings(IosDeviceId deviceId, int remPort)
        {
            logger.Debug("Will terminate existing forwardings for device '{0}' on remote port '{1}'.",
                deviceId, remPort);
            // The matches are copied to a list first, so removing entries during the loop does not
            // alter the sequence being enumerated.
            var forwardingsToRemove =
                    portForwardings.Where(
                        fp =>
                            fp.DeviceId.Equals(deviceId) && fp.RemotePort == remPort).ToList();

            logger.Debug("Found '{0}' forwardings to terminate.", forwardingsToRemove.Count());

            foreach (var portForwarding in forwardingsToRemove)
            {
                portForwarding.ForwardingProcess.Terminate();
                portForwardings.Remove(portForwarding);
            }
        }

        private INotifyDisposable SetupNewForwarding(IosDeviceId deviceId, int localPort, int remotePort)
        {
            logger.Debug("Will setup new forwarding for device '{0}' on local port '{1}' with remote port '{2}'.",
                deviceId, localPort, remotePort);

            var pathServiceFactory = new PathServiceFactory();

            var proxyRoot = pathServiceFactory.Create().GetSpecialPath(RemotePlatform.Windows, "iproxy.exe");
            // iproxy receives the local port, remote port and device id in that order, each
            // quoted.
            var arguments = string.Format("\"{0}\" \"{1}\" \"{2}\"", localPort, remotePort, deviceId);
            var iProxyProcessRunner = new ProcessRunner(proxyRoot, arguments);
            iProxyProcessRunner.RunBackgroundProcess(false, new List<string>());
            var portForwardingEntry = new PortForwardingEntry(deviceId,
                localPort,
                remotePort,
                iProxyProcessRunner);
            portForwardings.Add(portForwardingEntry);
            logger.Debug("Forwarding created.");

            // The process is also handed to the cleaner, in addition to the local registry.
            PortForwardingCleaner.RegisterForCleanup(iProxyProcessRunner);

            return new NotifyDisposable(iProxyProcessRunner);
        }
    }
}
