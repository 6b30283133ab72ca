/*
 * Carries one remote method call, set at construction and read-only afterwards, for remote-call
 * event handlers.
 */
using System;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    public class RemoteCallEventArgs : EventArgs
    {
        public RemoteCallEventArgs(MethodCall mc)
        {
            Call = mc;
        }

        public MethodCall Call
        {
            get; private set;
        }
    }
}
