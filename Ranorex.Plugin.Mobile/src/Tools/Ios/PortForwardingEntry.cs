/*
 * Holds one forwarding: the device, the local port mapped to the remote port on it, and the
 * process runner doing the forwarding. The setters are private and only the constructor assigns
 * them.
 */
using Ranorex.Common.Process;

namespace Ranorex.Plugin.Mobile.Tools.Ios {
#region Using Directives
using NLog;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Remoting;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
#endregion

  internal sealed class PortForwardingEntry
  {
    public PortForwardingEntry(IosDeviceId deviceId, int localPort, int remotePort, ProcessRunner forwardingProcess)
    {
      this.DeviceId = deviceId;
      this.LocalPort = localPort;
      this.RemotePort = remotePort;
      this.ForwardingProcess = forwardingProcess;
    }

    public IosDeviceId DeviceId { get; private set; }

    public int LocalPort { get; private set; }

    public int RemotePort { get; private set; }

    public ProcessRunner ForwardingProcess { get; private set; }
  }
}
